/// <summary>
/// Holds one name and score, and turns them into and back from text such as "Player,120".
/// Deserialize splits on the comma, takes field 0 as the name and parses field 1 as the score, so a
/// name must not contain a comma. Deserialize throws when the comma is missing or the score is not
/// an integer.
/// </summary>
public class LeaderboardEntry
{
    private const char ENTRY_FIELD_DELIM = ',';

    public const char ENTRY_DELIM = '|';

    public LeaderboardEntry(string name, int score)
    {
        Name = name;
        Score = score;
    }

    public string Name { get; private set; }

    public int Score { get; private set; }

    public string Serialize()
    {
        return Name + ENTRY_FIELD_DELIM + Score;
    }

    public static LeaderboardEntry Deserialize(string str)
    {
        string[] splitString = str.Split(ENTRY_FIELD_DELIM);
        string name = splitString[0];
        string scoreString = splitString[1];
        int score = int.Parse(scoreString);
        return new LeaderboardEntry(name, score);
    }
}
