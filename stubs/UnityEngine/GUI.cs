// Stand-in for Unity's immediate-mode GUI. Nothing is drawn: the text of labels, buttons, boxes and
// text fields makes up the frame's "[screen]" line, and a button returns true when the simulated
// input clicks its text or its style's name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextClipping { Overflow, Clip }

    public class GUIContent
    {
        public string text = "";
        public string tooltip = "";
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image) { this.image = image; }
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(),
            focused = new GUIStyleState(), onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public TextClipping clipping;
        public bool wordWrap;
        public float fixedWidth, fixedHeight;
        public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset(), overflow = new RectOffset();
        public bool stretchWidth, stretchHeight;

        public GUIStyle() { }
        /// <summary>
        /// A copy takes only the name, font, text settings and the normal, hover and active states,
        /// and those states are shared with the source, not copied; Unity's copy holds every
        /// setting in its own state objects.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            clipping = other.clipping; wordWrap = other.wordWrap; normal = other.normal; hover = other.hover; active = other.active;
        }
        public static GUIStyle none { get { return new GUIStyle(); } }

        // A style named in the code is looked up in the current skin, as Unity does.
        public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }

        float CharWidth { get { return (fontSize > 0 ? fontSize : 12) * 0.6f; } }
        float LineHeight { get { return (fontSize > 0 ? fontSize : 12) * 1.2f; } }
        /// <summary>
        /// Text is measured with a fixed width per character instead of the font's metrics: at
        /// fontSize 0 the size is taken as 12, so "abc" gives 3 × 7.2 = 21.6 wide and 1 × 14.4
        /// high.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string t = content == null ? "" : content.text ?? "";
            int longest = 0;
            foreach (string line in t.Split('\n')) longest = Math.Max(longest, line.Length);
            return new Vector2(longest * CharWidth, t.Split('\n').Length * LineHeight);
        }
        public float CalcHeight(GUIContent content, float width)
        {
            string t = content == null ? "" : content.text ?? "";
            int perLine = Math.Max(1, (int)(width / CharWidth));
            int lines = 0;
            foreach (string line in t.Split('\n')) lines += wordWrap ? Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
            return lines * LineHeight;
        }
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { GUI.Text(content == null ? null : content.text); }
    }

    // Any style name gives a style, with a blank background image as a placeholder skin's would have.
    public class GUISkin : ScriptableObject
    {
        Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>();
        public Font font;
        public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" },
            textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" }, toggle = new GUIStyle { name = "toggle" },
            window = new GUIStyle { name = "window" }, horizontalSlider = new GUIStyle { name = "horizontalslider" },
            horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" }, verticalScrollbar = new GUIStyle { name = "verticalscrollbar" },
            verticalScrollbarThumb = new GUIStyle { name = "verticalscrollbarthumb" };

        public GUIStyle GetStyle(string name)
        {
            GUIStyle s;
            if (!m_styles.TryGetValue(name ?? "", out s))
            {
                s = new GUIStyle { name = name ?? "" };
                s.normal.background = new Texture2D(100, 20);
                m_styles[s.name] = s;
            }
            return s;
        }
        /// <summary>
        /// A missing name makes a new style here, where Unity's FindStyle gives null.
        /// </summary>
        public GUIStyle FindStyle(string name) { return GetStyle(name); }
    }

    public static class GUIUtility
    {
        public static int hotControl;
        public static int keyboardControl;
        /// <summary>
        /// Does nothing here, unlike Unity, which rotates GUI.matrix.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivot) { }
    }

    public static class GUI
    {
        static GUISkin s_defaultSkin = new GUISkin();
        static GUISkin s_skin;
        public static GUISkin skin { get { return s_skin ?? s_defaultSkin; } set { s_skin = value; } }
        public static int depth;
        public static bool enabled = true;
        public static bool changed;
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static string tooltip = "";
        public static Matrix4x4 matrix = Matrix4x4.identity;

        internal static void BeginFrame() { }
        // Each OnGUI call starts as Unity starts it: default skin, enabled, white.
        internal static void BeginBehaviour() { s_skin = null; enabled = true; color = Color.white; matrix = Matrix4x4.identity; depth = 0; }

        internal static void Text(string text) { UnityPlayer.Draw(text); }
        static string Of(GUIContent c) { return c == null ? "" : c.text; }
        // An image label (no text, a named style) shows as <STYLE>.
        static string Image(string text, GUIStyle style) { return string.IsNullOrEmpty(text) && style != null && style.name.Length > 0 ? "<" + style.name + ">" : text; }
        static bool Press(string text, GUIStyle style)
        {
            UnityPlayer.Draw(text != null && text.Length > 0 ? "[" + text + "]" : style != null && style.name.Length > 0 ? "[" + style.name + "]" : null);
            return UnityPlayer.Clicked(text, style);
        }

        public static void Label(Rect r, string text) { Text(text); }
        public static void Label(Rect r, string text, GUIStyle style) { Text(Image(text, style)); }

        public static bool Button(Rect r, string text) { return Press(text, skin.button); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Press(text, style); }
        public static bool Button(Rect r, GUIContent c, GUIStyle style) { return Press(Of(c), style); }

        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return Press(text, style) ? !value : value; }
        public static bool Toggle(Rect r, bool value, GUIContent c, GUIStyle style) { return Press(Of(c), style) ? !value : value; }


        /// <summary>
        /// Input never moves the slider or the scrollbar in this stub, so the value comes back as
        /// given.
        /// </summary>
        public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb) { return value; }
        public static float VerticalScrollbar(Rect r, float value, float size, float top, float bottom, GUIStyle style) { return value; }

        public static void DrawTexture(Rect r, Texture t) { }
        public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect coords) { }

        /// <summary>
        /// Groups neither clip nor shift the coordinates of the controls inside them, as Unity's
        /// groups do.
        /// </summary>
        public static void BeginGroup(Rect r) { }
        public static void BeginGroup(Rect r, string text, GUIStyle style) { Text(text); }
        public static void BeginGroup(Rect r, GUIStyle style) { }
        public static void EndGroup() { }
    }
}
