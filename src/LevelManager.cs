/*
 * Runs one gameplay level. On load it gets the level's stars and, from LevelLoader, a spawn delay
 * and a spawn queue, which it hands to the scene's UnitSpawner. It then starts either the tutorial
 * or spawning. Each Update checks whether lives have run out, or whether the spawner has finished
 * with no enemies left or a GameCompletedEvent has arrived, and runs the matching end-of-level
 * logic once. It works with the rest of the game through the EventBus, the GameStateManager
 * singleton and analytics events. The static level field carries the chosen level number across
 * scene loads.
 */
using System;
using Events;
using System.Collections.Generic;
using System.Linq;
using Spawning;
using UnityEngine;

/// <summary>
/// Controls when objects are created/destroyed in the scene.
/// </summary>
public class LevelManager : DestroyableScript
{
    public LevelLoader LevelLoader;

    public int DefaultLevelForDebugging;

    private readonly PlayerData PlayerData = global::PlayerData.Instance;

    /// <summary>
    /// This handler is kept in a field so OnDestroy can pass the same delegate instance to
    /// Unregister.
    /// </summary>
    private readonly Action<IEvent> _playerHitEvent;

    private bool _isGameCompleted;

    private LevelStar[] _levelStars;

    private UnitSpawner _spawner;

    private float _startTime;

    /// <summary>
    /// Shared guard for game over and completion, so the popups and analytics fire once per level
    /// load.
    /// </summary>
    private bool _handledCompletionLogic;

    public LevelManager()
    {
        _playerHitEvent = @event => ShipHit(((PlayerHitEvent) @event).Ship);
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads; LevelSceneManager sets it before loading
    /// LoadingScene. 0 means no level has been chosen.
    /// </summary>
    public static int level = 0;

    private void Start()
    {
        Debug.Log("Starting LevelManager");

        // Levels 8, 16 and 24 are the multiples of eight, the same levels LevelSceneManager draws
        // with the boss skin in arcade mode.
        bool showAlzSplash = level == 8 || level == 16 || level == 24;
        EventBus.Raise(new SceneLoadedEvent("MainScene", showAlzSplash));

        EventBus.Register(this, typeof(PlayerHitEvent), _playerHitEvent);
        EventBus.Register(this, typeof(GameOverEvent), @event => GameOver(((GameOverEvent)@event).Reason));
        EventBus.Register(this, typeof(GameCompletedEvent), _ => _isGameCompleted = true);
        EventBus.Register(this, typeof(TutorialCompletedEvent), _ => Application.LoadLevel("MainScene"));
    }

    private void Awake()
    {
        // timeScale is global and survives scene loads, so it is reset to 1 here in case an
        // earlier scene changed it.
        Time.timeScale = 1;
        _handledCompletionLogic = false;
        _startTime = Time.time;

        // Unity runs Awake before Start. When no level was chosen, this uses
        // DefaultLevelForDebugging and calls OnLevelWasLoaded directly.
        if (level == 0)
        {
            level = DefaultLevelForDebugging;
            OnLevelWasLoaded();
        }
    }

    private void Update()
    {
        // The lives check comes first, so with zero lives game over takes priority even if the
        // spawner has also finished.
        if (GameStateManager.Instance.Lives == 0)
        {
            // Like completion below, game over is handled only once.
            if (!_handledCompletionLogic)
            {
                _handledCompletionLogic = true;
                GameOver("Your ship ran out of lives!");
            }
        }
        else if (_spawner.IsFinished() || _isGameCompleted)
        {
            // Completion needs no object tagged as an enemy to remain, unless _isGameCompleted is
            // set, which skips both the spawner check and the enemy check.
            if (GameObject.FindGameObjectsWithTag(Tags.ENEMY).Length == 0 || _isGameCompleted)
            {
                if (!_handledCompletionLogic)
                {
                    EventBus.Raise(new LevelCompletedEvent());
                    _handledCompletionLogic = true;
                    GameAnalytics.Capture("levelCompleted", new Dictionary<string, object>
                    {
                        { "level", "Level" + level },
                        { "livesRemaining", GameStateManager.Instance.Lives },
                        { "timeElapsed", Time.time - _startTime }
                    });

                    // Star values must be filled in before _levelStars is passed to LevelComplete.
                    CalculateStarAchievements();
                    GameStateManager.Instance.LevelComplete(level, _levelStars);
                    // Outside career mode, beating level 24 or above ends the whole game instead
                    // of moving to the next level.
                    if (GameStateManager.Instance.Mode != GameMode.Career && level >= 24)
                    {
                        PopupGameOver popup = gameObject.GetComponent<PopupGameOver>();
                        popup.IsGameComplete = true;
                        popup.enabled = true;
                    }
                    else
                    {
                        gameObject.GetComponent<PopupLevelComplete>().enabled = true;
                    }
                }
            }
        }
    }

    private void OnLevelWasLoaded()
    {
        Log.Debug("OnLevelWasLoaded level = " + level);
        GameStateManager.Instance.LoadLevel(level);

        _levelStars = StarManager.GetLevelStars(level);
        // Item1 of the load result is the spawner's delay and Item2 is its queue of pending
        // spawns. Both are set before the spawner is started below.
        Tuple<float, Queue<PendingSpawn>> loadResult = LevelLoader.Load(level);
        _spawner = FindObjectOfType<UnitSpawner>();
        _spawner.spawnDelay = loadResult.Item1;
        _spawner.PendingSpawns = loadResult.Item2;

        GameAnalytics.Capture("levelStarted", new Dictionary<string, object>
        {
            { "level", "Level" + level }
        });

        // In the tutorial branch the spawner is not started here. The TutorialCompletedEvent
        // handler registered in Start reloads MainScene.
        if (GameStateManager.Instance.ShowTutorial)
        {
            FindObjectOfType<TutorialPopup>().StartTutorial(GameStateManager.Instance.Mode);
        }
        else
        {
            _spawner.GetStarted();
        }
    }

    void OnDestroy()
    {
        EventBus.Unregister(_playerHitEvent);
    }

    private void ShipHit(Ship ship)
    {
        GameAnalytics.Capture("lifeLost", new Dictionary<string, object>
        {
            { "level", "Level" + level },
            { "livesRemaining", GameStateManager.Instance.Lives },
            { "timeElapsed", Time.time - _startTime }
        });

        // The analytics above record Lives as it stands when the hit event is handled. The ship is
        // marked dead only once that count reaches zero.
        if (GameStateManager.Instance.Lives == 0)
        {
            ship.IsDead = true;
        }
    }

    private void CalculateStarAchievements()
    {
        int livesLost = GameStateManager.Instance.LivesLost;
        int remainingLives = GameStateManager.Instance.Lives;

        // Only stars not yet complete get a new Value. Value holds a measurement: 1 for completing
        // the level, the lives lost, or the whole seconds taken.
        foreach (LevelStar star in _levelStars.Where(s => !s.IsComplete))
        {
            switch (star.StarType)
            {
                case StarType.LevelComplete:
                    star.Value = 1;
                    break;

                case StarType.LimitOnDamageTaken:
                    // A positive LivesLost is used as it is. Otherwise the value is worked out
                    // from the starting lives: PlayerLives 3 and 2 lives remaining give 1.
                    star.Value = livesLost > 0 ? livesLost : PlayerData.PlayerLives - remainingLives;
                    break;

                case StarType.WithinTimeLimit:
                    float currentTime = Time.time;
                    Log.Debug("START TIME = " + _startTime + " CURRENT TIME = " + currentTime);
                    // Seconds since Awake, rounded to the nearest whole number: 92.6 s gives 93.
                    int delta = Mathf.RoundToInt(currentTime - _startTime);
                    Log.Debug("CURRENT delta = " + delta);
                    star.Value = delta;
                    break;

            }
        }
    }

    private void GameOver(string reason)
    {
        GameAnalytics.Capture("gameOver", new Dictionary<string, object>
        {
            { "level", "Level" + level },
            { "timeElapsed", Time.time - _startTime }
        });

        // This needs a PopupGameOver component on the same GameObject.
        gameObject.GetComponent<PopupGameOver>().enabled = true;
    }
}
