/*
 * Keeps the player's persistent progress in PlayerPrefs as a lazily created singleton. Its
 * constructor subscribes to scene load, enemy death and cell rescue events, counting games played
 * and, in career mode, kills and rescued healthy cells. Counters are read and raised through
 * GetStatCount and IncreaseStatCount; lives default to 3 and stop at 5. The top ten scores are
 * cached in memory and saved as one delimited string, and ResetData wipes all stored preferences
 * along with that cache.
 */
using Events;
using Units;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerData : Destroyable
{
    /// <summary>
    /// Kill-count keys match the type name plus KillCount keys built by the enemy handler, so e.g.
    /// a unit type named Amyloid feeds AmyloidsDestroyed.
    /// </summary>
    private const string ArcadeGamesplayed = "ArcadeGamesPlayed";
    private const string CareerGamesplayed = "CareerGamesPlayed";
    private const string Amyloidsdestroyed = "AmyloidKillCount";
    private const string Cellsrescued = "CellsRescued";
    private const string Cellsdestroyed = "CellUnhealthyKillCount";
    private const string LeaderboardKey = "LEADERBOARD";
    private const string Playerlives = "PlayerLives";

    public const int MaximumNumberOfScores = 10;

    private static PlayerData instance;
    public string lastLevelName;

    /// <summary>
    /// Cached leaderboard, null until first read through Leaderboard and kept sorted by descending
    /// score.
    /// </summary>
    private IList<LeaderboardEntry> _leaderboard;

    private PlayerData()
    {
        Log.Debug("Player data constructor");
        
        System.Action<IEvent> gameLoaded = (@event) =>
        {
            // Only loading MainScene counts as a game, recorded under the current mode's counter.
            if (((SceneLoadedEvent)@event).SceneName == "MainScene")
            {
                if (GameStateManager.Instance.Mode == GameMode.Career)
                {
                    this.RecordCareerGamePlayed();
                }
                else
                {
                    this.RecordArcadeGamePlayed();
                }
            }     
        };

        System.Action<IEvent> enemyDied = (@event) =>
        {
            var evt = (EnemyDiedEvent)@event;  

            // The unit's runtime type name is both the analytics unitType and the kill-count key
            // prefix.
            var key = evt.Unit.GetType().Name;
            var action = "unitDestroyed";

            var analyticsData = new Dictionary<string, object>();
            analyticsData.Add("unitType", key);
            analyticsData.Add("level", "Level" + LevelManager.level);            
            GameAnalytics.Capture(action, analyticsData);

            // Ignore this event if we're in arcade mode
            if (GameStateManager.Instance.Mode == GameMode.Career)
            {
                IncreaseStatCount(key + "KillCount");
            }
        };

        System.Action<IEvent> cellRescued = (@event) =>
        {
            var evt = (CellRescuedEvent)@event;

            // Ignore this event if we're in arcade mode
            if (GameStateManager.Instance.Mode == GameMode.Career)
            {
                if (evt.Unit is CellHealthy)
                {
                    RecordCellRescued();
                }
            }
        };

        EventBus.Register(this, typeof(SceneLoadedEvent), gameLoaded);
        EventBus.Register(this, typeof(EnemyDiedEvent), enemyDied);
        EventBus.Register(this, typeof(CellRescuedEvent), cellRescued);
    }

    private static object lockObject = new object();

    public event System.EventHandler Destroyed;

    public static PlayerData Instance
    {
        get
        {
            // Double-checked locking: the inner test stops two threads that both saw null from
            // building two instances and registering the handlers twice.
            if (instance == null)
            {
                lock (lockObject)
                {
                    if (instance == null)
                    {
                        instance = new PlayerData();
                    }
                }
            }

            return instance;
        }
    }

    public int CareerGamesPlayed
    {
        get { return GetStatCount(CareerGamesplayed); }
    }

    public int AmyloidsDestroyed
    {
        get { return GetStatCount(Amyloidsdestroyed); }
    }

    public int CellsRescued
    {
        get { return GetStatCount(Cellsrescued); }
    }

    public int CellsDestroyed
    {
        get { return GetStatCount(Cellsdestroyed); }
    }

    public bool PlayedBefore
    {
        get { return GetStatCount(CareerGamesplayed) > 0; }
    }

    public int PlayerLives
    {
        get { return GetStatCount(Playerlives); }
    }

    public int StarsUnlocked
    {
        get
        {
            int total = 0;

            // Sums completed stars for levels 1 to 24, stopping at the first level with none; e.g.
            // 3, 2, then 0 totals 5 and ignores every later level.
            for (int i = 1; i < 25; i++)
            {
                var count = StarManager.GetLevelStars(i).Count(s => s.IsComplete);

                if (count == 0)
                {
                    break;
                }
                else
                {
                    total += count;
                }
            }

            Log.Debug("Got " + total + " stars unlocked");

            return total;
        }
    }
    
    public void IncreaseLives()
    {
        Log.Debug("Increase lives");
        IncreaseStatCount(Playerlives);
    }

    private void RecordArcadeGamePlayed()
    {
        Log.Debug("Recording game played");     
        IncreaseStatCount(ArcadeGamesplayed);
    }

    private void RecordCareerGamePlayed()
    {
        Log.Debug("Recording game played");     
        IncreaseStatCount(CareerGamesplayed);
    }

    private void RecordDestroyedAmyloid()
    {
        Log.Debug("Recording amyloid destroyed");
        IncreaseStatCount(Amyloidsdestroyed);
    }

    private void RecordCellRescued()
    {
        Log.Debug("Recoding cell rescued");
        IncreaseStatCount(Cellsrescued);
    }

    private void RecordCellDestroyed()
    {
        Log.Debug("Recording destroyed cell");
        IncreaseStatCount(Cellsdestroyed);
    }

    private void IncreaseStatCount(string key)
    {
        Log.Debug("Increasing stat count for key: '" + key + "'");

        var currentValue = GetStatCount(key);

        // Lives stop rising at 5; the other counters have no cap.
        if (key == Playerlives && currentValue == 5)
        {
            return;
        }

        if (currentValue == 0)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        else
        {
            PlayerPrefs.SetInt(key, currentValue + 1);
        }
    }

    private int GetStatCount(string key)
    {
        Log.Debug("Getting stat count for key: '" + key + "'");

        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        // A missing lives key is written as 3 on first read, so lives start at 3 and come back to
        // 3 after ResetData.
        if (key == Playerlives)
        {
            PlayerPrefs.SetInt(key, 3);
            return 3;
        }

        return 0;
    }

    public void ResetData()
    {
        Log.Debug("Resetting user data");
        // DeleteAll clears every stored preference, not only these keys; the cache is replaced so
        // Leaderboard does not keep serving the old scores from memory.
        PlayerPrefs.DeleteAll();
        _leaderboard = new List<LeaderboardEntry>();
    }

    #region Leaderboard

    public IList<LeaderboardEntry> Leaderboard
    {
        get
        {
            if (_leaderboard != null)
                return _leaderboard;

            var leaderboardStr = string.Empty;

            if (PlayerPrefs.HasKey(LeaderboardKey))
            {
                leaderboardStr = PlayerPrefs.GetString(LeaderboardKey);
            }

            if (string.IsNullOrEmpty(leaderboardStr))
            {
                _leaderboard = new List<LeaderboardEntry>();
            }
            else
            {
                // Entries are stored joined by '|', each parsed by LeaderboardEntry.Deserialize,
                // then sorted highest first.
                _leaderboard = leaderboardStr.Split('|')
                    .Select(s => LeaderboardEntry.Deserialize(s))
                    .OrderByDescending(l => l.Score)
                    .ToList();
            }

            return _leaderboard;
        }
    }

    public void AddScore(string playerName, int score)
    {
        // Reading Leaderboard first makes sure the cache is loaded before _leaderboard is used
        // directly.
        Leaderboard.Add(new LeaderboardEntry(playerName, score));
        _leaderboard = _leaderboard.OrderByDescending(l => l.Score).ToList();

        // Keeps only the top ten after sorting, dropping the lowest scores.
        if (Leaderboard.Count > MaximumNumberOfScores)
        {
            _leaderboard = _leaderboard.ToList().GetRange(0, MaximumNumberOfScores);
        }

        // The list is never empty after the add, so Aggregate always has an element to start from;
        // entries are joined with '|' to mirror the parse.
        var serialized = Leaderboard.Select(l => l.Serialize()).Aggregate((a, b) => a + '|' + b);
        PlayerPrefs.SetString(LeaderboardKey, serialized);
    }

    public int CurrentScoreRank(int score)
    {
        // Rank is one plus the number of strictly higher scores, so ties share a rank; e.g. with
        // 500, 300, 300 stored, 300 ranks 2.
        return Leaderboard.Count(l => l.Score > score) + 1;
    }

    #endregion
}
