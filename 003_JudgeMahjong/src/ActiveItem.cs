/*
 * Shows a timed on-screen badge with a number. Init loads its GUI skin asynchronously, Begin
 * starts the display with a count and a duration in seconds, and Update ends it once real time
 * passes the deadline. Render draws it only while it is started and after the skin has loaded.
 */
using UnityEngine;

public class ActiveItem
{
    private GUISkin m_ActiveSkin;
    private float m_iMovex;

    private bool m_bStart;
    private bool m_bLoadOk;
    private int m_iGetItemCount = 8;
    public int m_iActivex = 420;
    public int m_iActivey = 350;
    public ActiveItem()
    {

    }

    public void Begin(int iCount, int iTimelen)
    {
        m_bStart = true;
        m_iGetItemCount = iCount;
        // Deadline in real time, which Time.timeScale does not affect.
        m_iMovex = Time.realtimeSinceStartup + iTimelen;
    }

    public void End()
    {
        m_bStart = false;
    }

    public void Init()
    {
        string sCutRes;
        sCutRes = PathConfig.GetCommonDlgPath("active");
        ResourceManager.Instance().LoadLobbyAssets(sCutRes, null, OnActiveSkinLoaded, 0, true);
    }

    /// <summary>
    /// Returns true on both error and success. A load or instantiate failure only shows an error
    /// code and leaves m_bLoadOk false, so Render never draws.
    /// </summary>
    private bool OnActiveSkinLoaded(IResource res, Parameter param)
    {
        res.m_bCached = false;
        if (res.m_bIsError)
        {
            MessageBox.Instance().ShowCommonError("0x000001");
            return true;
        }
        try
        {
            m_ActiveSkin = (GUISkin)GameObject.Instantiate(res.assetBundle.mainAsset);
            m_bLoadOk = true;
        }
        catch
        {
            MessageBox.Instance().ShowCommonError("0x000002");
        }
        return true;
    }

    public void Update()
    {
        if(!m_bStart)
        {
            return;
        }
        if (Time.realtimeSinceStartup >= m_iMovex)
        {
            End();
        }
    }

    public void Render()
    {
        if (!m_bLoadOk)
        {
            return;
        }
        if (!m_bStart)
        {
            return;
        }
        GUI.skin = m_ActiveSkin;
        // Icon drawn just to the right of the 268-wide tip group.
        GUI.Label(StandardUtil.MakeRect(m_iActivex + 273, m_iActivey - 2, 56, 56), string.Empty, "ACTIVE_ITEM");

        GUI.BeginGroup(StandardUtil.MakeRect(m_iActivex, m_iActivey, 268, 59));
        GUI.Label(StandardUtil.MakeRect(0, 6, 268, 47), string.Empty, "ACTIVE_TIPS");
		StandardUtil.DrawNumWithSingleStyleName(m_iGetItemCount, StandardUtil.MakeRect(157, 0, 80, 59), "ACTIVE_NUM", 0, 0, 1f);

        GUI.EndGroup();
    }
}
