/*
 * Exercises the menu scenes end to end through the Play helper, asserting the loaded scene,
 * focused control, drawn items, printed log lines, PlayerPrefs values and audio tracks. Each
 * Play.Open resets the engine, event bus, game singletons and level number before opening a scene,
 * so a second Play.Open inside a test starts a separate case. Engine.Open, by contrast, only
 * switches scene, so state set just before it carries into the next scene.
 */
using System.IO;
using System.Linq;
using Events;
using Player;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The leading slash makes GameObject.Find match only a root-level AudioPlayer object, then the
    /// named child's AudioSource is returned.
    /// </summary>
    private static AudioSource Track(string name) { return GameObject.Find("/AudioPlayer/" + name).GetComponent<AudioSource>(); }

    [Fact]
    public void OpeningShowsTheLogoThenHomeOnDesktopOrAboutOnPhone()
    {
        Play.Open("OpeningScene");
        // After 150 frames the logo is still showing; 40 more frames, 190 in all, reach Home on
        // desktop, while the same 190 frames on Android land on About.
        Play.Frames(150);
        Assert.Equal("OpeningScene", Play.Scene);
        Assert.Contains(Engine.Drawn, i => i.Image == "branding-logo");
        Play.Frames(40);
        Assert.Equal("HomeScene", Play.Scene);

        Play.Open("OpeningScene", RuntimePlatform.Android);
        Play.Frames(190);
        Assert.Equal("AboutScene", Play.Scene);
    }

    [Fact]
    public void HomeButtonsLeadToTheirScenes()
    {
        Play.Open("HomeScene");
        // With a fresh store and no campaign game recorded, campaign play goes to About first and
        // sets Career mode.
        Play.Click("CAMPAIGN PLAY");
        Assert.Equal("AboutScene", Play.Scene);
        Assert.Equal(GameMode.Career, GameStateManager.Instance.Mode);

        Play.Open("HomeScene");
        Play.Click("QUICK PLAY");
        Assert.Equal("LevelSelect", Play.Scene);
        Assert.Equal(GameMode.Arcade, GameStateManager.Instance.Mode);

        Play.Open("HomeScene");
        Play.Click("DONATE");
        // Play.Printed matches substrings of engine log lines, so both the opened link and the
        // analytics event are checked from the log.
        Assert.True(Play.Printed("open: https://donate.charity.example/"));
        Assert.True(Play.Printed("analytics: donateClicked"));

        Play.Open("HomeScene");
        Play.Click("button-settings");
        Assert.Equal("SettingsScene", Play.Scene);

        Play.Open("HomeScene");
        Play.Press("Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CampaignGoesToLevelSelectOnceAGameWasPlayedOrOnAPhone()
    {
        Play.Open("HomeScene");
        // The count is set after the scene opened but before the click, so it is read when the
        // button is clicked.
        PlayerPrefs.SetInt("CareerGamesPlayed", 1);
        Play.Click("CAMPAIGN PLAY");
        Assert.Equal("LevelSelect", Play.Scene);

        // Android skips About even with a fresh store.
        Play.Open("HomeScene", RuntimePlatform.Android);
        Play.Click("CAMPAIGN PLAY");
        Assert.Equal("LevelSelect", Play.Scene);
    }

    [Fact]
    public void HomeFocusStartsOnCampaignAndMovesWithUpAndDown()
    {
        Play.Open("HomeScene");
        // Two frames are run so that initial focus is set before it is read.
        Play.Frames(2);
        Assert.Equal("HomeScene.Career", Engine.Focused);
        Play.Press("Down");
        Play.Press("Down");
        Assert.Equal("HomeScene.Stats", Engine.Focused);
        // Two Downs move from Career to Stats; releasing Up alone, without Play.Press, moves focus
        // one item back to Arcade.
        Engine.Release("Up");
        Play.Frames(2);
        Assert.Equal("HomeScene.Arcade", Engine.Focused);
        Play.Press("Submit");
        Assert.Equal("LevelSelect", Play.Scene);
    }

    [Fact]
    public void AboutElementsLeadToTheirDestinations()
    {
        // Each About element, after a mouse-up and one frame, loads its paired scene; Play goes to
        // Credits while no campaign game is recorded.
        foreach (var (element, scene) in new[] { ("Home", "HomeScene"), ("Stats", "StatsScene"), ("LevelSelect", "LevelSelect"), ("Credits", "CreditsScene"), ("Play", "CreditsScene") })
        {
            Play.Open("AboutScene");
            Engine.MouseUp(GameObject.Find(element));
            Play.Frames(1);
            Assert.Equal(scene, Play.Scene);
        }

        Play.Open("AboutScene");
        PlayerPrefs.SetInt("CareerGamesPlayed", 1);
        Engine.MouseUp(GameObject.Find("Play"));
        Play.Frames(1);
        Assert.Equal("LevelSelect", Play.Scene);

        Play.Open("AboutScene");
        Play.Frames(1);
        Engine.MouseUp(GameObject.Find("Donate"));
        Play.Frames(1);
        Assert.True(Play.Printed("open: http://www.research-charity.example/donate-to-us/"));
        // At the 1280 by 720 screen set by Play.Open, with the screen origin at the bottom left,
        // Home must sit in the top-left corner and Stats near the right edge.
        Vector3 home = Camera.main.WorldToScreenPoint(GameObject.Find("Home").transform.position);
        Vector3 stats = Camera.main.WorldToScreenPoint(GameObject.Find("Stats").transform.position);
        Assert.True(home.x < 100 && home.y > 620 && stats.x > 1180);
        Assert.True(GameObject.Find("Background").transform.localScale.x > 1);
    }

    [Fact]
    public void LevelSelectOpensALevelOnceTheOneBeforeHasAStar()
    {
        Play.Open("HomeScene");
        GameStateManager.Instance.Mode = GameMode.Career;
        // Only level 1 gets star records, so level 2 is unlocked and level 3 is not.
        StarManager.SetLevelStars(1, new[] { new LevelStar(StarType.LevelComplete, 1, 1), new LevelStar(StarType.LimitOnDamageTaken, 0, 2), new LevelStar(StarType.WithinTimeLimit, 60, 70) });
        // Engine.Open keeps the Career mode set above, which Play.Open would drop by clearing the
        // GameStateManager instance.
        Engine.Open("LevelSelect");
        Play.Frames(30);
        Assert.Contains(Engine.Drawn, i => i.Image == "misc-stars-1");
        Play.Click("3");
        Assert.Equal("LevelSelect", Play.Scene);
        // Focus is cleared so that keyboard Down and Submit start from nothing; the substring
        // covers both capitalisations of an exception message.
        GUI.FocusControl("");
        Play.Press("Down");
        Play.Press("Submit");
        Assert.False(Play.Printed("xception"));
        Play.Click("2");
        Assert.Equal("LoadingScene", Play.Scene);
        Assert.Equal(2, LevelManager.level);
    }

    [Fact]
    public void DebugBypassOpensEveryLevel()
    {
        Play.Open("SettingsScene");
        Play.Frames(2);
        // One Down from the first control reaches Debug; a new DebugOverride reading true shows
        // that the bypass is not held by a single instance.
        Play.Press("Down");
        Assert.Equal("SettingsScene.Debug", Engine.Focused);
        Play.Press("Submit");
        Assert.True(new DebugOverride().BypassLevelRestriction);
        Play.Press("Escape");
        Assert.Equal("HomeScene", Play.Scene);

        // No Play.Open here, so the bypass carries over and level 17 opens in Career mode without
        // any stars.
        GameStateManager.Instance.Mode = GameMode.Career;
        Engine.Open("LevelSelect");
        Play.Frames(30);
        Play.Click("17");
        Assert.Equal("LoadingScene", Play.Scene);
    }

    [Fact]
    public void ArcadeLevelSelectOpensEveryLevelAndBackGoesHome()
    {
        Play.Open("HomeScene");
        Play.Click("QUICK PLAY");
        Play.Frames(30);
        Assert.True(Play.Drawn("Select the level you would like to start on."));
        Play.Click("24");
        Assert.Equal("LoadingScene", Play.Scene);

        Play.Open("LevelSelect");
        // The SELECT LEVEL control acts as the way back to Home.
        Play.Click("SELECT LEVEL");
        Assert.Equal("HomeScene", Play.Scene);
    }

    [Fact]
    public void LoadingTypesTwoPagesThenPlaysMainScene()
    {
        Play.Open("LoadingScene");
        // Sixty frames into typing the first page, a key sound has been logged and SKIP is
        // offered.
        Play.Frames(60);
        Assert.True(Play.Printed("sound: Key0"));
        Assert.True(Play.Drawn("SKIP..."));
        // SKIP finishes the first page and NEXT starts the second, which offers SKIP again; Submit
        // skips it, after which PLAY! loads MainScene.
        Play.Click("SKIP...");
        Play.Click("NEXT...");
        Play.Frames(30);
        Assert.True(Play.Drawn("SKIP..."));
        Play.Press("Submit");
        Play.Click("PLAY!");
        Assert.Equal("MainScene", Play.Scene);
    }

    [Fact]
    public void GameCompleteTypesItsTextThenAClickOpensCredits()
    {
        Play.Open("GameCompleteScene");
        Play.Frames(90);
        Assert.True(Play.Drawn("Excellent"));
        // The first mouse-up brings up CONTINUE, and only the second one leaves for Credits.
        Engine.MouseUp(GameObject.Find("GameComplete"));
        Play.Frames(2);
        Assert.True(Play.Drawn("CONTINUE"));
        Engine.MouseUp(GameObject.Find("GameComplete"));
        Play.Frames(1);
        Assert.Equal("CreditsScene", Play.Scene);
    }

    [Fact]
    public void CreditsScrollFasterWhileHeldThenFadeHome()
    {
        Play.Open("CreditsScene");
        Engine.Hold("Mouse0");
        // With the mouse held, the credits are still showing after 360 frames and are back on Home
        // by 480 frames.
        Play.Frames(60 * 6);
        Assert.Equal("CreditsScene", Play.Scene);
        Play.Frames(60 * 2);
        Assert.Equal("HomeScene", Play.Scene);

        Play.Open("CreditsScene");
        Play.Click("Visit us at: www.research-charity.example");
        Assert.True(Play.Printed("open: http://www.research-charity.example"));
        // Link3 is reached with a raw mouse-up on its object rather than a click on its text.
        Engine.MouseUp(GameObject.Find("Link3"));
        Play.Frames(1);
        Assert.True(Play.Printed("open: http://www.research-charity.example/news-detail/10917/gene-discovery/"));
    }

    [Fact]
    public void SettingsToggleSoundAndResetOnlyAfterYes()
    {
        Play.Open("SettingsScene");
        // Settings start muted at volume 0; the mute flag is stored as the string "False" or
        // "True", not as a bool.
        Assert.Equal(0, Track("Main Track").volume);
        Play.Click("SOUNDS: OFF");
        Assert.Equal("False", PlayerPrefs.GetString("IsMutedPref"));
        Assert.Equal(0.35f, Track("Main Track").volume);

        PlayerPrefs.SetInt("CareerGamesPlayed", 4);
        // The reset asks for confirmation with focus on NO, and NO leaves the stored count of 4
        // untouched.
        Play.Click("RESET GAME DATA");
        Assert.Equal("SettingsScene.Reset.No", Engine.Focused);
        Play.Click("NO");
        Assert.Equal(4, PlayerPrefs.GetInt("CareerGamesPlayed"));
        Play.Click("RESET GAME DATA");
        Play.Click("YES");
        // After YES the count key is gone and the mute flag reads "True" again, even though sound
        // was turned on above.
        Assert.False(PlayerPrefs.HasKey("CareerGamesPlayed"));
        Assert.Equal("True", PlayerPrefs.GetString("IsMutedPref"));

        Play.Click("VIEW CREDITS");
        Assert.Equal("CreditsScene", Play.Scene);
    }

    [Fact]
    public void StatsShowTheStatisticsAndLeaderboard()
    {
        Play.Open("StatsScene");
        // Both values are set after the scene opened and are shown two frames later.
        PlayerPrefs.SetInt("AmyloidKillCount", 7);
        PlayerData.Instance.AddScore("ANN", 120);
        Play.Frames(2);
        Assert.True(Play.Drawn("Amyloids destroyed: 7"));
        Assert.True(Play.Drawn("ANN"));
        // Keyboard navigation must not log an exception; STATS then returns to Home.
        Play.Press("Down");
        Assert.False(Play.Printed("exception"));
        Play.Click("STATS");
        Assert.Equal("HomeScene", Play.Scene);
    }

    [Fact]
    public void StatisticsSurviveARestartOfThePlayer()
    {
        string file = Path.GetTempFileName();
        Play.Open("HomeScene");
        // Both Setup calls get the same temporary file, so the campaign count recorded by the
        // first survives the second Setup.
        SceneBuilder.Setup(RuntimePlatform.WindowsPlayer, 1280, 720, file, null);
        GameStateManager.Instance.Mode = GameMode.Career;
        Assert.Equal(0, PlayerData.Instance.CareerGamesPlayed);
        // Raising SceneLoadedEvent for MainScene in Career mode is enough to count one campaign
        // game, without loading the scene.
        EventBus.Raise(new SceneLoadedEvent("MainScene"));

        SceneBuilder.Setup(RuntimePlatform.WindowsPlayer, 1280, 720, file, null);
        Engine.Open("StatsScene");
        Play.Frames(2);
        Assert.True(Play.Drawn("Campaign games played: 1"));
        File.Delete(file);
    }

    [Fact]
    public void MusicFollowsTheScenes()
    {
        Play.Open("HomeScene");
        Assert.Equal("menumusic", Track("Main Track").clip.name);
        Assert.True(Track("Main Track").isPlaying);
        // Sound is unmuted before leaving Home so that the drum track's volume can be checked on
        // LevelSelect.
        AudioManager.Instance.SetMuted(false);
        Play.Click("QUICK PLAY");
        Play.Frames(120);
        Assert.True(Track("Drum Track").isPlaying);
        Assert.True(Track("Drum Track").volume > 0.2f);
        Play.Click("1");
        Assert.Equal("LoadingScene", Play.Scene);
        Play.Frames(2);
        // Two frames after LevelSelect hands over to LoadingScene, both the main and drum tracks
        // have stopped.
        Assert.False(Track("Main Track").isPlaying || Track("Drum Track").isPlaying);
    }
}
