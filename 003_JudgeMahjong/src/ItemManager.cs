using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tool item ids and their icons: an icon is loaded on its first request and is null until then.
/// </summary>
public class ItemManager
{
    public const int TOOL_ITEM_FLAG = 0x400000;

    static ItemManager m_pSelf = null;
    Dictionary<int, Texture> m_dicIcons = new Dictionary<int, Texture>();

    public static ItemManager Instance()
    {
        if (m_pSelf == null)
        {
            m_pSelf = new ItemManager();
        }
        return m_pSelf;
    }

    public static int SetToolItemFlag(int id)
    {
        return id | TOOL_ITEM_FLAG;
    }

    public Texture GetIconByDressID(int id)
    {
        Texture icon;
        if (m_dicIcons.TryGetValue(id, out icon)) return icon;

        m_dicIcons[id] = null;
        Parameter param = new Parameter();
        param.intParam1 = id;
        ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetToolIconPathByID(id), param, OnIconLoaded);
        return null;
    }

    bool OnIconLoaded(IResource res, Parameter param)
    {
        if (!res.m_bIsError && res.assetBundle != null)
        {
            m_dicIcons[param.intParam1] = res.assetBundle.mainAsset as Texture;
        }
        return true;
    }
}
