/*
 * Draws the in-game heads-up display. A 62-pixel top bar holds the pause and sound buttons, icons
 * for lives and both powerup kinds, then points in arcade mode or a timer otherwise, and the enemy
 * count. A bottom bar holds the gun temperature gauge. The score is copied every frame from the
 * game state, the temperature arrives through the gun's event, and the timer's start resets when
 * the tutorial completes.
 */
using Events;
using Spawning;
using UnityEngine;
using System;

internal class InGameHUD : DestroyableScript
{
	/// <summary>
	/// The gauge textures and styles are static, created lazily in DrawGunTemp and shared by every
	/// HUD instance.
	/// </summary>
	private static Texture2D _progressBackgroundTexture;
	private static GUIStyle _progressBackgroundStyle;
	private static Texture2D _progressTexture;
	private static GUIStyle _progressStyle;
	public Texture2D lifeIcon;
	public Texture2D superdrugIcon;
	public Texture2D protectivedrugIcon;
	public Texture2D pauseIcon;
	public Texture2D enemiesIcon;
	public Texture2D pointsIcon;
	public Texture2D timerIcon;
	public Texture2D soundOnIcon;
	public Texture2D soundOffIcon;
	public Texture2D tempIcon;
	public GUISkin hudSkin;
	public GUISkin greySkin;
	private float _startTime;
	private int _gunTemperature;
	private int _points;
	private PopupPause popupPause;
	private readonly PlayerData PlayerData = global::PlayerData.Instance;
	private UnitSpawner spawner;

	private void Awake() {
		_startTime = Time.time;

		// Stores the temperature truncated to an integer; the gauge reads it, and only exactly 100
		// draws as overheated.
		EventBus.Register(this, typeof (GunTemperatureChangedEvent), (e) => _gunTemperature = (int) ((GunTemperatureChangedEvent) e).Temperature);
		EventBus.Register(this, typeof(TutorialCompletedEvent), (e) => _startTime = Time.time);

		popupPause = FindObjectOfType<PopupPause>();
        spawner = FindObjectOfType<UnitSpawner>();
	}

	private void Update() {
		_points = GameStateManager.Instance.Score;
	}

	private void OnGUI() {
		const int barHeight = 62;

		GUILayout.BeginArea(new Rect(0, 0, Screen.width, barHeight));
		GUILayout.BeginHorizontal(hudSkin.box);

		DrawPauseButton();
		DrawSoundButton();

		// left side
		DrawLives();
		DrawProtectivedrugs();
		DrawSuperdrugs();

		// right side
		GUILayout.FlexibleSpace();
        if (GameStateManager.Instance.Mode == GameMode.Arcade)
            DrawPoints();
        else
		    DrawTimer();
		DrawEnemiesLeft();

		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		GUILayout.BeginArea(new Rect(0, Screen.height - barHeight, Screen.width, barHeight));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(hudSkin.box);
		DrawGunTemp();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	private void DrawPauseButton() {
		if (GUILayoutFactory.Button(hudSkin.button, string.Empty, pauseIcon)) {
            // The pause popup opens only past level 1 or when no tutorial is running.
            if (LevelManager.level > 1  || !TutorialPopup.IsInTutorial)
			    popupPause.enabled = true;
		}
	}

	private void DrawSoundButton() {
	    Texture2D icon = AudioManager.Instance.isMuted ? soundOffIcon : soundOnIcon;
	    if (GUILayoutFactory.Button(hudSkin.button, string.Empty, icon))
	    {
			AudioManager.Instance.ToggleMuted();
		}
	}

	private void DrawLives() {
		for (int i = 0; i < GameStateManager.Instance.Lives; i++)
			GUILayout.Box(lifeIcon, hudSkin.label);
	}

    private void DrawProtectivedrugs() {
        for (int i = 0; i < GameStateManager.Instance.PowerupProtectivedrugs; i++)
            GUILayout.Box(protectivedrugIcon, hudSkin.label);
    }

    private void DrawSuperdrugs()
    {
        for (var i = 0; i < GameStateManager.Instance.PowerupSuperdrugs; i++)
            GUILayout.Box(superdrugIcon, hudSkin.label);
    }

    private void DrawPoints() {
        // The score is right-aligned in five characters, and a score of zero shows as 0.
        GUILayoutFactory.Label(pointsIcon, string.Format("{0,5:####0}", _points), GUILayoutFactory.GetSmallFontSize(), hudSkin, FontStyle.Normal, TextAnchor.MiddleCenter);
    }

	private void DrawTimer() {
		// For example, 75.237 s since the start shows 01:15:23 as minutes, seconds and hundredths.
		double secondsFromStart = Math.Floor(Time.time - _startTime);
		double minutesFromStart = Math.Floor(secondsFromStart / 60);
		double timeToDisplay = (secondsFromStart % 60);
		float centiseconds = (Time.time - _startTime) * 100 % 100;

		// Hundredths above 99 show as 00, so the last field stays two digits instead of rounding
		// up to 100.
		if (centiseconds > 99)
			centiseconds = 0;

		string time = string.Format("{0:00}:{1:00}:{2:00}", minutesFromStart, timeToDisplay, centiseconds);

        GUILayoutFactory.Label(timerIcon, time, GUILayoutFactory.GetSmallFontSize(), hudSkin, FontStyle.Normal, TextAnchor.MiddleCenter);
	}

	private void DrawEnemiesLeft() {
		// Adds enemies still waiting to spawn to those tagged as enemies in the scene; with no
		// spawner, only the scene's enemies count.
		int nonSpawnedEnemies = spawner == null ? 0 : spawner.PendingEnemySpawnCount();
		int numberLeft = GameObject.FindGameObjectsWithTag(Tags.ENEMY).Length + nonSpawnedEnemies;
		string enemies = String.Format("{0,5:##0}", numberLeft);
		GUILayoutFactory.Label(enemiesIcon, enemies, GUILayoutFactory.GetSmallFontSize(), hudSkin, FontStyle.Normal, TextAnchor.MiddleCenter);
	}

	private void DrawGunTemp() {
		float temperatureBarHeight = 50f;
		float temperatureConversion = 2f;
		float temperatureBarWidth = 200f;

		if (_progressBackgroundTexture == null)
			_progressBackgroundTexture = new Texture2D(1, 1);

		if (_progressBackgroundStyle == null)
			_progressBackgroundStyle = new GUIStyle();

		if (_progressTexture == null)
			_progressTexture = new Texture2D(1, 1);

		if (_progressStyle == null)
			_progressStyle = new GUIStyle();

		// foreground
        const float red = 139f / 255f;//139,0,0
		var color = new Color(red, 0, 0);
		// The filled part turns dark red only at 100, when the gun is locked; any lower heat draws
		// gray.
		_progressTexture.SetPixel(0, 0, _gunTemperature == 100 ? color : Color.gray);
		_progressTexture.Apply();
		_progressStyle.normal.background = _progressTexture;

		// backgound
		const float backgroundIntesity = 55f / 255f;
		_progressBackgroundTexture.SetPixel(0, 0, new Color(backgroundIntesity, backgroundIntesity, backgroundIntesity));
		_progressBackgroundTexture.Apply();
		_progressBackgroundStyle.normal.background = _progressBackgroundTexture;

        GUILayoutFactory.Label(tempIcon, String.Empty, 0, hudSkin, FontStyle.Normal, TextAnchor.MiddleCenter);
        // Each degree is 2 pixels, so the filled and empty labels always add up to 200 pixels; at
        // 40 degrees they are 80 and 120 wide.
        GUILayout.Label(string.Empty, _progressStyle, GUILayout.Height(temperatureBarHeight), GUILayout.Width(_gunTemperature * temperatureConversion));
		GUILayout.Label(string.Empty, _progressBackgroundStyle, GUILayout.Height(temperatureBarHeight), GUILayout.Width(temperatureBarWidth - _gunTemperature * temperatureConversion));
    }
}
