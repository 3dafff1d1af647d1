/*
 * Keeps fonts loaded from asset bundles under a name, and caches FontRender objects keyed by every
 * drawing setting. LoadFont starts an asynchronous load through ResourceManager and carries the
 * name in a Parameter, so OnFontLoaded can file the bundle's main asset under it. Until then
 * GetFont returns null. Renders can be created before their font arrives, because FontRender looks
 * the font up by name each time it draws.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads fonts from bundles by name and hands out one FontRender per font, size, style and colour.
/// </summary>
public class FontManager
{
    /// <summary>
    /// Instance creates this on first use, so every caller shares the same two dictionaries.
    /// </summary>
    static FontManager m_pSelf = null;

    Dictionary<string, Font> m_dicFonts = new Dictionary<string, Font>();
    Dictionary<string, FontRender> m_dicRenders = new Dictionary<string, FontRender>();

    public static FontManager Instance()
    {
        if (m_pSelf == null)
        {
            m_pSelf = new FontManager();
        }
        return m_pSelf;
    }

    public void LoadFont(string name, string path, bool inLobby)
    {
        // Only fonts already stored are skipped. A load still in progress is not recorded, so a
        // second call before it finishes starts another load.
        if (GetFont(name) != null) return;

        Parameter param = new Parameter();
        param.stringParam = name;
        if (inLobby)
        {
            ResourceManager.Instance().LoadLobbyAssets(path, param, OnFontLoaded, 0, true);
        }
        else
        {
            ResourceManager.Instance().LoadAssets(path, param, OnFontLoaded, 0, true);
        }
    }

    bool OnFontLoaded(IResource res, Parameter param)
    {
        // A failure stores nothing, so GetFont keeps returning null and a later LoadFont with the
        // same name tries again.
        if (res.m_bIsError || res.assetBundle == null)
        {
            Logger.Log("FontManager: font " + param.stringParam + " failed to load.");
            return true;
        }

        // The bundle's main asset is cast to Font, so a main asset of another type makes this cast
        // throw.
        m_dicFonts[param.stringParam] = (Font)res.assetBundle.mainAsset;
        return true;
    }

    public Font GetFont(string name)
    {
        Font font;
        // A destroyed Font compares equal to null in Unity, so an entry holding one counts as
        // missing.
        if (m_dicFonts.TryGetValue(name, out font) && font != null) return font;
        return null;
    }

    public FontRender CreateOrRetrieveFontRender(string font, int size, FontStyle style, TextAnchor anchor, Color color)
    {
        return CreateOrRetrieveFontRender(font, size, style, anchor, color, false, TextClipping.Overflow);
    }

    public FontRender CreateOrRetrieveFontRender(string font, int size, FontStyle style, TextAnchor anchor, Color color, bool wordWrap, TextClipping clipping)
    {
        // Example: "Arial", 14, Bold, MiddleCenter and opaque white give
        // "Arial|14|Bold|MiddleCenter|1,1,1,1|False|Overflow". Entries are never removed.
        string key = font + "|" + size + "|" + style + "|" + anchor + "|" + color.r + "," + color.g + "," + color.b + "," + color.a + "|" + wordWrap + "|" + clipping;
        FontRender render;
        if (!m_dicRenders.TryGetValue(key, out render))
        {
            render = new FontRender(font, size, style, anchor, color, wordWrap, clipping);
            m_dicRenders[key] = render;
        }
        return render;
    }
}
