/*
 * On click, saves the current scene name, then loads LevelSelect after any career game, else
 * CreditsScene.
 */
using UnityEngine;

public class PlayButton : Button 
{
	void OnMouseUp()
	{
		this.PlayerData.lastLevelName = Application.loadedLevelName;
		if (this.PlayerData.CareerGamesPlayed > 0)
		{
			Application.LoadLevel("LevelSelect");
		}
		else
		{
			Application.LoadLevel("CreditsScene");
		}
	}
}
