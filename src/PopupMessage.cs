/*
 * Shows a single text message in a modal popup with a header image and an OK button, and OK or the
 * Submit input dismisses it. Create builds an inactive GameObject that carries the component and
 * loads its skin and header from Resources. ShowMessage sets the text and activates the object,
 * and deactivating hides it again. Unlike PopupBase, it neither pauses time nor sets default
 * focus.
 */
using UnityEngine;

public class PopupMessage : MonoBehaviour
{
	private const float MaxWidth = 600;
	public GUISkin skin;
	public Texture2D header;
	public string Message;
	
	private bool submitPressed;
	
	private void Update()
	{
		if (Input.GetButtonDown("Submit"))
		{
			submitPressed = true;
		}
	}

	private void OnGUI()
	{
		GUI.ModalWindow(0, new Rect(0, 0, Screen.width, Screen.height), DrawPopup, string.Empty);
	}
	
	public void ShowMessage(string message)
	{
		Message = message;
		this.gameObject.SetActive(true);
	}
	
	public static PopupMessage Create()
	{
		var gameObject = new GameObject("PopupMessage");
		var popupMessage = gameObject.AddComponent<PopupMessage>();
		
		//We need to call it here while we set the properties
		popupMessage.gameObject.SetActive(false); 
		popupMessage.skin = Resources.Load<GUISkin>("PopupSkin");
		popupMessage.header = Resources.Load<Texture2D>("Graphics/play");
		
		return popupMessage;
	}
	
	private void DrawPopup(int windowID)
	{
		BeginPopup();
		PopupContent();
		EndPopup();
	}
	
	private void BeginPopup()
	{
		// Half the screen width, capped at 600; for example, 1920 px gives 600, which places the
		// area at x 660.
		float width = Screen.width / 2;
		if (width > MaxWidth)
		{
			width = MaxWidth;
		}
		
		GUILayout.BeginArea(new Rect(Screen.width / 2 - width / 2, 0, width, Screen.height), skin.box);
		GUILayout.BeginVertical();
	}

	private void PopupContent()
	{
		GUILayoutFactory.Button(skin.label, string.Empty, header);
		GUILayout.FlexibleSpace();
		GUILayout.Label(Message, skin.label);
		GUILayout.FlexibleSpace();
		if (GUILayoutFactory.Button(skin.button, "OK"))
		{
			this.gameObject.SetActive(false);
		}
		
		if (submitPressed)
		{
			this.gameObject.SetActive(false);
			submitPressed = false;
		}
	}
	
	private void EndPopup()
	{
		GUILayout.EndVertical();
		GUILayout.EndArea ();
	}
}
