/*
 * Describes one star goal of a level: its type, a numeric criterion and the value the player
 * reached, if any. Description and IsComplete read these fields. Serialize and DeSerialize turn a
 * star into the text "type,criteria,value" and back, which is the form StarManager stores for each
 * level.
 */
using System;

public class LevelStar
{
    /// <summary>
    /// Separates the three fields. The value field is left empty when there is no value, so a
    /// serialized star always has two delimiters.
    /// </summary>
    const char STAR_FIELD_DELIM = ',';

    public LevelStar(StarType starType, int criteria, int? value = null)
    {
        StarType = starType;
        Criteria = criteria;
        Value = value;
    }

    public StarType StarType { get; set; }
    public int Criteria { get; set; }
    public int? Value { get; set; }
    public string Description {
        get {
            switch (this.StarType) {
                case StarType.LevelComplete:
                    return "Level completed";
                case StarType.LimitOnDamageTaken:
                    return "Lose " + Criteria + " lives";
                case StarType.MinimumAccuracy:
                    return "Minimum accuracy of " + Criteria + "%";
                case StarType.WithinTimeLimit:
                    // Criteria counts seconds here, so 60 shows as 00:01:00 in TimeSpan's default
                    // format.
                    return "Beat time of: " + TimeSpan.FromSeconds(Criteria);
                default:
                    return "UNKNOWN TYPE";
            }
        }
    }
    public bool IsComplete {
        get {
            // Lower is better, but for accuracy higher is. A time of 55 against a limit of 60
            // passes, and 0 damage against 0 passes. Without a value, the star is never complete.
            return Value.HasValue && (StarType == StarType.MinimumAccuracy ? Value.Value >= Criteria : Value.Value <= Criteria);
        }
    }
    public string Serialize() {
        // The enum is written as its number, so renumbering StarType changes how stored stars read
        // back.
        var typeStr = ((int)this.StarType).ToString();
        var criteriaStr = this.Criteria.ToString();
        var valueStr = this.Value.HasValue ? this.Value.Value.ToString() : string.Empty;
        return typeStr + STAR_FIELD_DELIM + criteriaStr + STAR_FIELD_DELIM + valueStr;
    }

    public static LevelStar DeSerialize(string str) {
        var parts = str.Split(STAR_FIELD_DELIM);
        var typeStr = parts[0];
        var criteriaStr = parts[1];
        // Text with fewer than three fields makes this indexing throw. StarManager.GetLevelStars
        // catches that and falls back to defaults.
        var valueStr = parts[2];
        var type = (StarType)Int32.Parse(typeStr);
        var criteria = Int32.Parse(criteriaStr);
        var value = NullableParse(valueStr);
        return new LevelStar(type, criteria, value);
    }

    /// <summary>
    /// An empty or non-numeric field yields null instead of an error, so a trailing empty field, as
    /// in type,60, reads back as a star with criteria 60 and no value.
    /// </summary>
    private static int? NullableParse(string valueStr) {
        int val;
        var success = Int32.TryParse(valueStr, out val);
        if (success) {
            return val;
        }
        return null;
    }

}
