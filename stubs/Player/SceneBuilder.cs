// Stands in for the engine's player: builds each scene's objects in code (no scene files), with only
// the objects, tags, components and field values the game's scripts look up.
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        public static readonly string[] SceneNames =
        {
            "OpeningScene", "HomeScene", "AboutScene", "LevelSelect", "LoadingScene", "MainScene",
            "SettingsScene", "StatsScene", "CreditsScene", "GameCompleteScene"
        };

        /// <summary>Points the engine at this builder and applies the player's settings.</summary>
        public static void Setup(RuntimePlatform platform, int width, int height, string prefsFile, string resourcesFolder)
        {
            Application.platform = platform;
            Screen.width = width;
            Screen.height = height;
            PlayerPrefs.Use(prefsFile);
            if (resourcesFolder != null) Resources.Use(resourcesFolder);
            Engine.SceneNames.Clear();
            Engine.SceneNames.AddRange(SceneNames);
            Engine.SceneBuilder = Build;
        }

        public static void Build(string scene)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -10);

            var audioPlayer = new GameObject("AudioPlayer");
            Child(audioPlayer, "Main Track").AddComponent<AudioSource>();
            Child(audioPlayer, "Drum Track").AddComponent<AudioSource>();
            audioPlayer.AddComponent<AudioManager>();

            switch (scene)
            {
                case "OpeningScene": Manager<OpeningSceneManager>(); break;
                case "HomeScene": Manager<HomeSceneManager>(); Manager<FocusController>(); break;
                case "LevelSelect": Manager<LevelSceneManager>(); Manager<FocusController>(); break;
                case "LoadingScene": Manager<Loading>(); break;
                case "SettingsScene": Manager<SettingsSceneManager>(); Manager<FocusController>(); break;
                case "StatsScene": Manager<StatsSceneManager>(); break;
                case "GameCompleteScene": Manager<GameComplete>(); break;
                case "AboutScene": BuildAbout(); break;
                case "CreditsScene": BuildCredits(); break;
                case "MainScene": BuildMain(); break;
                default: throw new ArgumentException("no such scene: " + scene);
            }
        }

        private static void BuildAbout()
        {
            var background = new GameObject("Background");
            background.AddComponent<SpriteRenderer>().sprite = new Sprite();
            background.AddComponent<ImageScalingManager>();

            Place(Destination(Button.ButtonDestination.Home), true, false, true, false);
            Place(Destination(Button.ButtonDestination.Stats), false, true, true, false);
            Place(Destination(Button.ButtonDestination.Donate), true, false, false, true);
            Place(Destination(Button.ButtonDestination.Credits), false, true, false, true);
            Place(Destination(Button.ButtonDestination.LevelSelect), false, false, false, true);
            Place(Clickable("Play").AddComponent<PlayButton>().gameObject, false, false, false, false);
        }

        private static GameObject Destination(Button.ButtonDestination destination)
        {
            var button = Clickable(destination.ToString()).AddComponent<Button>();
            button.Destination = destination;
            return button.gameObject;
        }

        private static void Place(GameObject go, bool left, bool right, bool top, bool bottom)
        {
            var p = go.AddComponent<ElementPositioning>();
            p.marginPixels = 10;
            p.lockScreenLeft = left;
            p.lockScreenRight = right;
            p.lockScreenTop = top;
            p.lockScreenBottom = bottom;
        }

        private static void BuildCredits()
        {
            Manager<CreditsSceneManager>();
            foreach (CreditLinkElement.LinkTypes link in Enum.GetValues(typeof(CreditLinkElement.LinkTypes)))
                Clickable(link.ToString()).AddComponent<CreditLinkElement>().linkType = link;
        }

        /// <summary>An object the mouse can click: a renderer and a collider.</summary>
        private static GameObject Clickable(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite();
            go.AddComponent<Collider2D>();
            return go;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        /// <summary>
        /// Adds a script on an object of its own name (or to the given object), filling its public
        /// skin and texture fields with blank ones named after the field.
        /// </summary>
        private static T Manager<T>(GameObject on = null) where T : MonoBehaviour
        {
            T script = (on ?? new GameObject(typeof(T).Name)).AddComponent<T>();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // A field the script already set keeps its value; only null skin and texture
                // fields get blanks, where a Unity scene would hold assets assigned in the editor.
                if (f.GetValue(script) != null) continue;
                if (f.FieldType == typeof(GUISkin)) f.SetValue(script, new GUISkin { name = f.Name, font = new Font() });
                else if (f.FieldType == typeof(Texture2D)) f.SetValue(script, new Texture2D(64, 64) { name = f.Name });
            }
            return script;
        }
    }
}
