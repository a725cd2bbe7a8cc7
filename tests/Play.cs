using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Events;
using Player;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game the way the player does: its scene builder and the engine's frame loop, with a
/// fresh PlayerPrefs store and fresh game singletons for each test.
/// </summary>
public static class Play
{
    public static void Open(string scene, RuntimePlatform platform = RuntimePlatform.WindowsPlayer, string web = null)
    {
        Engine.Reset();
        Clear(typeof(EventBus), "_eventCallbacks");
        Clear(typeof(EventBus), "_instanceToCallbacks");
        typeof(PlayerData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(GameStateManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        LevelManager.level = 0;
        TutorialPopup.IsInTutorial = false;
        SceneBuilder.Setup(platform, 1280, 720, null, null);
        WebAddresses.PointAt(web);
        Engine.Open(scene);
    }

    private static void Clear(Type type, string field)
    {
        ((IDictionary)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    public static void Frames(int n) { Engine.Frames(n); }

    /// <summary>Clicks a control (by name, text or image) and runs the frame that handles it.</summary>
    public static void Click(string control)
    {
        Engine.Frame();
        Engine.Click(control);
        Engine.Frames(2);
    }

    public static void Press(string button)
    {
        Engine.Press(button);
        Engine.Frames(2);
    }

    public static string Scene { get { return Application.loadedLevelName; } }

    public static bool Drawn(string text) { return Engine.Drawn.Any(i => i.Text != null && i.Text.Contains(text)); }

    public static bool Printed(string text) { return Engine.Lines.Any(l => l.Contains(text)); }
}
