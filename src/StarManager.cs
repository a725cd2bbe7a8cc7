/*
 * Keeps each level's star goals in PlayerPrefs under the key LevelStars_ followed by the level
 * number. A level's stars are stored as one string, with the serialized stars joined by '|'.
 * GetLevelStars writes built-in defaults on first access, or when the stored text fails to read
 * back, and then parses the stored string into LevelStar objects. SetLevelStars is the matching
 * writer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class StarManager : UnityEngine.MonoBehaviour {

    const char STAR_LEVEL_DELIM = '|';

    public static LevelStar[] GetLevelStars(int level) {
        // Formatted with the invariant culture so the key text is the same in every locale.
        // SetLevelStars must build the identical key.
        var key = string.Format(CultureInfo.InvariantCulture, "LevelStars_{0}", level);
        if (!UnityEngine.PlayerPrefs.HasKey(key)) {
            Log.Debug("No stars yet - setting defaults");
            SetLevelStars(level, GetLevelStarDefaults(level));
        }
        try {
            return GetExistingLevelStars(key);
        } catch (System.Exception) {
            Log.Debug("Error getting stars - setting defaults");
            SetLevelStars(level, GetLevelStarDefaults(level));
            return GetExistingLevelStars(key);
        }
    }
    
    private static LevelStar[] GetExistingLevelStars(string key) {
        var concatStarStr = UnityEngine.PlayerPrefs.GetString(key);
        // For example, "a|b|c" splits into three star strings, and LevelStar.DeSerialize rebuilds
        // each one.
        return concatStarStr
            .Split(STAR_LEVEL_DELIM)
            .Select(s => LevelStar.DeSerialize(s))
            .ToArray();
    }

    public static void SetLevelStars(int level, LevelStar[] stars) {
        var key = string.Format(CultureInfo.InvariantCulture, "LevelStars_{0}", level);
        // Aggregate joins the serialized stars with '|', the inverse of the split in
        // GetExistingLevelStars. A star's own fields use ',', so the two delimiters don't collide.
        var concatStarStr = stars
            .Select(s => s.Serialize())
            .Aggregate((a, b) => a + STAR_LEVEL_DELIM + b);
        UnityEngine.PlayerPrefs.SetString(key, concatStarStr);
    }

    /// <summary>
    /// Every level from 1 to 24 gets the same three goals: completion, a damage limit of 0 and a
    /// time limit. The time limit is 60, 70 or 80 seconds depending on the level group, or 120 on
    /// levels 8, 16 and 24. The new stars have no value, so none of them starts complete.
    /// </summary>
    private static LevelStar[] GetLevelStarDefaults(int level) {
        IList<LevelStar> result = new List<LevelStar>();

        switch (level) {
            case 1: case 2: case 3:
            case 4: case 5: case 6:
            case 7:
                result.Add(new LevelStar(StarType.LevelComplete, criteria: 1));
                result.Add(new LevelStar(StarType.LimitOnDamageTaken, criteria: 0)); //level should not cause any damage
                result.Add(new LevelStar(StarType.WithinTimeLimit, criteria: 60)); //level should take less than 60 seconds
                break;
            case 8:
                result.Add(new LevelStar(StarType.LevelComplete, criteria: 1));
                result.Add(new LevelStar(StarType.LimitOnDamageTaken, criteria: 0));
                result.Add(new LevelStar(StarType.WithinTimeLimit, criteria: 120)); //level should take less than 120 seconds
                break;
            case 9: case 10: case 11:
            case 12: case 13: case 14:
            case 15:
                result.Add(new LevelStar(StarType.LevelComplete, criteria: 1));
                result.Add(new LevelStar(StarType.LimitOnDamageTaken, criteria: 0));
                result.Add(new LevelStar(StarType.WithinTimeLimit, criteria: 70));
                break;
            case 16:
                result.Add(new LevelStar(StarType.LevelComplete, criteria: 1));
                result.Add(new LevelStar(StarType.LimitOnDamageTaken, criteria: 0));
                result.Add(new LevelStar(StarType.WithinTimeLimit, criteria: 120));
                break;
            case 17: case 18: case 19:
            case 20: case 21: case 22:
            case 23:
                result.Add(new LevelStar(StarType.LevelComplete, criteria: 1));
                result.Add(new LevelStar(StarType.LimitOnDamageTaken, criteria: 0));
                result.Add(new LevelStar(StarType.WithinTimeLimit, criteria: 80));
                break;
            case 24:
                result.Add(new LevelStar(StarType.LevelComplete, criteria: 1));
                result.Add(new LevelStar(StarType.LimitOnDamageTaken, criteria: 0));
                result.Add(new LevelStar(StarType.WithinTimeLimit, criteria: 120));
                break;
        }

        // A level outside 1 to 24 matches no case and gets an empty array.
        return result.ToArray();
    }

}
