/*
 * Wraps one GUIStyle set up from the constructor's settings. It draws and measures text with that
 * style and fetches the named font from FontManager at every draw.
 */
using UnityEngine;

/// <summary>
/// Draws text through GUI with one font of FontManager at a given size, style, anchor and colour.
/// </summary>
public class FontRender
{
    string m_strFont;
    /// <summary>
    /// Each render has one style. FontManager hands the same render to every caller with equal
    /// settings, so any change to this style reaches all of them.
    /// </summary>
    GUIStyle m_style = new GUIStyle();

    public FontRender(string font, int size, FontStyle style, TextAnchor anchor, Color color, bool wordWrap, TextClipping clipping)
    {
        m_strFont = font;
        m_style.fontSize = size;
        m_style.fontStyle = style;
        m_style.alignment = anchor;
        m_style.normal.textColor = color;
        m_style.wordWrap = wordWrap;
        m_style.clipping = clipping;
    }

    public static bool IsFontExist(FontRender render)
    {
        return render != null && FontManager.Instance().GetFont(render.m_strFont) != null;
    }

    public static void DrawText(Rect rc, string text, FontRender render)
    {
        DrawText(rc, text, render.m_style.normal.textColor, render);
    }

    public void DrawText(Rect rc, string text)
    {
        DrawText(rc, text, this);
    }

    public static void DrawText(Rect rc, string text, Color color, FontRender render)
    {
        // The colour is swapped in for this one Label and restored afterwards, so the shared style
        // keeps its own colour.
        Color old = render.m_style.normal.textColor;
        // The font is looked up on every draw, so a font that finished loading after this render
        // was created is used from then on.
        render.m_style.font = FontManager.Instance().GetFont(render.m_strFont);
        render.m_style.normal.textColor = color;
        GUI.Label(rc, text, render.m_style);
        render.m_style.normal.textColor = old;
    }

    public static Vector2 CalcSize(string text, FontRender render)
    {
        // Measures with whatever font the last draw assigned. Before the first draw, this class
        // has set no font on the style.
        return render.m_style.CalcSize(new GUIContent(text));
    }

    public static float CalcHeight(string text, float width, FontRender render)
    {
        return render.m_style.CalcHeight(new GUIContent(text), width);
    }
}
