/*
 * Shows the in-game pause menu as a full-screen modal window with resume, restart and menu
 * buttons. Enabling the component raises a pause event. Each GUI pass redraws the buttons, stores
 * whether each was pressed, and then acts on at most one press. Resume lifts the pause and
 * disables the popup, restart reloads the current scene, and menu logs a quit event before
 * returning to level selection.
 */
using System.Collections.Generic;
using Events;
using UnityEngine;

public class PopupPause : PopupBase
{
	private Texture2D resumeIcon;
	private Texture2D restartIcon;
	private Texture2D menuIcon;

	private void Start()
	{
		resumeIcon = ImageLoader.LoadImage("icon-next");
		restartIcon = ImageLoader.LoadImage("icon-retry");
		menuIcon = ImageLoader.LoadImage("icon-menu");

		// These keys must exist before PopupContent reads them with the indexer, or the read
		// throws.
		buttonPresses.Add("MainScene.Pause.Menu", false);
		buttonPresses.Add("MainScene.Pause.Restart", false);
		buttonPresses.Add("MainScene.Pause.Resume", false);
	}

	private void OnGUI()
	{
		GUI.ModalWindow(0, new Rect(0, 0, Screen.width, Screen.height), DrawPopup, string.Empty);
	}

	private void OnEnable()
	{
		base.OnEnable();
		// Every enable pauses the game, so re-enabling the popup after resume pauses it again.
		EventBus.Raise(new PauseEvent(true));
	}

	protected override void PopupContent()
	{
		GUILayoutFactory.Button(greySkin.label, "PAUSED", null);

		// Pause buttons
		buttonPresses["MainScene.Pause.Resume"] = GUILayoutFactory.Button("MainScene.Pause.Resume", blueSkin.button, "RESUME", resumeIcon);
		buttonPresses["MainScene.Pause.Restart"] = GUILayoutFactory.Button("MainScene.Pause.Restart", purpleSkin.button, "RESTART", restartIcon);
		buttonPresses["MainScene.Pause.Menu"] = GUILayoutFactory.Button("MainScene.Pause.Menu", orangeSkin.button, "MENU", menuIcon);

		if (submitPressed)
		{
			// A submit key press counts as a click on whichever control has focus, added after the
			// buttons so it survives this pass.
			buttonPresses[GUI.GetNameOfFocusedControl()] = true;
			submitPressed = false;
		}

		if (buttonPresses["MainScene.Pause.Resume"])
		{
			buttonPresses["MainScene.Pause.Resume"] = false;
			// Disabling the component stops OnGUI, which hides the popup.
			EventBus.Raise(new PauseEvent(false));
            enabled = false;
		}
		else if (buttonPresses["MainScene.Pause.Restart"])
		{
			buttonPresses["MainScene.Pause.Restart"] = false;
			GameStateManager.Instance.RestartGame();
			Application.LoadLevel(Application.loadedLevel);
		}
		else if (buttonPresses["MainScene.Pause.Menu"])
		{
			buttonPresses["MainScene.Pause.Menu"] = false;

			// For example, a LevelManager.level of 3 is logged as "Level3".
			GameAnalytics.Capture("levelQuit", new Dictionary<string, object>()
				 {{"level", "Level" + LevelManager.level}});

			LoadLevelScreen();
		}
	}

	protected override string DefaultFocusControlName()
	{
		return "MainScene.Pause.Resume";
	}
}
