/*
 * Base class for full-screen modal popups: enabling one freezes game time, turns on the
 * FocusController and disables every PlayerControllerBase, and disabling undoes all three.
 * Subclasses draw their body in PopupContent, which DrawPopup calls between layout setup and
 * teardown. They also name the control that gets focus on the first pass after each enable. Update
 * records the Submit input in submitPressed, and subclasses read and clear it during their GUI
 * pass.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PopupBase : MonoBehaviour
{
	/// <summary>
	/// Popup width as a fraction of screen width; for example, at 1000 px the area is 550 px wide
	/// and starts at x 225.
	/// </summary>
	protected const float screenSpace = 0.55f;
	
	public GUISkin popupSkin;
	public GUISkin blueSkin;
	public GUISkin greySkin;
	public GUISkin orangeSkin;
	public GUISkin purpleSkin;
	
	protected bool focused;
	protected bool submitPressed;
	
	protected abstract void PopupContent();
	protected abstract string DefaultFocusControlName();
	/// <summary>
	/// Subclasses register their button names here and index the map with the focused control's
	/// name when Submit is pressed.
	/// </summary>
	protected IDictionary<string, bool> buttonPresses = new Dictionary<string, bool> ();
	
	private void Update ()
	{
		if (Input.GetButtonDown ("Submit")) {
			submitPressed = true;
		}
	}
	
	protected void OnEnable()
	{
		Time.timeScale = 0;
		
		FindObjectOfType<FocusController>().enabled = true;
		
		PlayerControllerBase[] playerControllers = FindObjectsOfType<PlayerControllerBase>();
		for (int i = 0; i < playerControllers.Length; i++) {
			playerControllers[i].enabled = false;
		}
		
		focused = false;
	}
	
	private void OnDisable()
	{
		FocusController focusController = FindObjectOfType<FocusController>();
		if (focusController != null) {
			focusController.enabled = false;
		}
		
		PlayerControllerBase[] playerControllers = FindObjectsOfType<PlayerControllerBase>();
		for (int i = 0; i < playerControllers.Length; i++) {
			playerControllers[i].enabled = true;
		}
		
		Time.timeScale = 1;
	}
	
	protected void LoadLevelScreen ()
	{
		Application.LoadLevel ("LevelSelect");
	}
	
	protected void DrawPopup (int windowID)
	{
		ScaleManager.ScaleFontLarge(greySkin.label);
		ScaleManager.ScaleFontLarge(blueSkin.label);
		ScaleManager.ScaleFontLarge(orangeSkin.label);
		ScaleManager.ScaleFontLarge(purpleSkin.label);
		
		ScaleManager.ScaleFontMedium(blueSkin.button);
		ScaleManager.ScaleFontMedium(greySkin.button);
		ScaleManager.ScaleFontMedium(orangeSkin.button);
		ScaleManager.ScaleFontMedium(purpleSkin.button);
		
		BeginPopup ();
		PopupContent ();
		EndPopup ();
		
		// OnEnable resets focused, so default focus is set once per showing and does not override
		// later keyboard navigation.
		if (!focused) {
			string nextControlName = DefaultFocusControlName ();
			Log.Debug ("Setting default focus: " + nextControlName);
			GUI.FocusControl (nextControlName);
			focused = true;
		}
	}
	
	private void BeginPopup ()
	{
		float width = Screen.width * screenSpace;
		float height = Screen.height;
		
		GUILayout.BeginArea (new Rect (Screen.width / 2 - width / 2, 0, width, height));
		{
			GUILayout.BeginVertical ();
			{
				GUILayout.BeginVertical (popupSkin.box);
			}
		}
	}
	
	private void EndPopup ()
	{
		GUILayout.EndVertical ();
		GUILayout.EndVertical ();
		GUILayout.EndArea ();
	}
}
