// Stands in for the engine's player: applies the settings, opens the first scene, then reads one
// command a line from standard input and runs the frame loop (a fixed 1/60 s step).
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var platform = RuntimePlatform.WindowsPlayer;
            int width = 1280, height = 720;
            string prefs = "playerprefs.txt", resources = null, web = null, scene = "OpeningScene";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value, true); break;
                    case "--screen": width = int.Parse(value.Split('x')[0]); height = int.Parse(value.Split('x')[1]); break;
                    case "--prefs": prefs = value == "none" ? null : value; break;
                    case "--resources": resources = value; break;
                    case "--web": web = value; break;
                    case "--scene": scene = value; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return;
                }
            }
            SceneBuilder.Setup(platform, width, height, prefs, resources);
            WebAddresses.PointAt(web);
            Engine.Output = Console.WriteLine;
            Engine.Open(scene);

            string line;
            // Frames run only when a command asks for them, so no time passes between commands,
            // unlike Unity's player, whose frames run continuously.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try { Run(line.Trim()); }
                catch (Exception e) { Console.WriteLine("? " + e.Message); }
            }
        }

        /// <summary>
        /// Runs one command; input commands are followed by one frame so they take effect (and one
        /// more when that frame loaded a scene, so the new scene has drawn).
        /// </summary>
        public static void Run(string line)
        {
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            string rest = line.Substring(w[0].Length).Trim();
            switch (w[0])
            {
                case "frames": Engine.Frames(int.Parse(rest)); Console.WriteLine("time: " + Time.time.ToString("F2", CultureInfo.InvariantCulture)); return;
                case "click": Engine.Click(rest); break;
                case "type": Engine.Type(rest); break;
                case "press": Engine.Press(rest); break;
                case "hold": Engine.Hold(rest); break;
                case "release": Engine.Release(rest); break;
                case "key": Engine.Press(rest); break;
                case "axis": Engine.SetAxis(w[1], Number(w[2])); break;
                case "touch": Engine.Touch(Number(w[1]), Number(w[2]), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3], true)); break;
                case "tilt": Engine.Tilt(new Vector3(Number(w[1]), Number(w[2]), Number(w[3]))); break;
                case "mouseup": Engine.MouseUp(Find(rest)); break;
                case "contact": Engine.Contact(Find(w[1]), Find(w[2])); break;
                case "apart": Engine.Contact(Find(w[1]), Find(w[2]), true); break;
                case "screen":
                    foreach (GuiItem item in Engine.Drawn)
                        Console.WriteLine("  " + item + (item.Name != null && item.Name == Engine.Focused ? "  <- focused" : ""));
                    return;
                case "objects":
                    foreach (GameObject g in Engine.ActiveObjects())
                    {
                        TextMesh mesh = g.GetComponent<TextMesh>();
                        Console.WriteLine("  " + Path(g.transform) + "  tag " + g.tag + "  at " + g.transform.position + (mesh == null ? "" : "  text \"" + (mesh.text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\""));
                    }
                    return;
                case "quit": Engine.QuitRequested = true; return;
                default: Console.WriteLine("? unknown command " + w[0]); return;
            }
            string scene = Application.loadedLevelName;
            Engine.Frame();
            if (Application.loadedLevelName != scene) Engine.Frame();
        }

        private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        private static GameObject Find(string name)
        {
            GameObject g = GameObject.Find(name);
            if (g == null) throw new ArgumentException("no object " + name);
            return g;
        }

        private static string Path(Transform t) { return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name; }
    }

    /// <summary>
    /// The game fetches posts and checks the network at fixed outside addresses; these are pointed
    /// at the web stand-in on this machine, or, without one, fail as when offline.
    /// </summary>
    public static class WebAddresses
    {
        private static readonly string[] Hosts = { "https://api.twitter.com", "https://www.google.com" };

        private class Redirect : IWebRequestCreate
        {
            internal string target;

            public WebRequest Create(Uri uri)
            {
                if (target == null) return new Offline();
                // Only the path and query are kept; scheme, host and port come from the given
                // address, where WebRequest would otherwise contact the original host.
                return WebRequest.CreateDefault(new Uri(new Uri(target), uri.PathAndQuery));
            }
        }

        /// <summary>A request that fails when sent, as with no network.</summary>
        private class Offline : WebRequest
        {
            public override string Method { get; set; }
            public override int Timeout { get; set; }
            public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();
            public override string ContentType { get; set; }
            public override long ContentLength { get; set; }
            public override System.IO.Stream GetRequestStream() { throw new WebException("offline"); }
            public override WebResponse GetResponse() { throw new WebException("offline"); }
        }

        private static readonly Redirect redirect = new Redirect();

        public static void PointAt(string url)
        {
            redirect.target = url;
            foreach (string host in Hosts) WebRequest.RegisterPrefix(host, redirect);
        }
    }
}
