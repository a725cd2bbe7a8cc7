/*
 * Checks the game's core rules by driving its real classes: most tests open the home scene through
 * Play, then raise events, store stars or scores, and assert on what the managers report back. The
 * EventBus, star storage in PlayerPrefs, the PlayerData leaderboard, the caps kept by
 * GameStateManager and the SimpleJSON parser are each covered. The JSON tests need no scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Events;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, each checked through the game's own classes.</summary>
public class RuleTests
{
    /// <summary>
    /// An empty event type private to these tests, so no game listener can be registered for it and
    /// only the lambdas below hear it.
    /// </summary>
    private class Ping : IEvent { }

    // EventBus

    [Fact]
    public void RaiseReachesEveryListenerPastOneThatThrows()
    {
        Play.Open("HomeScene");
        var heard = new List<string>();
        EventBus.Register(AudioManager.Instance, typeof(Ping), e => heard.Add("first"));
        // This listener throws, and the assertion needs Raise to go on to the third listener
        // rather than stop or rethrow.
        EventBus.Register(AudioManager.Instance, typeof(Ping), e => { throw new InvalidOperationException(); });
        EventBus.Register(AudioManager.Instance, typeof(Ping), e => heard.Add("third"));
        EventBus.Raise(new Ping());
        Assert.Equal(new[] { "first", "third" }, heard);
    }

    [Fact]
    public void DestroyedScriptsListenersAreDropped()
    {
        Play.Open("HomeScene");
        int heard = 0;
        EventBus.Register(AudioManager.Instance, typeof(Ping), e => heard++);
        EventBus.Raise(new Ping());
        // Unity completes Destroy only at the end of a frame, hence Engine.Frame before raising
        // again; the test expects the AudioPlayer object to hold AudioManager.Instance, so a count
        // still at 1 shows that listener was dropped.
        UnityEngine.Object.Destroy(GameObject.Find("AudioPlayer"));
        Engine.Frame();
        EventBus.Raise(new Ping());
        Assert.Equal(1, heard);
    }

    // LevelStar and StarManager

    [Fact]
    public void StoredStarsRoundTripAndCompleteAtOrUnderTheirCriteria()
    {
        Play.Open("HomeScene");
        // The WithinTimeLimit star gets no value, which reads back as an empty Value, hence the
        // trailing space in the expected string.
        StarManager.SetLevelStars(5, new[] {
            new LevelStar(StarType.LevelComplete, 1, 1),
            new LevelStar(StarType.LimitOnDamageTaken, 0, 2),
            new LevelStar(StarType.WithinTimeLimit, 60),
            new LevelStar(StarType.MinimumAccuracy, 80, 90) });
        var stars = StarManager.GetLevelStars(5);
        Assert.Equal(new[] { "LevelComplete 1 1", "LimitOnDamageTaken 0 2", "WithinTimeLimit 60 ", "MinimumAccuracy 80 90" },
            stars.Select(s => s.StarType + " " + s.Criteria + " " + s.Value));
        // Completion differs by star: 1 meets LevelComplete's 1, 2 damage exceeds the limit of 0,
        // a time star with no value is not complete, and accuracy 90 reaches the minimum of 80,
        // while 70 below does not.
        Assert.Equal(new[] { true, false, false, true }, stars.Select(s => s.IsComplete));
        Assert.False(new LevelStar(StarType.MinimumAccuracy, 80, 70).IsComplete);
    }

    /// <summary>
    /// Each pair is a level and the time limit its default WithinTimeLimit star is expected to
    /// carry; none of the three defaults has a value yet.
    /// </summary>
    [Theory]
    [InlineData(1, 60)]
    [InlineData(8, 120)]
    [InlineData(9, 70)]
    [InlineData(16, 120)]
    [InlineData(17, 80)]
    [InlineData(24, 120)]
    public void EachLevelStartsWithThreeUnrecordedStars(int level, int seconds)
    {
        Play.Open("HomeScene");
        var stars = StarManager.GetLevelStars(level);
        Assert.Equal(new[] { "LevelComplete 1 ", "LimitOnDamageTaken 0 ", "WithinTimeLimit " + seconds + " " },
            stars.Select(s => s.StarType + " " + s.Criteria + " " + s.Value));
    }

    [Fact]
    public void UnreadableStoredStarsAreResetToTheDefaults()
    {
        Play.Open("HomeScene");
        // A stored string that cannot be parsed must make GetLevelStars fall back to the defaults
        // and write them over the key, so later reads see the defaults too.
        PlayerPrefs.SetString("LevelStars_3", "garbage");
        var stars = StarManager.GetLevelStars(3);
        Assert.Equal(new[] { 1, 0, 60 }, stars.Select(s => s.Criteria));
        Assert.Equal("1,1,|3,0,|2,60,", PlayerPrefs.GetString("LevelStars_3"));
    }

    // PlayerData's leaderboard

    [Fact]
    public void LeaderboardKeepsTheTenBestFirstAndReadsThemBack()
    {
        Play.Open("HomeScene");
        int[] scores = { 30, 110, 50, 10, 90, 70, 120, 20, 60, 100, 40, 80 };
        foreach (int s in scores) PlayerData.Instance.AddScore("p" + s, s);
        PlayerData.Instance.AddScore("late", 30); // ties the last kept score, ranks below it: trimmed
        // Built apart from PlayerData: sorting descending and keeping ten gives p120 down to p30.
        var best = scores.OrderByDescending(s => s).Take(10).Select(s => "p" + s + " " + s).ToList();
        Assert.Equal(best, PlayerData.Instance.Leaderboard.Select(e => e.Name + " " + e.Score));
        // Clearing the private static instance field leaves Instance with no cached object, so the
        // repeated assertion relies on the leaderboard coming back from storage rather than
        // memory.
        typeof(PlayerData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Assert.Equal(best, PlayerData.Instance.Leaderboard.Select(e => e.Name + " " + e.Score));
    }

    [Fact]
    public void RankCountsOnlyHigherScoresSoTiesShareIt()
    {
        Play.Open("HomeScene");
        // With 40, 50 and 40 stored, one score beats 40, so both tied 40s rank 2; all three beat
        // 30, so it ranks 4.
        foreach (int s in new[] { 40, 50, 40 }) PlayerData.Instance.AddScore("p", s);
        Assert.Equal(2, PlayerData.Instance.CurrentScoreRank(40));
        Assert.Equal(4, PlayerData.Instance.CurrentScoreRank(30));
    }

    // GameStateManager

    [Fact]
    public void LivesNeverRiseAboveThreeAndEachIsWorth200()
    {
        Play.Open("HomeScene");
        var state = GameStateManager.Instance;
        // One hit from full lives leaves 2, worth 400 at 200 each; two rescues then bring lives
        // back only to 3, so the second rescue adds nothing.
        EventBus.Raise(new PlayerHitEvent(null));
        Assert.Equal(400, state.GetLivesRemainingBonus());
        EventBus.Raise(new CellRescuedEvent(null));
        EventBus.Raise(new CellRescuedEvent(null));
        Assert.Equal(3, state.Lives);
        Assert.Equal(600, state.GetLivesRemainingBonus());
    }

    [Fact]
    public void PowerupsAreCappedAtThree()
    {
        Play.Open("HomeScene");
        var state = GameStateManager.Instance;
        // Four of each pickup against a cap of three.
        for (int i = 0; i < 4; i++)
        {
            EventBus.Raise(new SuperdrugCollectedEvent());
            EventBus.Raise(new ProtectivedrugCollectedEvent());
        }
        Assert.Equal(3, state.PowerupSuperdrugs);
        Assert.Equal(3, state.PowerupProtectivedrugs);
    }

    // SimpleJSON

    [Fact]
    public void ParsesAnObjectHoldingAnArray()
    {
        // Whitespace around tokens, nested objects in an array and a negative number are all part
        // of what must parse.
        var json = JSONNode.Parse(@" { ""posts"" : [ {""text"": ""a""}, {""text"": ""b"", ""n"": -12} ], ""ok"": true } ");
        Assert.Equal(2, json["posts"].Count);
        Assert.Equal("b", json["posts"][1]["text"].Value);
        Assert.Equal(-12, json["posts"][1]["n"].AsInt);
        Assert.True(json["ok"].AsBool);
    }

    [Fact]
    public void ParsesEscapesAndUnicodeSequences()
    {
        var json = JSONNode.Parse(@"{""t"": ""q\""\\\/\n\t\u00e9\ud83d\ude00""}");
        Assert.Equal("q\"\\/\n\t\u00e9\ud83d\ude00", json["t"].Value);
    }

    [Fact]
    public void AMissingKeyReadsAsEmptyAndEqualsNull()
    {
        var json = JSONNode.Parse(@"{""token_type"": ""bearer""}");
        // A missing key gives a node that compares equal to null, yet reads as an empty Value,
        // casts to a null string, and can be indexed further without throwing.
        Assert.True(json["access_token"] == null);
        Assert.Equal("", json["access_token"].Value);
        Assert.Null((string)json["access_token"]);
        Assert.Equal("", json["a"]["b"].Value);
    }
}
