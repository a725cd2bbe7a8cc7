// Stand-in for the Unity engine (not the real thing): time, input, screen, application, logging,
// player preferences and resources, set by the player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's static runtime classes as state the player sets through internal setters.
    /// Output that would leave the game, such as quitting, opening links, running scripts and
    /// logging, is printed through Engine instead.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public int fingerId, tapCount;
    }

    /// <summary>Input as the player set it for this frame; Down and Up last one frame.</summary>
    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        internal static HashSet<string> queuedDown = new HashSet<string>(), queuedUp = new HashSet<string>(), releaseNext = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static List<Touch> queuedTouches = new List<Touch>();
        private static Touch[] current = new Touch[0];
        public static Vector3 acceleration { get; internal set; }

        internal static void Queue(string button, bool releaseAfter)
        {
            queuedDown.Add(button);
            if (releaseAfter) releaseNext.Add(button);
        }

        internal static void NextFrame()
        {
            down = queuedDown; up = queuedUp;
            held.UnionWith(down); held.ExceptWith(up);
            queuedDown = new HashSet<string>(); queuedUp = releaseNext; releaseNext = new HashSet<string>();
            current = queuedTouches.ToArray();
            queuedTouches.Clear();
        }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); queuedDown.Clear(); queuedUp.Clear(); releaseNext.Clear();
            axes.Clear(); queuedTouches.Clear(); current = new Touch[0]; acceleration = Vector3.zero;
        }

        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        public static bool GetMouseButton(int button) { return held.Contains("Mouse" + button); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return current.ToArray(); } }
        public static Touch GetTouch(int index) { return current[index]; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? DeviceType.Handheld : DeviceType.Desktop; }
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void LoadLevel(int index) { Engine.LoadLevel(Engine.SceneNames[index]); }
        /// <summary>
        /// Prints and sets a flag instead of ending the process, as Unity's Quit does in a built
        /// player.
        /// </summary>
        public static void Quit() { Engine.Print("quit"); Engine.QuitRequested = true; }
        /// <summary>
        /// Prints the link instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("open: " + url); }
        /// <summary>
        /// Prints the script instead of running it in the hosting page.
        /// </summary>
        public static void ExternalEval(string script) { Engine.Print("eval: " + script); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("log: " + message); }
        public static void LogWarning(object message) { Engine.Print("warning: " + message); }
        public static void LogError(object message) { Engine.Print("error: " + message); }
    }

    /// <summary>Kept in memory, and in a file when the player names one.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        /// <summary>Starts a fresh store, read from the file when it exists (null: memory only).</summary>
        internal static void Use(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                values[Uri.UnescapeDataString(parts[0])] = parts[1] == "i" ? (object)int.Parse(parts[2]) : Uri.UnescapeDataString(parts[2]);
            }
        }

        private static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i\t" + kv.Value : "s\t" + Uri.EscapeDataString((string)kv.Value))));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        /// <summary>
        /// Writes the file on every set, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    /// <summary>Reads the resources folder: images, sounds, text and skins; a missing path gives null.</summary>
    public static class Resources
    {
        internal static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string full = Path.Combine(folder, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").OrderBy(f => f).FirstOrDefault() : null;
            if (file == null) return null;
            byte[] bytes = File.ReadAllBytes(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png":
                    // Only width and height are read from the image header, so the texture has no
                    // pixels, unlike one Unity imports.
                    found = new Texture2D(ReadBigEndian(bytes, 16), ReadBigEndian(bytes, 20));
                    break;
                case ".wav":
                    found = new AudioClip { length = (float)BitConverter.ToInt32(bytes, 40) / BitConverter.ToInt32(bytes, 28) };
                    break;
                case ".guiskin":
                    found = new GUISkin();
                    break;
                default:
                    found = new TextAsset { bytes = bytes };
                    break;
            }
            found.name = name;
            cache[path] = found;
            return found;
        }

        private static int ReadBigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

        internal static void Use(string path) { folder = path; cache.Clear(); }
    }
}
