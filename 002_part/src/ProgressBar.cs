/*
 * Draws a horizontal progress bar with Unity's immediate-mode GUI, using style names resolved
 * through the current skin. SetWindowRect and SetProgress each recompute the filled rectangle from
 * the shared outer rectangle and the clamped fraction, so they may be called in either order.
 * Render uses GUI calls, so it belongs in an OnGUI pass, and it draws nothing until Show(true).
 */
using UnityEngine;

public class ProgressBar
{
    private Rect m_rcMainBack;
    private Rect m_rcProgress;
    private bool m_bShow;

    private string m_strBack;
    private string m_strBar;
    private string m_strHeader;
    private float m_fProgress;

    #region 뻷퐖봶
    public ProgressBar()
    {
        m_bShow = false;

        m_rcMainBack = new Rect();
        m_rcProgress = new Rect();

        m_strBack = "";
        m_strBar = "";
        m_strHeader = "";
        m_fProgress = 0.0f;
    }

    #endregion

    #region 뉪엇궎
    public void SetWindowRect(Rect rect) 
    {
        m_rcMainBack = rect;
        // The filled rectangle starts at the outer left edge and spans width times progress; for
        // example, 200 px at 0.25 gives 50 px.
        m_rcProgress = new Rect(m_rcMainBack.x, m_rcMainBack.y, m_rcMainBack.width * m_fProgress, m_rcMainBack.height);
    } 

    public void SetBackgroundStyle(string strBack)
    {
        // Null is ignored so the field never holds null; an empty name makes Render skip that
        // layer.
        if (strBack == null)
            return;
        m_strBack = strBack;
    } 
    public void SetProgressBarStyle(string strBar)
    {
        if (strBar == null)
            return;
        m_strBar = strBar;
    }
    public void SetProgressHeaderStyle(string strHeader)
    {
        if (strHeader == null)
            return;
        m_strHeader = strHeader;
    }
    #endregion

    #region 뫢漾
    public void Show(bool show) 
    {
        m_bShow = show;
    }
    public void OnStart() 
    {
    }
    public void SetProgress(float progress)
    {
        // Clamps to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
        if (progress < 0.0f)
            m_fProgress = 0.0f;
        else if (progress > 1.0f)
            m_fProgress = 1.0f;
        else
            m_fProgress = progress;

        m_rcProgress = new Rect(m_rcMainBack.x, m_rcMainBack.y, m_rcMainBack.width * m_fProgress, m_rcMainBack.height);
    }
    public void Render() 
    {
        if (!m_bShow)
            return;

        if (m_strBack != "")
			GUI.Label(m_rcMainBack, "", m_strBack);

        // The bar label is drawn at full width inside a group clipped to the filled rectangle, so
        // only the filled fraction shows.
        GUI.BeginGroup(m_rcProgress, "");
        if (m_strBar != "")
            GUI.Label(StandardUtil.MakeRect(0, 0, m_rcMainBack.width, m_rcMainBack.height), "", m_strBar);
        GUI.EndGroup();

        if (m_strHeader != "")
        {
            GUIStyle style = GUI.skin.FindStyle(m_strHeader);
            if (style != null) 
            {
                // The header image is placed just left of the bar's left edge and centred
                // vertically on the bar.
                GUI.Label(StandardUtil.MakeRect((m_rcProgress.x - style.normal.background.width), (m_rcMainBack.y + (m_rcMainBack.height - style.normal.background.height) / 2), style.normal.background.width, style.normal.background.height), "", style);
            }
        }
    }
    #endregion
} 
