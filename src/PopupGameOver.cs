using System;
using UnityEngine;

/// <summary>
/// Game-over or game-complete popup; arcade mode adds top-10 name entry and a leaderboard, career
/// mode shows a donation appeal.
/// </summary>
public class PopupGameOver : PopupBase
{
	public GUISkin statsSkin;
	public event EventHandler Destroyed;
	
	private Texture2D iconRetry;
	private Texture2D iconSubmit;
	private Texture2D iconMenu;
	private string playerName;
	/// <summary>
	/// Nullable so the rank is looked up once per popup and not on every GUI pass.
	/// </summary>
	private int? scoreRank;
	private bool hasSubmittedScore;
	private Leaderboard leaderboard;
	
	public bool IsGameComplete { get; set; }
	
	private void Start ()
	{
		iconRetry = ImageLoader.LoadImage ("icon-retry");
		iconSubmit = ImageLoader.LoadImage ("icon-submit");
		iconMenu = ImageLoader.LoadImage ("icon-menu");
		leaderboard = new Leaderboard (statsSkin);
		// Keys must match the control names used below, since submit looks up the focused control
		// name.
		buttonPresses.Add ("MainScene.GameOver.Menu", false);
		buttonPresses.Add ("MainScene.GameOver.Continue", false);
		buttonPresses.Add ("MainScene.GameOver.Restart", false);
		buttonPresses.Add ("MainScene.GameOver.Submit", false);
		playerName = string.Empty;
	}
	
	private void OnGUI ()
	{
		GUI.ModalWindow (0, new Rect (0, 0, Screen.width, Screen.height), DrawPopup, string.Empty);
	}
	
	protected override void PopupContent ()
	{
		GUILayout.Label (IsGameComplete ? "GAME COMPLETE" : "GAME OVER", purpleSkin.label);
		
		if (GameStateManager.Instance.Mode == GameMode.Career) {
			ContentCareer ();
		} else {
			ContentArcade ();
		}
	}
	
	private void ContentArcade ()
	{
		if (!scoreRank.HasValue) {
			scoreRank = PlayerData.Instance.CurrentScoreRank(GameStateManager.Instance.Score);
		}
		
		if (!hasSubmittedScore) {
			GUILayout.Space (10);
			GUILayoutFactory.Label ("Level reached: " + LevelManager.level, 
					GUILayoutFactory.GetSmallFontSize (), popupSkin);
			GUILayoutFactory.Label ("Score: " + GameStateManager.Instance.Score + " points", 
					GUILayoutFactory.GetSmallFontSize (), popupSkin);
			
			// Rank 10 or better counts as a place on the top ten.
			if (scoreRank <= PlayerData.MaximumNumberOfScores) {
				GUILayoutFactory.Label ("Rank " + scoreRank + " Achieved! Enter your name below", 
					GUILayoutFactory.GetSmallFontSize (), popupSkin);
				
				GUI.SetNextControlName ("PlayerNameTextField");
				// Text field limited to 12 characters; line breaks are removed.
				playerName = GUILayout.TextField (playerName, 
					12, 
					statsSkin.textField).Replace ("\n", string.Empty);
				
				// This line is important to get focus onto the text field when
				// the player has worked their way through the other buttons
				GUI.FocusControl ("PlayerNameTextField");
				// Focus is forced onto the text field on every pass while it shows, so submit
				// always goes to this control, which submits the score.
				focused = true;
				
				buttonPresses ["MainScene.GameOver.Submit"] = GUILayoutFactory.Button ("MainScene.GameOver.Submit", 
					blueSkin.button, 
					"SUBMIT", 
					iconSubmit);
			} else {
				GUILayoutFactory.Label ("Sorry, you didn't make the top " + PlayerData.MaximumNumberOfScores + ", please try again!", 
					GUILayoutFactory.GetSmallFontSize (), popupSkin);
				GUILayout.Space (10);
				ShowLeaders ();
				
				buttonPresses ["MainScene.GameOver.Restart"] = GUILayoutFactory.Button ("MainScene.GameOver.Restart", 
					blueSkin.button, 
					"RETRY", 
					iconRetry);
				
				buttonPresses ["MainScene.GameOver.Menu"] = GUILayoutFactory.Button ("MainScene.GameOver.Menu", 
					orangeSkin.button, 
					"MENU", 
					iconMenu);
			}
		} else if (IsGameComplete) {
			ShowLeaders ();
			
			buttonPresses ["MainScene.GameOver.Continue"] = GUILayoutFactory.Button ("MainScene.GameOver.Continue", 
				blueSkin.button, 
				"CONTINUE", 
				iconRetry);
		} else {
			ShowLeaders ();
			
			buttonPresses ["MainScene.GameOver.Restart"] = GUILayoutFactory.Button ("MainScene.GameOver.Restart", 
				blueSkin.button, 
				"RETRY", 
				iconRetry);
			
			buttonPresses ["MainScene.GameOver.Menu"] = GUILayoutFactory.Button ("MainScene.GameOver.Menu", 
				orangeSkin.button, 
				"MENU", 
				iconMenu);
		}
		
		if (submitPressed) {
			// Focused name comes from GUI focus, the name field standing for its SUBMIT button; a
			// name not in the map is added by the indexer instead of throwing.
			string focusedName = GUI.GetNameOfFocusedControl ();
			buttonPresses [focusedName == "PlayerNameTextField" ? "MainScene.GameOver.Submit" : focusedName] = true;
			submitPressed = false;
		}
		
		if (buttonPresses ["MainScene.GameOver.Submit"]) {
			buttonPresses ["MainScene.GameOver.Submit"] = false;
			// An empty or blank name does nothing; the player stays on the entry screen.
			if (string.IsNullOrWhiteSpace (playerName)) {
				return;
			}
			
			playerName = playerName.Trim ();
			
			// A blocked name clears the field and the score is not submitted.
			if (StringUtil.IsSwearWord (playerName)) {
				playerName = string.Empty;
				return;
			}
			
			PlayerData.Instance.AddScore (playerName, GameStateManager.Instance.Score);
			// From the next pass on, the leaderboard and buttons show in place of name entry, and
			// focus goes back to the default button.
			hasSubmittedScore = true;
			focused = false;
		} else if (buttonPresses ["MainScene.GameOver.Continue"]) {
			Application.LoadLevel ("GameCompleteScene");
		} else if (buttonPresses ["MainScene.GameOver.Restart"]) {
			GameStateManager.Instance.RestartGame ();
			Application.LoadLevel (Application.loadedLevel);
		} else if (buttonPresses ["MainScene.GameOver.Menu"]) {
			buttonPresses ["MainScene.GameOver.Menu"] = false;
			LoadLevelScreen ();
		}
	}
	
	private void ShowLeaders ()
	{
		GUILayoutFactory.Label ("Current Leaders", 
			GUILayoutFactory.GetMediumFontSize (), popupSkin);
		
		leaderboard.Render (screenSpace * Screen.width, 5);
	}
	
	/// <summary>
	/// Career mode has no score entry, only an appeal with retry and menu.
	/// </summary>
	private void ContentCareer ()
	{
		GUILayoutFactory.Label (
			"Your fight may be over, but the real fight to defeat dementia continues. \n" + 
			"People with dementia are depending on you to fund research to find a cure. \n" + 
			"Text DEFEAT to 60000 to donate " + '£' + "3 to help fund vital research. \n" + 
			"Thank you. \n" + 
			"Together we will Defeat Dementia.",
        		GUILayoutFactory.GetSmallFontSize(), 
			popupSkin);
        
		buttonPresses["MainScene.GameOver.Restart"] = GUILayoutFactory.Button("MainScene.GameOver.Restart", 
			blueSkin.button,
			"RETRY",
			iconRetry);
        	
		buttonPresses["MainScene.GameOver.Menu"] = GUILayoutFactory.Button("MainScene.GameOver.Menu", 
			orangeSkin.button, 
			"MENU",
			iconMenu);
		
		if (submitPressed) {
			buttonPresses [GUI.GetNameOfFocusedControl ()] = true;
			submitPressed = false;
		}
        
		//unfortunately this needs to be done because the button is in the base class
		if (buttonPresses["MainScene.GameOver.Restart"]) {
			buttonPresses["MainScene.GameOver.Restart"] = false;
			Application.LoadLevel(Application.loadedLevel);
		} else if (buttonPresses["MainScene.GameOver.Menu"]) {
			buttonPresses["MainScene.GameOver.Menu"] = false;
			LoadLevelScreen();	
		}
	}

	protected override string DefaultFocusControlName ()
	{
		return IsGameComplete && hasSubmittedScore ? "MainScene.GameOver.Continue" : "MainScene.GameOver.Restart";
	}
}
