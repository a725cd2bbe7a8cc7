/*
 * A lazily created singleton holding the current run's game mode, lives, score and powerup counts.
 * Its constructor subscribes to gameplay events on the EventBus, so counters change as those
 * events are raised. StartGame or RestartGame resets the run, LoadLevel runs at each level start,
 * and LevelComplete runs at each level end. LevelComplete saves stars in career mode and adds
 * bonuses in any other mode.
 */
using System;
using System.Linq;
using Events;

public class GameStateManager : Destroyable
{
    /// <summary>
    /// Caps lives and also each powerup count at 3.
    /// </summary>
    private const int MaxLives = 3;

    /// <summary>
    /// Instance creates the object under this lock, checking for null again inside so two threads
    /// cannot both construct it.
    /// </summary>
    private static readonly object lockObject = new object();

    private static GameStateManager instance;

    private int levelsPlayed;
    private int lives = MaxLives;
    private int livesLost;
    private GameMode mode;
    private int restartLevel;
    private int score;
    private bool samePlaythrough;
    private int timeRemainingBonus;

    private GameStateManager()
    {
        // Handlers ignore the event payload. Completing the tutorial resets as a continued
        // playthrough, not a new game.
        EventBus.Register(this, typeof (CellRescuedEvent), e => LifeGained());
        EventBus.Register(this, typeof (PlayerHitEvent), e => LifeLost());
        EventBus.Register(this, typeof (SuperdrugCollectedEvent), e => SuperdrugCollected());
        EventBus.Register(this, typeof (SuperdrugUsedEvent), e => SuperdrugUsed());
        EventBus.Register(this, typeof (ProtectivedrugCollectedEvent), e => ProtectivedrugCollected());
        EventBus.Register(this, typeof (ProtectivedrugUsedEvent), e => ProtectivedrugUsed());
        EventBus.Register(this, typeof (TutorialCompletedEvent), e => Reset(false));
    }

    public static GameStateManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        instance = new GameStateManager();
                    }
                }
            }

            return instance;
        }
    }

    public bool IsShowingTutorial { get; set; }

    public int Lives
    {
        get { return lives; }
    }

    public int LivesLost
    {
        get { return livesLost; }
    }

    public int Score { get { return score; } }

    public GameMode Mode
    {
        get { return mode; }
        set
        {
            // Navigation is rebuilt only on a real change, so setting the current mode again
            // leaves Focusable's entries as they are.
            if (mode != value)
            {
                mode = value;
                Focusable.UpdateLevelCompleteNavigation(mode);
            }
        }
    }

    public bool ShowTutorial
    {
        // Arcade shows it on the first level of a new playthrough only; career mode shows it
        // until the player has played before.
        get { return Mode == GameMode.Arcade && levelsPlayed == 1 && !samePlaythrough || Mode == GameMode.Career && !PlayerData.Instance.PlayedBefore; }
    }

    public int PowerupSuperdrugs { get; private set; }
    public int PowerupProtectivedrugs { get; private set; }

    public event EventHandler Destroyed;

    private void LifeGained()
    {
        // At 3 lives, a rescued cell adds nothing.
        if (lives < MaxLives)
        {
            lives++;
        }
    }

    private void LifeLost()
    {
        // Hits during the tutorial cost no life.
        if (!IsShowingTutorial)
        {
            lives--;
            livesLost++;
        }
    }

    private void ProtectivedrugCollected()
    {
        if (PowerupProtectivedrugs < MaxLives)
        {
            PowerupProtectivedrugs++;
        }
    }

    private void ProtectivedrugUsed()
    {
        PowerupProtectivedrugs--;
    }

    private void Reset(bool newGame)
    {
        // newGame is true only from StartGame. RestartGame and tutorial completion keep
        // samePlaythrough set, which suppresses the arcade tutorial.
        samePlaythrough = !newGame;
        levelsPlayed = 0;
        lives = MaxLives;
        livesLost = 0;
        PowerupProtectivedrugs = 0;
        PowerupSuperdrugs = 0;
        score = 0;
    }

    private void SuperdrugCollected()
    {
        if (PowerupSuperdrugs < MaxLives)
        {
            PowerupSuperdrugs++;
        }
    }

    private void SuperdrugUsed()
    {
        PowerupSuperdrugs--;
    }

    public void RestartGame()
    {
        Reset(false);
        // Restarts from the level that LoadLevel last recorded as the restart point.
        LevelManager.level = restartLevel;
    }

    public void ScorePoints(int points)
    {
        score += points;
    }

    public void SimulateLifeLost()
    {
        // Unlike LifeLost, this ignores the tutorial flag.
        lives--;
        livesLost++;
    }

    public int GetTimeRemainingBonus() {
        return timeRemainingBonus;
    }

    public int GetLivesRemainingBonus() {
        // E.g. two lives give twice Points.LivesRemainingBonus.
        return lives * (int)Points.LivesRemainingBonus;
    }

    // Call to start the game ie. setting defaults
    public void StartGame()
    {
        Reset(true);
    }

    // Call whenever the game is started possibly during a restart
    public void LoadLevel(int level)
    {
        // Work out whether we have re-loaded the first level (restarting the complete game)
        if (Mode == GameMode.Arcade && levelsPlayed == 0)
        {
            restartLevel = level;
            score = 0;
        } else if (Mode == GameMode.Career) {
            restartLevel = level;
        }

        levelsPlayed++;

        // Lives refill for each level outside arcade; arcade carries them across levels.
        if (Mode != GameMode.Arcade)
        {
            lives = MaxLives;
            livesLost = 0;
        }
    }

    public void LevelComplete(int level, LevelStar[] levelStars) {

        if (Mode == GameMode.Career) {
            // Save stars in career mode
            StarManager.SetLevelStars(level, levelStars);
        } else {
            // Calculate Bonus for Arcade mode
            // Get time bonus
            LevelStar star = levelStars.FirstOrDefault(s => s.StarType == StarType.WithinTimeLimit);
            // Cleared first so a level without a time star reports no time bonus instead of the
            // previous level's.
            timeRemainingBonus = 0;
            if (star != null) {
                // Time bonus is 10 points per second left under the time star's limit, never
                // below zero; e.g. 42 seconds against 60 gives 180.
                timeRemainingBonus = Math.Max((star.Criteria - (int)star.Value) * (int)Points.TimeRemainingBonus, 0);
                ScorePoints(timeRemainingBonus);
            }

            // Get life bonus
            ScorePoints(GetLivesRemainingBonus());
        }
    }

    public void EndGame()
    {
    }
}
