/*
 * Shows the player's totals and a leaderboard, and returns to the Scenes.Home level on Escape or
 * when the header button named StatsScene.Back is clicked or submitted. Update only notes Submit.
 * OnGUI redraws everything on each pass, applies that Submit to the focused control, then acts on
 * the Back entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsSceneManager : MonoBehaviour
{
	public GUISkin greySkin;
	public GUISkin statsSkin;

	/// <summary>
	/// Taken once when the component is created; the labels read its counters again on every pass.
	/// </summary>
	private readonly PlayerData PlayerData = PlayerData.Instance;

	private IDictionary<string, bool> buttonPresses = new Dictionary<string, bool>();

	private Texture2D statsIcon;
	private Texture2D backIcon;

	private float headerHeight;

	private bool focused, submitPressed;

	private void Start()
	{
		statsIcon = ImageLoader.LoadImage("icon-stats");
		backIcon = ImageLoader.LoadImage("icon-back");

		buttonPresses.Add("StatsScene.Back", false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel(Scenes.Home);
		}

		if (Input.GetButtonDown("Submit"))
		{
			submitPressed = true;
		}
	}

	private void OnGUI()
	{
		ScaleManager.ScaleFontLarge(greySkin.button);
		ScaleManager.ScaleFontSmall(statsSkin.label);
		ScaleManager.ScaleFontSmall(statsSkin.box);

		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		// Header
		GUILayout.BeginHorizontal();
		buttonPresses["StatsScene.Back"] = GUILayoutFactory.Button("StatsScene.Back", greySkin.button, "STATS", statsIcon);
		// During the layout pass the last rect is a 1x1 placeholder, so only a real height is kept
		// for sizing the back icon.
		float heightLastRect = GUILayoutUtility.GetLastRect().height;
		if (heightLastRect > 1.0f)
			headerHeight = heightLastRect;
		GUILayout.EndHorizontal();

		GUILayoutFactory.BeginCenteredButtonContainer(0.6f);
		GUILayout.Label("Campaign games played: " + PlayerData.CareerGamesPlayed, statsSkin.label);
		GUILayout.Label("Stars unlocked: " + PlayerData.StarsUnlocked, statsSkin.label);
		GUILayout.Label("Amyloids destroyed: " + PlayerData.AmyloidsDestroyed, statsSkin.label);
		GUILayout.Label("Cells rescued: " + PlayerData.CellsRescued, statsSkin.label);
		GUILayout.Label("Unhealthy cells destroyed: " + PlayerData.CellsDestroyed, statsSkin.label);
		new Leaderboard(statsSkin).Render(Screen.width * 0.6f);
		GUILayoutFactory.EndCenteredButtonContainer();
		GUILayout.EndArea();

		GUILayoutFactory.BackIcon(backIcon, (int)headerHeight);

		if (!focused)
		{
			GUI.FocusControl("StatsScene.Back");
			focused = true;
		}

		// This must follow the button call, which overwrites the Back entry on every pass, so that
		// a Submit survives to the check below; any other focused name is added as a new key that
		// nothing reads.
		if (submitPressed)
		{
			buttonPresses[GUI.GetNameOfFocusedControl()] = true;
			submitPressed = false;
		}

		if (buttonPresses["StatsScene.Back"])
		{
			buttonPresses["StatsScene.Back"] = false;
			Application.LoadLevel(Scenes.Home);
		}
	}
}
