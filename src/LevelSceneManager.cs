/*
 * Runs the level select screen: a back button and 24 numbered level buttons in three rows of
 * eight, all drawn with GUILayout on each OnGUI pass. Each button's pressed state is stored in
 * buttonPresses under its control name. buttonLevelNumber maps each level button's name to its
 * level, or to null when that level is locked. After drawing, the first pressed entry decides
 * whether to return home or to store the level in LevelManager.level and load LoadingScene. Update
 * turns Submit or Shoot presses into submitPressed, which OnGUI applies to the control that has
 * keyboard focus.
 */
using System.Collections.Generic;
using System.Linq;
using Events;
using UnityEngine;

public class LevelSceneManager : MonoBehaviour
{
    public GUISkin alzSkin;
    public GUISkin blueSkin;
    public GUISkin bossSkin;
    public GUISkin activeSkin;
    public GUISkin inactiveSkin;
    public GUISkin lockedSkin;
    public GUISkin starsSkin;

    private readonly DebugOverride _debugOverride = new DebugOverride();
    /// <summary>
    /// Keys are "LevelSelectScene.Back" and "LevelSelectScene.1" to "LevelSelectScene.24", the same
    /// names the buttons use as GUI control names.
    /// </summary>
    private IDictionary<string, bool> buttonPresses = new Dictionary<string, bool>();
    /// <summary>
    /// A null value marks a locked level, so a press on it is cleared without starting anything.
    /// </summary>
    private IDictionary<string, int?> buttonLevelNumber = new Dictionary<string, int?>();
    private Texture2D playIcon;
    private Texture2D backIcon;
    private Texture2D[] starIcons;
    private Texture2D noStarIcon;

    private bool waitForButtonRelease;
    private int updatePassCount;

    // GUI States
    private float headerHeight;
    /// <summary>
    /// Keyboard focus is set only on the first OnGUI pass.
    /// </summary>
    private bool focused = false;
    private bool submitPressed;
    /// <summary>
    /// Filled while the buttons are drawn, with the first playable career level that has no stars
    /// yet.
    /// </summary>
    private int? defaultLevelFocus;

    void Start()
    {
        Debug.Log("Starting LevelSceneManager");
        playIcon = ImageLoader.LoadImage("icon-play");
        backIcon = ImageLoader.LoadImage("icon-back");

        buttonPresses.Add("LevelSelectScene.Back", false);
        for (int i = 1; i <= 24; i++)
        {
            buttonPresses.Add("LevelSelectScene." + i, false);
        }

        // Indexed by the number of completed stars, so this assumes 0 to 3 stars per level.
        starIcons = new Texture2D[]
        {
            Resources.Load ("Images/fixed/misc-stars-0") as Texture2D,
            Resources.Load ("Images/fixed/misc-stars-1") as Texture2D,
            Resources.Load ("Images/fixed/misc-stars-2") as Texture2D,
            Resources.Load ("Images/fixed/misc-stars-3") as Texture2D
        };
        noStarIcon = Resources.Load("Images/fixed/no-star") as Texture2D;

        EventBus.Raise(new SceneLoadedEvent("LevelSelect", false));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("HomeScene");
        }
        // During the first 25 Update frames, presses are only recorded. A Submit or Shoot press
        // made in that window must be released before a later press can set submitPressed.
        if (updatePassCount < 25)
        {
            waitForButtonRelease = waitForButtonRelease || Input.GetButtonDown("Shoot") || Input.GetButtonDown("Submit");
            ++updatePassCount;
        }
        else
        {
            if (waitForButtonRelease)
            {
                if (Input.GetButtonUp("Submit") || Input.GetButtonUp("Shoot"))
                {
                    waitForButtonRelease = false;
                }
            }
            if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Shoot"))
            {
                if (!waitForButtonRelease)
                {
                    submitPressed = true;
                }
            }
        }
    }

    void OnGUI()
    {
        ScaleManager.ScaleFontLarge(blueSkin.button);
        ScaleManager.ScaleFontMedium(activeSkin.button);
        ScaleManager.ScaleFontMedium(inactiveSkin.button);
        ScaleManager.ScaleFontMedium(bossSkin.button);
        ScaleManager.ScaleFontMedium(lockedSkin.button);

        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

        GUILayout.BeginHorizontal();
        // A mouse press counts only while Shoot is not held down.
        buttonPresses["LevelSelectScene.Back"] = GUILayoutFactory.Button("LevelSelectScene.Back", blueSkin.button, "SELECT LEVEL", playIcon) && !Input.GetButton("Shoot");
        // During the Layout event GetLastRect returns a placeholder rect about 1 pixel high.
        // Heights of 1 or less are therefore skipped, keeping the last real height for the back
        // icon.
        float btnHeaderHeight = GUILayoutUtility.GetLastRect().height;
        if (btnHeaderHeight > 1f) headerHeight = btnHeaderHeight;

        GUILayout.EndHorizontal();

        if (GameStateManager.Instance.Mode == GameMode.Arcade)
        {
            GUILayoutFactory.Label("Select the level you would like to start on.\r\nBe careful though, if you skip levels, you'll miss out on points.", GUILayoutFactory.GetSmallFontSize(), starsSkin);
        }

        GUILayoutFactory.BeginCenteredButtonContainer(0.8f);
        GUILayout.BeginHorizontal();
        for (int i = 1; i <= 8; i++)
        {
            LevelButtonWrapper(i);
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        for (int i = 9; i <= 16; i++)
        {
            LevelButtonWrapper(i);
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        for (int i = 17; i <= 24; i++)
        {
            LevelButtonWrapper(i);
        }

        GUILayout.EndHorizontal();

        GUILayoutFactory.EndCenteredButtonContainer();
        GUILayout.EndArea();
        GUILayoutFactory.BackIcon(backIcon, (int)headerHeight);

        if (!focused)
        {
            // When no career level is waiting to be played, for example in arcade mode, focus
            // falls back to level 1.
            if (defaultLevelFocus.HasValue)
            {
                GUI.FocusControl("LevelSelectScene." + defaultLevelFocus.Value);
                focused = true;
            }
            else
            {
                GUI.FocusControl("LevelSelectScene.1");
                focused = true;
            }
        }

        if (submitPressed)
        {
            // Submit presses whichever control has focus; with no level button focused it presses
            // nothing.
            if (buttonPresses.ContainsKey(GUI.GetNameOfFocusedControl()))
                buttonPresses[GUI.GetNameOfFocusedControl()] = true;
            submitPressed = false;
        }

        // Back is checked before the level buttons, so it wins if both are pressed in the same
        // pass.
        if (buttonPresses["LevelSelectScene.Back"])
        {
            buttonPresses["LevelSelectScene.Back"] = false;
            Application.LoadLevel("HomeScene");
        }
        else if (buttonPresses.Any(kvp => kvp.Value))
        {
            // The first pressed entry in dictionary order is handled. Its flag is cleared
            // afterwards whether or not its level was playable.
            string buttonName = buttonPresses.First(kvp => kvp.Value).Key;
            int? level = buttonLevelNumber[buttonName];
            if (buttonPresses[buttonName] && level.HasValue)
            {
                LevelManager.level = level.Value;
                GameStateManager.Instance.StartGame();
                Application.LoadLevel("LoadingScene");
            }

            buttonPresses[buttonName] = false;
        }
    }

    /// <summary>
    /// Arcade mode makes every level playable, using the boss skin for multiples of 8. In career
    /// mode a level with stars is active. A level with none is playable when it is level 1, when
    /// the previous level has any completed star, or when the debug override is on. Otherwise it is
    /// locked. Example: career level 5 with no stars, after level 4 earned one star, is playable
    /// and can become the default focus.
    /// </summary>
    private void LevelButtonWrapper(int level)
    {
        GUILayout.BeginVertical(GUILayout.Width(Screen.width * 0.08f));

        int numOfStarsAchievedForLevel = StarManager.GetLevelStars(level).Count(s => s.IsComplete);

        // Star icons appear only in career mode; other modes show the no-star image.
        GUILayout.Label(GameStateManager.Instance.Mode == GameMode.Career ? starIcons[numOfStarsAchievedForLevel] : noStarIcon, starsSkin.label,
            GUILayout.Width(Screen.width * 0.08f));

        if (GameStateManager.Instance.Mode == GameMode.Arcade)
        {
            LevelButton(level, level % 8 == 0 ? bossSkin : inactiveSkin, true);
        }
        else if (numOfStarsAchievedForLevel > 0)
        {
            LevelButton(level, activeSkin, true);
        }
        else if (level == 1
            || StarManager.GetLevelStars(level - 1).Any(s => s.IsComplete)
            || _debugOverride.BypassLevelRestriction)
        {
            LevelButton(level, inactiveSkin, true);
            if (!defaultLevelFocus.HasValue) defaultLevelFocus = level;
        }
        else
        {
            LevelButton(level, lockedSkin, false);
        }

        GUILayout.EndVertical();
    }

    private void LevelButton(int level, GUISkin skin, bool playable)
    {
        string buttonName = "LevelSelectScene." + level;

        buttonPresses[buttonName] = GUILayoutFactory.Button(buttonName, skin.button, "" + level, null, GUILayout.Height(Screen.width * 0.08f)) && !Input.GetButton("Shoot");

        // Update level numbers
        if (buttonLevelNumber.ContainsKey(buttonName))
        {
            // Rewritten on every pass, so a newly unlocked level becomes selectable straight away.
            buttonLevelNumber[buttonName] = playable ? level : (int?)null;
        }
        else
        {
            buttonLevelNumber.Add(buttonName, playable ? level : (int?)null);
        }
    }
}
