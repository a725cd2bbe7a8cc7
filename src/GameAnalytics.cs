using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's analytics seam: each captured event is written to the log with its fields; the
/// analytics service behind it is not part of the game.
/// </summary>
public static class GameAnalytics
{
    public static void Capture(string eventName)
    {
        Capture(eventName, new Dictionary<string, object>());
    }

    public static void Capture(string eventName, Dictionary<string, object> properties)
    {
        Debug.Log("analytics: " + eventName + string.Concat(properties.Select(p => " " + p.Key + "=" + p.Value)));
    }
}
