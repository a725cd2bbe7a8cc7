/*
 * Shows the level-complete popup, with content chosen by game mode. Career mode lists the level's
 * stars and offers next level, retry and menu. Arcade mode splits the score into targeting, time
 * bonus and lives bonus, and offers next level and menu. Each pass stores every button's click
 * result in buttonPresses, turns a Submit press into a press of whichever control has focus, and
 * acts on at most one pressed button. Next level on level 24 loads GameCompleteScene; on other
 * levels it increments LevelManager.level and loads MainScene.
 */
using UnityEngine;

public class PopupLevelComplete : PopupBase
{
	public GameObject starAchieved;
	
	private Texture2D emptyStar;
	private Texture2D fullStar;
	private Texture2D nextIcon;
	private Texture2D retryIcon;
	private Texture2D menuIcon;
	private int particlesCreated;

	private void Start ()
	{
		emptyStar = ImageLoader.LoadImage ("misc-emptystar");
		fullStar = ImageLoader.LoadImage ("misc-fullstar");
		nextIcon = ImageLoader.LoadImage ("icon-next");
		retryIcon = ImageLoader.LoadImage ("icon-retry");
		menuIcon = ImageLoader.LoadImage ("icon-menu");
		// Registered here so the indexer reads in the content methods find an entry for every
		// button name.
		buttonPresses.Add ("MainScene.LevelComplete.Menu", false);
		buttonPresses.Add ("MainScene.LevelComplete.NextLevel", false);
		buttonPresses.Add ("MainScene.LevelComplete.Restart", false);
	}
	
	private void OnGUI ()
	{
		GUI.ModalWindow (0, new Rect (0, 0, Screen.width, Screen.height), DrawPopup, string.Empty);
	}
	
	protected override void PopupContent ()
	{
		GUILayoutFactory.Label ("Level " + LevelManager.level + " Complete", 
			GUILayoutFactory.GetLargeFontSize (), blueSkin);
		
		if (GameStateManager.Instance.Mode == GameMode.Career) {
			ContentCareer ();
		} else {
			ContentArcade ();
		}
	}
	
	private void ContentCareer()
	{
		GUILayoutFactory.Label ("Achievements", 
                GUILayoutFactory.GetSmallFontSize(), popupSkin);
		
		GUIStyle starStyle = popupSkin.GetStyle ("star");
		GUIStyle starText = popupSkin.GetStyle ("star-label");
		ScaleManager.ScaleFontSmall(starText);
		
		// One row per star: a full or empty star image, depending on IsComplete, beside its
		// description.
		var stars = StarManager.GetLevelStars (LevelManager.level);
		ScaleManager.ScaleFontSize(starText);
		for (int i = 0; i < stars.Length; i++) {
			LevelStar star = stars [i];
			
			GUILayout.BeginHorizontal (popupSkin.GetStyle ("stars"));
			GUILayout.Box (star.IsComplete ? fullStar : emptyStar, starStyle); 
			GUILayout.Label (star.Description, starText);
			GUILayout.EndHorizontal ();
		}
		
		buttonPresses["MainScene.LevelComplete.NextLevel"] = GUILayoutFactory.Button("MainScene.LevelComplete.NextLevel", 
			blueSkin.button,
			"NEXT LEVEL", 
			nextIcon);
		
		buttonPresses["MainScene.LevelComplete.Restart"] = GUILayoutFactory.Button("MainScene.LevelComplete.Restart", 
			purpleSkin.button, 
			"RETRY", 
			retryIcon);
		
		buttonPresses["MainScene.LevelComplete.Menu"] = GUILayoutFactory.Button("MainScene.LevelComplete.Menu", 
			orangeSkin.button, 
			"MENU", 
			menuIcon);
		
		// Marks the focused control's entry as pressed; for a name not registered in Start, the
		// indexer adds an entry instead of throwing, and no code here reads that entry.
		if (submitPressed) {
			buttonPresses [GUI.GetNameOfFocusedControl ()] = true;
			submitPressed = false;
		}
		
		//unfortunately this needs to be done because the button is in the base class
		if (buttonPresses["MainScene.LevelComplete.NextLevel"]) {
			buttonPresses["MainScene.LevelComplete.NextLevel"] = false;
			// On level 24 the game ends in GameCompleteScene instead of moving on; on other levels
			// the level number is raised before MainScene is loaded.
			if (LevelManager.level.Equals(24)) {
				Application.LoadLevel("GameCompleteScene");
			} else {
				LevelManager.level++;
				Application.LoadLevel("MainScene");
			}
		} else if (buttonPresses["MainScene.LevelComplete.Restart"]) {
			buttonPresses["MainScene.LevelComplete.Restart"] = false;
			Application.LoadLevel(Application.loadedLevel);
		} else if (buttonPresses["MainScene.LevelComplete.Menu"]) {
			buttonPresses["MainScene.LevelComplete.Menu"] = false;
			LoadLevelScreen();	
		}
	}
	
	/// <summary>
	/// Total is recomputed on every pass; the bonuses were already added to the score when the
	/// level completed, so targeting is what is left without them.
	/// </summary>
	private void ContentArcade() {
		int timeBonus = GameStateManager.Instance.GetTimeRemainingBonus ();
		int livesBonus = GameStateManager.Instance.GetLivesRemainingBonus ();
		int total = GameStateManager.Instance.Score;
		// For example, a total of 1500 with a 200 time bonus and a 300 lives bonus shows targeting
		// as 1000.
		int score = total - timeBonus - livesBonus;
		
		GUILayoutFactory.Label ("Points", GUILayoutFactory.GetMediumFontSize (), popupSkin);
		GUILayoutFactory.Label ("Targeting : " + score, GUILayoutFactory.GetSmallFontSize (), popupSkin);
		GUILayoutFactory.Label ("Time bonus : " + timeBonus, GUILayoutFactory.GetSmallFontSize (), popupSkin);
		GUILayoutFactory.Label ("Lives bonus : " + livesBonus, GUILayoutFactory.GetSmallFontSize (), popupSkin);
		GUILayoutFactory.Label ("Total : " + total, GUILayoutFactory.GetSmallFontSize (), popupSkin);
		
		buttonPresses["MainScene.LevelComplete.NextLevel"] = GUILayoutFactory.Button("MainScene.LevelComplete.NextLevel", 
			blueSkin.button,
			"NEXT LEVEL", 
			nextIcon);

		buttonPresses["MainScene.LevelComplete.Menu"] = GUILayoutFactory.Button("MainScene.LevelComplete.Menu", 
			orangeSkin.button, 
			"MENU", 
			menuIcon);

		// No Restart button is drawn in this mode, so a Submit while focus is on anything other
		// than NEXT LEVEL or MENU only sets an unread entry and has no effect.
		if (submitPressed) {
			buttonPresses [GUI.GetNameOfFocusedControl ()] = true;
			submitPressed = false;
		}

		//unfortunately this needs to be done because the button is in the base class
		if (buttonPresses["MainScene.LevelComplete.NextLevel"]) {
			buttonPresses["MainScene.LevelComplete.NextLevel"] = false;
			if (LevelManager.level.Equals(24)) {
				Application.LoadLevel("GameCompleteScene");
		} else {
			LevelManager.level++;
			Application.LoadLevel("MainScene");
		}
		} else if (buttonPresses["MainScene.LevelComplete.Menu"]) {
			buttonPresses["MainScene.LevelComplete.Menu"] = false;
			LoadLevelScreen();	
		}
	}

	protected override string DefaultFocusControlName ()
	{
		// NEXT LEVEL is drawn in both modes, so focusing it on the first pass works for career and
		// arcade alike.
		return "MainScene.LevelComplete.NextLevel";
	}
}
