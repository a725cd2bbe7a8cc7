/*
 * Exercises the popups inside MainScene: the tutorial question and steps, enemy and pickup info
 * cards, pause, level complete, game over and the leaderboard. Tests start play with Main.Start or
 * Play.Open, then use Main helpers to spawn, kill, touch or count objects. They check drawn text,
 * Time.timeScale, lives, score, stored stars and how many times MainScene was loaded. Loads counts
 * each "scene: MainScene" log line, so every retry, replay or reload adds one to it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PopupTests
{
    /// <summary>
    /// Only exact log lines count, so a line that merely contains the text is not taken as a load.
    /// </summary>
    private static int Loads { get { return Engine.Lines.Count(l => l == "scene: MainScene"); } }
    /// <summary>
    /// Unlike Play.Drawn, this needs an item of kind button whose text matches exactly.
    /// </summary>
    private static bool Button(string text) { return Engine.Drawn.Any(i => i.Kind == "button" && i.Text == text); }

    [Fact]
    public void TutorialNoWalksTheStepsWithTheirSpawnsAndPlayReloadsTheLevel()
    {
        Play.Open("MainScene");
        // Answering No starts the tutorial; Next is not offered at first, and each of the first
        // five steps needs 190 frames before it appears.
        Play.Click("No");
        Assert.True(Play.Drawn("Welcome to the Amyloids training program"));
        Assert.False(Button("Next"));
        for (int step = 0; step < 5; step++)
        {
            Play.Frames(190);
            Play.Click("Next");
        }
        Assert.Equal(2, GameStateManager.Instance.Lives);
        Assert.NotNull(Main.Find("HealthyCell(Clone)"));
        // Later steps need 160 frames each; the second spawns a superdrug pickup and two amyloids,
        // and the third a protective pickup with four amyloids in all.
        Play.Frames(160);
        Play.Click("Next");
        Assert.NotNull(Main.Find("SuperdrugPickup(Clone)"));
        Assert.Equal(2, Main.Count("Amyloid(Clone)"));
        Play.Frames(160);
        Play.Click("Next");
        Assert.NotNull(Main.Find("ProtectivedrugPickup(Clone)"));
        Assert.Equal(4, Main.Count("Amyloid(Clone)"));
        // A contact at this step leaves lives at 2.
        Main.Contact("Ship", "Amyloid(Clone)");
        Assert.Equal(2, GameStateManager.Instance.Lives);
        Play.Frames(160);
        Play.Click("Next");
        Assert.True(Play.Drawn("Training complete"));
        Play.Frames(70);
        // Play reloads MainScene for a second load, restores 3 lives, clears both tutorial flags
        // and does not ask the question again.
        Play.Click("Play");
        Assert.Equal(2, Loads);
        Assert.Equal(3, GameStateManager.Instance.Lives);
        Assert.False(TutorialPopup.IsInTutorial || GameStateManager.Instance.IsShowingTutorial);
        Assert.False(Play.Drawn("Have you played Amyloids before?"));
    }

    [Fact]
    public void TutorialYesSkipsItAndItShowsOnlyOnAFirstGame()
    {
        Play.Open("MainScene");
        Play.Frames(1);
        Assert.True(Play.Drawn("Have you played Amyloids before?"));
        // Yes skips the tutorial with a reload, and the first amyloid appears within 185 frames.
        Play.Click("Yes");
        Assert.Equal(2, Loads);
        Assert.False(Play.Drawn("Have you played Amyloids before?"));
        Assert.False(GameStateManager.Instance.IsShowingTutorial);
        Play.Frames(185);
        Assert.NotNull(Main.Find("Amyloid(Clone)"));

        // Reloading within the same game does not ask again; starting a new game with StartGame
        // brings the question back.
        Application.LoadLevel("MainScene");
        Play.Frames(2);
        Assert.False(Play.Drawn("Have you played Amyloids before?"));
        GameStateManager.Instance.Mode = GameMode.Arcade;
        GameStateManager.Instance.StartGame();
        Application.LoadLevel("MainScene");
        Play.Frames(2);
        Assert.True(Play.Drawn("Have you played Amyloids before?"));
    }

    [Fact]
    public void EnemyInfoCardPausesOnceForEachTypeEver()
    {
        Main.Start(1, GameMode.Career, RuntimePlatform.WindowsPlayer, false);
        Play.Frames(185);
        Assert.True(Play.Drawn("This protein is forming groups"));
        // The first enemy's card stops time until RESUME restores a time scale of 1.
        Assert.Equal(0, Time.timeScale);
        Play.Click("RESUME");
        Assert.Equal(1, Time.timeScale);
        Play.Frames(180);
        Assert.Equal(2, Main.Count("Amyloid(Clone)"));
        Assert.False(Play.Drawn("INFO"));

        // After a reload the same enemy type shows no card, while spawning a new type shows its
        // own card, which Submit closes and resumes.
        Application.LoadLevel("MainScene");
        Play.Frames(190);
        Assert.NotNull(Main.Find("Amyloid(Clone)"));
        Assert.False(Play.Drawn("INFO"));
        Main.Spawn(Main.Loader.LewyBody);
        Assert.True(Play.Drawn("Alpha-synuclein"));
        Play.Press("Submit");
        Assert.False(Play.Drawn("INFO"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CollectingAShieldShowsItsCardOnce()
    {
        Main.Start(2, GameMode.Arcade);
        PlayerPrefs.SetString("KilledProtectiveDrugPickup", "True");
        for (int run = 0; run < 2; run++)
        {
            while (Main.Find("ProtectivedrugPickup(Clone)") == null) Main.Kill("Amyloid(Clone)");
            Main.Contact("Ship", "ProtectivedrugPickup(Clone)");
            Assert.Equal(run == 0, Play.Drawn("Shield"));
            if (run == 0) Play.Click("RESUME");
            Application.LoadLevel("MainScene");
        }
    }

    [Fact]
    public void PauseStopsTimeThenResumesRestartsOrLeavesForTheMenu()
    {
        Main.Start();
        Play.Click("pauseIcon");
        Assert.True(Play.Drawn("PAUSED"));
        Assert.Equal(0, Time.timeScale);
        // Pausing stops time and disables the desktop controller, and RESUME undoes both.
        Assert.False(Object.FindObjectOfType<PlayerControllerDesktop>().enabled);
        Play.Click("RESUME");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Object.FindObjectOfType<PlayerControllerDesktop>().enabled);

        // From the keyboard, the pause menu's second item restarts the level, which shows up as a
        // further MainScene load.
        Play.Press("Pause");
        Play.Press("Down");
        Play.Press("Submit");
        Assert.Equal(4, Loads);
        Assert.Equal(1, Time.timeScale);
        Play.Click("pauseIcon");
        Play.Click("MENU");
        Assert.Equal("LevelSelect", Play.Scene);
        Assert.True(Play.Printed("analytics: levelQuit level=Level1"));
    }

    [Fact]
    public void LevelCompleteShowsTheSavedStarsAndOffersNextLevelRetryAndMenu()
    {
        Main.Start();
        // A clear with no damage taken earns all three stars and stores each of them as complete.
        Main.Clear();
        Assert.True(Play.Drawn("Level 1 Complete"));
        Assert.Equal(3, Main.Drawn("misc-fullstar"));
        Assert.True(Play.Drawn("Beat time of: 00:01:00"));
        Assert.All(StarManager.GetLevelStars(1), s => Assert.True(s.IsComplete));
        // RETRY reloads the same level, NEXT LEVEL moves to level 2 and logs its start, and MENU
        // goes to LevelSelect.
        Play.Click("RETRY");
        Assert.Equal(4, Loads);
        Assert.Equal(1, LevelManager.level);
        Main.Clear();
        Play.Click("NEXT LEVEL");
        Assert.Equal(2, LevelManager.level);
        Assert.True(Play.Printed("levelStarted level=Level2"));
        Main.Clear();
        Play.Click("MENU");
        Assert.Equal("LevelSelect", Play.Scene);
    }

    [Fact]
    public void StarsComeFromLivesLostAndTimeTaken()
    {
        Main.Start();
        Main.Spawn(Main.Loader.Amyloid);
        // Losing a life costs only the second star.
        Main.Contact("Ship", "Amyloid(Clone)");
        Main.Clear();
        Assert.Equal(new[] { true, false, true }, StarManager.GetLevelStars(1).Select(s => s.IsComplete));
        Assert.Equal(2, Main.Drawn("misc-fullstar"));

        Main.Start();
        // 3700 frames run past the one-minute limit, so only the time star is lost.
        Play.Frames(3700);
        Main.Clear();
        Assert.Equal(new[] { true, true, false }, StarManager.GetLevelStars(1).Select(s => s.IsComplete));
        Assert.Equal(1, Main.Drawn("misc-emptystar"));
    }

    [Fact]
    public void ArcadeBonusesAreTenPointsASecondLeftAndTwoHundredALife()
    {
        Main.Start(1, GameMode.Arcade);
        Main.Spawn(Main.Loader.Amyloid);
        Main.Contact("Ship", "Amyloid(Clone)");
        Main.Clear();
        // (60 - 15 s) x 10
        Assert.True(Play.Drawn("Time bonus : 450"));
        // Two lives left at 200 each give 400; Targeting is the total minus 850, the sum of both
        // bonuses.
        Assert.True(Play.Drawn("Lives bonus : 400"));
        int total = GameStateManager.Instance.Score;
        Assert.True(Play.Drawn("Targeting : " + (total - 850)) && Play.Drawn("Total : " + total));
        Play.Click("NEXT LEVEL");
        // NEXT LEVEL keeps the score reached.
        Assert.Equal(total, GameStateManager.Instance.Score);

        Main.Start(1, GameMode.Arcade);
        Play.Frames(3700);
        Main.Clear();
        // With no time left the time bonus is 0, and three lives give 600.
        Assert.True(Play.Drawn("Time bonus : 0"));
        Assert.True(Play.Drawn("Lives bonus : 600"));
    }

    [Fact]
    public void LevelTwentyFourEndsTheGameInBothModes()
    {
        Main.Start(24);
        Main.Clear();
        Play.Click("NEXT LEVEL");
        Assert.Equal("GameCompleteScene", Play.Scene);

        Main.Start(24, GameMode.Arcade);
        Main.Clear();
        Assert.True(Play.Drawn("GAME COMPLETE"));
        // In Arcade mode the last level ends with a name entry before GameCompleteScene.
        Engine.Type("Ann");
        Play.Click("SUBMIT");
        Play.Press("Submit");
        Assert.Equal("GameCompleteScene", Play.Scene);
    }

    [Fact]
    public void GameOverShowsTheArcadeRankAndLeadersOrTheCampaignAppeal()
    {
        Main.Start(1, GameMode.Arcade);
        Main.Kill("Amyloid(Clone)");
        Main.LoseAllLives();
        Assert.True(Play.Drawn("GAME OVER"));
        Assert.True(Play.Drawn("Level reached: 1"));
        // One kill scores 4 points, which ranks first on an empty board.
        Assert.True(Play.Drawn("Score: 4 points"));
        Assert.True(Play.Drawn("Rank 1 Achieved!"));
        Engine.Type("Ann");
        Play.Press("Submit");
        Assert.True(Play.Drawn("Current Leaders"));
        Assert.True(Play.Drawn("Ann"));
        // Two Submits store the name once, log a single game over event, reload the level and
        // restore 3 lives.
        Play.Press("Submit");
        Assert.Equal(1, PlayerData.Instance.Leaderboard.Count(e => e.Name == "Ann"));
        Assert.Equal(1, Engine.Lines.Count(l => l.Contains("analytics: gameOver")));
        Assert.Equal(4, Loads);
        Assert.Equal(3, GameStateManager.Instance.Lives);

        Main.Start();
        Main.LoseAllLives();
        Assert.True(Play.Drawn("Text DEFEAT to 60000"));
        Play.Click("MENU");
        Assert.Equal("LevelSelect", Play.Scene);
    }

    [Fact]
    public void LeaderboardTakesAGivenCleanNameOfTwelveAndKeepsTheBestTen()
    {
        Main.Start(1, GameMode.Arcade);
        // Ten zero scores fill the board, yet a score of 4 still ranks first.
        for (int i = 0; i < 10; i++) PlayerData.Instance.AddScore("P" + i, 0);
        Main.Kill("Amyloid(Clone)");
        Main.LoseAllLives();
        // SUBMIT with an empty field keeps the entry form; a rejected word clears the field and
        // leaves the board unchanged.
        Play.Click("SUBMIT");
        Assert.True(Play.Drawn("Rank 1 Achieved!"));
        Engine.Type(" Shit ");
        Play.Click("SUBMIT");
        Assert.Contains(Engine.Drawn, i => i.Kind == "field" && i.Text == "");
        Assert.Equal(10, PlayerData.Instance.Leaderboard.Count(e => e.Name.StartsWith("P")));
        Engine.Type("Annabel Smith-Jones");
        Play.Click("SUBMIT");
        // The 19-character name is cut to its first 12 and placed first; P0, added first among the
        // equal scores, comes next, and the board stays at ten entries.
        Assert.Equal(new[] { "Annabel Smit", "P0" }, PlayerData.Instance.Leaderboard.Take(2).Select(e => e.Name));
        Assert.Equal(10, PlayerData.Instance.Leaderboard.Count);
        Assert.True(Play.Drawn("Current Leaders"));

        Main.Start(1, GameMode.Arcade);
        // With no kill in this run, ten scores of 50 keep it off the board, so a RETRY button is
        // offered instead of name entry.
        for (int i = 0; i < 10; i++) PlayerData.Instance.AddScore("P" + i, 50);
        Main.LoseAllLives();
        Assert.True(Play.Drawn("Sorry, you didn't make the top 10"));
        Assert.True(Button("RETRY"));
    }
}
