/*
 * Draws the settings screen with immediate-mode GUI and handles its actions: sound toggle,
 * credits, debug bypass, site link and resetting player data. Update turns key presses into flags
 * or scene changes. Each OnGUI pass draws the buttons, stores their results in buttonPresses,
 * credits a pending submit to the focused control, and then handles at most one press. Resetting
 * is a two-step flow. The Reset button opens a modal confirmation, and doubleCheckForDeletion
 * together with focused decides which button gets keyboard focus.
 */
using System.Collections.Generic;
using Events;
using UnityEngine;

public class SettingsSceneManager : MonoBehaviour
{
	public GUISkin greySkin;
	public GUISkin blueSkin;
	public GUISkin orangeSkin;
	public GUISkin windowSkin;

	private const string SoundsText = "SOUNDS: ";
	private const string BypassText = "DEBUG MODE: ";
	private const string CreditsButtonText = "VIEW CREDITS";
	private const string ResetButtonText = "RESET GAME DATA";
	private const string VisitSiteButtonText = "VISIT OUR SITE";

	private const string On = "ON";
	private const string Off = "OFF";

	private readonly PlayerData PlayerData = PlayerData.Instance;
	private readonly DebugOverride _debugOverride = new DebugOverride();

	/// <summary>
	/// Start registers every key, including Visit, which is drawn only on mobile. That lets the
	/// else-if chain in OnGUI read every key on any platform without throwing.
	/// </summary>
	private IDictionary<string, bool> buttonPresses = new Dictionary<string, bool>();

	private Texture2D settingsIcon;
	private Texture2D soundIcon;
	private Texture2D creditsIcon;
	private Texture2D resetIcon;
	private Texture2D backIcon;

	/// <summary>
	/// These labels are cached and rebuilt by UpdateBypassText or UpdateSoundsText only after the
	/// matching setting changes.
	/// </summary>
	private string _bypassButtonText;
	private string _soundsButtonText;

	/// <summary>
	/// Stays true while the reset confirmation window is open.
	/// </summary>
	private bool doubleCheckForDeletion;

	/// <summary>
	/// Kept between passes because the Layout pass gives a placeholder rect about 1 pixel high.
	/// Only larger heights are stored and used to size the back icon.
	/// </summary>
	private float headerHeight;

	/// <summary>
	/// focused makes FocusControl run once per screen state, so later keyboard navigation isn't
	/// overridden. submitPressed carries the submit key from Update to OnGUI.
	/// </summary>
	private bool focused, submitPressed;

	private void Start()
	{
		settingsIcon = ImageLoader.LoadImage("icon-settings");
		soundIcon = ImageLoader.LoadImage("icon-sound");
		creditsIcon = ImageLoader.LoadImage("icon-credits");
		resetIcon = ImageLoader.LoadImage("icon-retry");
		backIcon = ImageLoader.LoadImage("icon-back");

		buttonPresses.Add("SettingsScene.Back", false);
		buttonPresses.Add("SettingsScene.Credits", false);
		buttonPresses.Add("SettingsScene.Debug", false);
		buttonPresses.Add("SettingsScene.Reset", false);
		buttonPresses.Add("SettingsScene.Reset.No", false);
		buttonPresses.Add("SettingsScene.Reset.Yes", false);
		buttonPresses.Add("SettingsScene.Visit", false);
		buttonPresses.Add("SettingsScene.Sounds", false);

		UpdateBypassText();
		UpdateSoundsText();
	}

	private void Update()
	{
		// Android or PC exit
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(Scenes.Home);
		}

		if (Input.GetButtonDown("Submit"))
		{
			// Consumed and cleared in OnGUI, where the focused control's name is known.
			submitPressed = true;
		}
	}

	private void OnGUI()
	{
		// Sizes are reapplied on every pass so they follow the current screen size.
		ScaleManager.ScaleFontLarge(greySkin.button);
		ScaleManager.ScaleFontMedium(blueSkin.button);
		ScaleManager.ScaleFontMedium(orangeSkin.button);

		// Whole window
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		// Header
		GUILayout.BeginHorizontal();
		// Back button
		buttonPresses["SettingsScene.Back"] = GUILayoutFactory.Button("SettingsScene.Back", greySkin.button, "SETTINGS", settingsIcon);
		// Default Top picking offset
        float heightLastRect = GUILayoutUtility.GetLastRect().height;
        if(heightLastRect > 1.0f)
            headerHeight = heightLastRect;
        GUILayout.EndHorizontal();

		// Control buttons
		GUILayoutFactory.BeginCenteredButtonContainer(0.6f);
		// Also opens the confirmation window when doubleCheckForDeletion is set.
		SettingButtons();

		GUILayoutFactory.EndCenteredButtonContainer();
		GUILayout.EndArea();

		GUILayoutFactory.BackIcon(backIcon, (int)headerHeight);

		// Check for submit key being pressed & focus on appropriate button
		if (!focused && !doubleCheckForDeletion)
		{
			GUI.FocusControl("SettingsScene.Sounds");
			focused = true;
		}

		if (submitPressed)
		{
			// If the focused control's name isn't a registered key, the indexer adds it as a new
			// key rather than throwing.
			buttonPresses[GUI.GetNameOfFocusedControl()] = true;
			submitPressed = false;
		}

		// Back
		if (buttonPresses["SettingsScene.Back"])
		{
			buttonPresses["SettingsScene.Back"] = false;
			Application.LoadLevel(Scenes.Home);
		}
		else if (buttonPresses["SettingsScene.Sounds"])
		{
			buttonPresses["SettingsScene.Sounds"] = false;
			AudioManager.Instance.ToggleMuted();
			UpdateSoundsText();
		}
		else if (buttonPresses["SettingsScene.Credits"])
		{
			buttonPresses["SettingsScene.Credits"] = false;
			Application.LoadLevel(Scenes.Credits);
		}
		else if (buttonPresses["SettingsScene.Debug"])
		{
			buttonPresses["SettingsScene.Debug"] = false;
			_debugOverride.BypassLevelRestriction = !_debugOverride.BypassLevelRestriction;
			UpdateBypassText();
		}
		else if (buttonPresses["SettingsScene.Reset"])
		{
			buttonPresses["SettingsScene.Reset"] = false;
			// Clearing focused lets ConfirmDeletion move focus to No on its next pass.
			doubleCheckForDeletion = true;
			focused = false;
		}
		else if (buttonPresses["SettingsScene.Reset.Yes"])
		{
			buttonPresses["SettingsScene.Reset.Yes"] = false;
			PlayerData.ResetData();

			// After the reset, the game is muted on PC and unmuted elsewhere. Both labels are then
			// rebuilt, since the reset may have changed them.
			if (Platform.IsPC()) AudioManager.Instance.SetMuted(true);
			else AudioManager.Instance.SetMuted(false);

			UpdateBypassText();
			UpdateSoundsText();
			doubleCheckForDeletion = false;
			focused = false;
		}
		else if (buttonPresses["SettingsScene.Reset.No"])
		{
			buttonPresses["SettingsScene.Reset.No"] = false;
			doubleCheckForDeletion = false;
			focused = false;
		}
		else if (buttonPresses["SettingsScene.Visit"])
		{
			buttonPresses["SettingsScene.Visit"] = false;
			LinkUtil.Open("http://www.charity.example/?utm_source=amyloids&utm_medium=referral&utm_content=settings&utm_campaign=amyloids");
		}
	}

	/// <summary>
	/// The regular buttons are still drawn behind the modal window while it is open.
	/// </summary>
	private void SettingButtons()
	{
		if (doubleCheckForDeletion)
		{
			GUIStyle windowStyle = new GUIStyle(GUI.skin.window);
			windowStyle.onNormal.background = null;

			// The integer division happens before conversion to float. On a 1920x1080 screen this
			// gives a 640x540 window at (640, 270), centred.
			float height = Screen.height / 2;
			float width = Screen.width / 3;

			// The window function is ConfirmDeletion.
			GUI.ModalWindow(0, new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height), ConfirmDeletion, string.Empty, windowStyle);
		}

		buttonPresses["SettingsScene.Sounds"] = GUILayoutFactory.Button("SettingsScene.Sounds", blueSkin.button, _soundsButtonText, soundIcon);
		buttonPresses["SettingsScene.Credits"] = GUILayoutFactory.Button("SettingsScene.Credits", blueSkin.button, CreditsButtonText, creditsIcon);

		if (Platform.IsMobile())
		{
			buttonPresses["SettingsScene.Visit"] = GUILayoutFactory.Button("SettingsScene.Visit", blueSkin.button, VisitSiteButtonText);
		}

		buttonPresses["SettingsScene.Reset"] = GUILayoutFactory.Button("SettingsScene.Reset", orangeSkin.button, ResetButtonText, resetIcon);
	}

	/// <summary>
	/// The area uses the same size as the window and is placed at (0, 0) because window contents
	/// are laid out in the window's own coordinates.
	/// </summary>
	private void ConfirmDeletion(int windowID)
	{
		float height = Screen.height / 2;
		float width = Screen.width / 3;

		GUILayout.BeginArea(new Rect(0, 0, width, height), windowSkin.box);

		// Window
		GUILayout.BeginVertical();

		// Message
		GUIStyle messageStyle = new GUIStyle(GUI.skin.label);
		ScaleManager.ScaleFontSize(messageStyle);
		messageStyle.alignment = TextAnchor.UpperCenter;

		GUILayout.Label("Are you sure you wish to reset all of your current progress?", messageStyle);

		// Yes
		GUIStyle styleYes = new GUIStyle(orangeSkin.button);
		styleYes.alignment = TextAnchor.MiddleCenter;

		buttonPresses["SettingsScene.Reset.Yes"] = GUILayoutFactory.Button("SettingsScene.Reset.Yes", styleYes, "YES");

		// No
		GUIStyle styleNo = new GUIStyle(blueSkin.button);
		styleNo.alignment = TextAnchor.MiddleCenter;

		buttonPresses["SettingsScene.Reset.No"] = GUILayoutFactory.Button("SettingsScene.Reset.No", styleNo, "NO");

		GUILayout.EndVertical();

		GUILayout.EndArea();

		if (!focused && doubleCheckForDeletion)
		{
			// Defaulting to No means a submit press without moving focus cancels the reset.
			GUI.FocusControl("SettingsScene.Reset.No");
			focused = true;
		}
	}

	private void UpdateBypassText()
	{
		_bypassButtonText = BypassText + (_debugOverride.BypassLevelRestriction ? On : Off);
	}

	private void UpdateSoundsText()
	{
		// Shows OFF when muted.
		_soundsButtonText = SoundsText + (AudioManager.Instance.isMuted ? Off : On);
	}
}
