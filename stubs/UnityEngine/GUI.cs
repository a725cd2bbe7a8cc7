// Stand-in for the Unity engine (not the real thing): the immediate-mode GUI. Nothing is rendered:
// each pass records what was drawn, buttons answer the player's clicks and text fields its typing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing is drawn: each control is stored as an item. BeginPass starts a list
    /// and the draw calls add to it. Click aims a click using the list the last pass drew. Clicked
    /// lets the first matching button of the next pass take that click, and EndPass keeps the list
    /// and drops the click.
    /// </summary>
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    /// <summary>
    /// Only four anchors here, so the numbers differ from Unity's nine-value TextAnchor:
    /// MiddleCenter is 2 here and 4 in Unity.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter, MiddleRight }
    public enum TextAlignment { Left, Center, Right }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), onNormal = new GUIStyleState();
        public RectOffset padding = new RectOffset(), margin = new RectOffset();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment; fontSize = other.fontSize; fontStyle = other.fontStyle;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); onNormal = Copy(other.onNormal);
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
        }

        private static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { textColor = s.textColor, background = s.background }; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), window = new GUIStyle(), textField = new GUIStyle();
        public Font font;
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s;
            // An unknown name adds and returns a new empty style in this stub, unlike Unity, which
            // warns and gives its error style.
            if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle();
            return s;
        }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
    }

    public class GUILayoutOption { }

    public static class GUILayoutUtility
    {
        /// <summary>
        /// Always the same fixed rect in this stub, unlike Unity, which gives the rect of the last
        /// layout control.
        /// </summary>
        public static Rect GetLastRect() { return new Rect(0, 0, 1, 1); }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin _skin;
        /// <summary>
        /// An empty skin is made on first use here, where Unity gives its built-in default skin.
        /// </summary>
        public static GUISkin skin { get { return _skin ?? (_skin = new GUISkin { font = new Font() }); } set { _skin = value; } }
        public static Color color = Color.white;

        internal static List<GuiItem> drawing = new List<GuiItem>(), last = new List<GuiItem>();
        internal static string focused, nextName, typed;
        private static GuiItem click;
        private static bool clickDone, inModal;

        internal static void Clear()
        {
            drawing = new List<GuiItem>(); last = new List<GuiItem>();
            focused = nextName = typed = null; click = null; inModal = false; color = Color.white;
        }

        internal static void BeginPass() { drawing = new List<GuiItem>(); nextName = null; clickDone = false; }

        internal static void EndPass()
        {
            last = drawing;
            click = null;
        }

        /// <summary>
        /// Aims a click at a button the last pass drew, by its name, else its text, else its image; the
        /// next pass spends it. While a modal window is drawn, only the buttons inside it can be clicked.
        /// </summary>
        internal static void Click(string target)
        {
            bool modal = last.Any(i => i.Modal);
            List<GuiItem> buttons = last.Where(i => i.Kind == "button" && i.Modal == modal).ToList();
            click = buttons.Any(i => i.Name == target) ? new GuiItem { Name = target } : buttons.Any(i => i.Text == target) ? new GuiItem { Text = target }
                : buttons.Any(i => i.Image == target) ? new GuiItem { Image = target } : null;
            if (click == null) throw new System.ArgumentException("no control " + target);
            click.Modal = modal;
        }

        internal static GuiItem Record(string kind, string text, Texture image)
        {
            var item = new GuiItem { Kind = kind, Text = text, Name = nextName, Image = image == null ? null : image.name, Alpha = color.a, Modal = inModal };
            nextName = null;
            drawing.Add(item);
            return item;
        }

        internal static bool Clicked(GuiItem item)
        {
            if (click == null || clickDone || click.Modal != item.Modal) return false;
            bool hit = (click.Name != null && click.Name == item.Name) || (click.Text != null && click.Text == item.Text) || (click.Image != null && click.Image == item.Image);
            if (hit) clickDone = true;
            return hit;
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return ModalWindow(id, clientRect, func, text, null); }
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            inModal = true;
            try { return Window(id, clientRect, func, text, style); }
            finally { inModal = false; }
        }

        /// <summary>
        /// The stub runs the window function at once and returns clientRect unchanged, where Unity
        /// calls window functions later and returns the rect after any drag.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            Record("window", text, null);
            func(id);
            return clientRect;
        }

        public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, null); }
        public static void DrawTexture(Rect position, Texture image) { Record("texture", null, image); }
        public static void SetNextControlName(string name) { nextName = name; }
        public static void FocusControl(string name) { focused = name; }
        public static string GetNameOfFocusedControl() { return focused ?? ""; }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text, null); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", text, null); }
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", null, image); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", content.text, content.image); }
        public static void Box(Texture image, params GUILayoutOption[] options) { GUI.Record("box", null, image); }
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("box", null, image); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(GUI.Record("button", text, null)); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(GUI.Record("button", content.text, content.image)); }

        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
        {
            string result = GUI.typed == null ? text : GUI.typed.Length > maxLength ? GUI.typed.Substring(0, maxLength) : GUI.typed;
            GUI.typed = null;
            GUI.Record("field", result, null);
            return result;
        }

        /// <summary>
        /// Layout calls here place and size nothing, and Width and Height ignore their argument.
        /// </summary>
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
