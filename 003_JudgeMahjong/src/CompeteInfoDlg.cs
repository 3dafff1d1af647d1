/*
 * Draws a competition status box near the top-right corner showing the player's rank and the
 * number of players left, plus a pulsing overlay texture while ShowBlood(true) is on. Setting a
 * new rank over a known one starts a scale animation that OnUpdate runs from 1.0 to 2.5 and back,
 * and Render passes that scale to the rank number. OnStart places the box and should run before
 * Render. OnUpdate must be called every frame for the fade and the scale to move.
 */
using UnityEngine;
using string_t = System.String;
using wchar_t = System.Char;
using int32_t = System.Int32;
using real_t = System.Single;
using bool_t = System.Boolean;
using size_t = System.UInt32;
using time_t = System.Double;


public class CompeteInfoDlg
{
    private int iCurrentRank;
    public int m_iCurrentRank
    {
        get { return iCurrentRank; }
        // A change from -1, the value Clear sets, updates the rank silently. Any other change
        // starts the scale-up, unless an animation is already running, in which case only the
        // value is replaced.
        set
        {
            if (iCurrentRank != value)
            {
                if (iCurrentRank != -1)
                {
                    if (m_iRankDir == 0)
                    {
                        m_iRankDir = 1;
                        m_fLastUpdateRankScale = Time.time;
                    }
                }
                iCurrentRank = value;
            }
        }
    }
    private int iPlayerLeft;
    public int m_iPlayerLeft
    {
        get { return iPlayerLeft; }
        set { iPlayerLeft = value; }
    }
    private int iHigherPoint;
    public int m_iHigherPoint
    {
        get { return iHigherPoint; }
        set { iHigherPoint = value; }
    }

    private bool bShow;
    public bool m_bShow
    {
        get { return bShow; }
        set { bShow = value; }
    }
    public void Clear()
    {
        // Writes the backing fields directly so the rank setter doesn't start its animation; -1
        // makes Render skip the rank line.
        iCurrentRank = -1;
        iPlayerLeft = -1;
        iHigherPoint = -1;
    }

    private int START_X;
    Rect m_rcBlood = new Rect(0, 0, 419, 114);
    Rect m_rcLonger;
    Rect m_rcMain = new Rect(0, 0, 262, 90);
    Rect m_rcCompeteBack = new Rect(30, 20, 202, 50);
    Rect m_rcCompeteTips = new Rect(0, 30, 89, 29);
    Rect m_rcCompeteSplash = new Rect(0, 29, 16, 32);

    Rect m_rcPlayerLeft = new Rect(0, 41, 42, 19);

    Rect m_rcRank = new Rect(0, 30, 0, 30);
    Texture m_pBloodTex = null;
    Color m_cColor = new Color();
    float m_fBloodAlpha = 1.0f;
    float m_fRankScale = 1.0f;

    public CompeteInfoDlg()
    {
        Clear();
    }
    private bool m_bInFinal = false;
    public void SetInFinal(bool final)
    {
        m_bInFinal = final;
    }
    public void OnStart()
    {
        bShow = true;
        // The box is 168 px wide and ends 70 px from the right edge. m_rcMain is offset 30 px left
        // and 20 px up from it, so with y = 15 the group starts at y = -5.
        START_X = Screen.width - 168 - 70;
        m_rcLonger = new Rect(START_X, 15, 168, 121);
        m_rcMain.x = m_rcLonger.x - 30;
        m_rcMain.y = m_rcLonger.y - 20;
    }

    private bool m_bShowBlood = false;
    private float m_fLastUpdateAlpha;
    private int m_iAlphaDir = 0;
    private int m_iRankDir = 0;
    private float m_fLastUpdateRankScale;
    public void ShowBlood(bool bShowBlood)
    {
        // Turning the overlay on restarts the fade from transparent; turning it off only stops
        // drawing and leaves the alpha where it was.
        if (m_bShowBlood == bShowBlood)
            return;
        m_bShowBlood = bShowBlood;
        if (m_bShowBlood)
        {
            m_fLastUpdateAlpha = Time.time;
            m_iAlphaDir = 1;
            m_fBloodAlpha = 0.0f;
        }
    }

    public void OnUpdate()
    {
        if (m_bShowBlood)
        {
            // Alpha moves 0.05 per step of at least 0.03 s, so each direction takes about 20 steps
            // (roughly 0.6 s) before it reverses.
            if (Time.time - m_fLastUpdateAlpha >= 0.03f)
            {
                m_fLastUpdateAlpha = Time.time;
                if (m_iAlphaDir > 0)
                {
                    m_fBloodAlpha += 0.05f;
                    if (m_fBloodAlpha >= 1.0f)
                    {
                        m_fBloodAlpha = 1.0f;
                        m_iAlphaDir = -1;
                    }
                }
                else
                {
                    m_fBloodAlpha -= 0.05f;
                    if (m_fBloodAlpha <= 0.0f)
                    {
                        m_fBloodAlpha = 0.0f;
                        m_iAlphaDir = 1;
                    }
                }
            }
        }

        if (m_iRankDir != 0)
        {
            if (m_iRankDir > 0)
            {
                // The scale moves 0.2 per 0.04 s step, so 1.0 reaches 2.5 on the eighth step
                // (clamped from 2.6) and falls back to 1.0 in eight more, where it stops. The
                // clock advances by 0.04 instead of jumping to Time.time, so late frames catch up
                // one step per call.
                if (Time.time - m_fLastUpdateRankScale >= 0.04f)
                {
                    m_fLastUpdateRankScale += 0.04f;
                    m_fRankScale += 0.2f;
                    if (m_fRankScale >= 2.5f)
                    {
                        m_fRankScale = 2.5f;
                        m_iRankDir = -1;
                    }
                }
            }
            else if (m_iRankDir < 0)
            {
                if (Time.time - m_fLastUpdateRankScale >= 0.04f)
                {
                    m_fLastUpdateRankScale += 0.04f;
                    m_fRankScale -= 0.2f;
                    if (m_fRankScale <= 1.0f)
                    {
                        m_fRankScale = 1.0f;
                        m_iRankDir = 0;
                    }
                }
            }
        }
    }

    public void SetCompeteStartTime(real_t start)
    {

    }

    public void Render()
    {
        if (!m_bShow)
            return;

        if (m_pBloodTex == null)
        {
            // Fetched once from the style's background, so the skin must be set before the first
            // Render.
            GUIStyle style = GUI.skin.GetStyle("COMPETEUI_ANI_BLOOD");
            m_pBloodTex = style.normal.background;
        }

        GUI.BeginGroup(m_rcMain, string.Empty);

        GUI.Label(m_rcCompeteBack, string.Empty, "CompeteBack");
        // Hidden until both values are known, because Clear sets them to -1.
        if (m_iCurrentRank >= 0 && m_iPlayerLeft >= 0)
        {
            float rank_width = StandardUtil.CaclNumWidthStyleName(m_iCurrentRank, "CompeteTipsNum");
            float rank_width_back = rank_width;
            rank_width += StandardUtil.CaclNumWidthStyleName(m_iPlayerLeft, "CompeteTipsNum");

            // Full line width: both numbers plus 110 px for the fixed parts, centered in the 202
            // px back at x = 30. With numbers 12 and 36 px wide the line is 158 px and starts at
            // 30 + 22 = 52, so the rank goes at 52 + 94 = 146, the CompeteTipsSplash label right
            // after it, and the players-left number 16 px further on.
            rank_width += 110;
            float this_x = 30 + (202 - rank_width) / 2.0f;
            m_rcCompeteTips.x = this_x;
            if (!m_bInFinal)
                GUI.Label(m_rcCompeteTips, string.Empty, "CompeteTips");
            else
                GUI.Label(m_rcCompeteTips, string.Empty, "CompeteTips2");
            
            m_rcCompeteSplash.x = this_x + rank_width_back + 94;
            GUI.Label(m_rcCompeteSplash, string.Empty, "CompeteTipsSplash");

            m_rcPlayerLeft.x = this_x + rank_width_back + 16 + 94;
            StandardUtil.DrawNumWithSingleStyleName(m_iPlayerLeft, m_rcPlayerLeft, "CompeteTipsNum2", -1, -1);

            m_rcRank.x = this_x + 94;
            m_rcRank.width = rank_width_back;
            // The rank is drawn with the animated scale from OnUpdate.
            StandardUtil.DrawNumWithSingleStyleName(m_iCurrentRank, m_rcRank, "CompeteTipsNum", 0, -1, m_fRankScale);
        }

        GUI.EndGroup();


        if (m_bShowBlood
            &&m_pBloodTex != null)
        {
            // Alpha is applied through GUI.color, and the previous color is restored so later GUI
            // drawing is unaffected.
            Color pre = GUI.color;
            m_cColor = GUI.color;
            m_cColor.a = m_fBloodAlpha;
            GUI.color = m_cColor;
            // Placed 108 px left of and 32 px above the box set in OnStart, in screen coordinates
            // after EndGroup.
            m_rcBlood.x = m_rcLonger.x - 108;
            m_rcBlood.y = m_rcLonger.y - 32;
            GUI.DrawTexture(m_rcBlood, m_pBloodTex);
            GUI.color = pre;
        }
    }

    public void ShowCompeteTime(bool show)
    {

    }
}
