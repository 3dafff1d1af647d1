/*
 * Shows the end-of-hand settlement panel for four players. Callers set the winner, the pao player,
 * the win type ids, the flower count, the total bet and four ResultInfo entries, then call
 * Show(true). Show starts the activity item and a sound, and the _show coroutine turns rendering
 * on two seconds later and resets the scale, timer and music. While the panel renders, Update
 * shrinks the winner and pao badges from five times their size, and Pulse counts the 0.25-second
 * timer down. _drawWinType reveals the win types and then starts the point count-up in Update.
 * When the timer runs out, _drawButton hides the panel and calls MainLogic.OnAccountContinue.
 */
using UnityEngine;
using System.Collections;
using System;
using string_t = System.String;
using wchar_t = System.Char;
using int32_t = System.Int32;
using real_t = System.Single;
using bool_t = System.Boolean;
using size_t = System.UInt32;
using time_t = System.Double;

public class AccountDlg : MonoBehaviour
{
    /// <summary>
    /// Counted in Pulse ticks of 0.25 s, so 36 ticks make a 9-second panel, and _drawButton shows
    /// m_iTimer / 4 as whole seconds.
    /// </summary>
    private const int TOTAL_DISPLAY_TIME = 36;
    private const string_t MIN_HEAD_XML = "rtt_minhead.xml";
    private const string_t MAX_HEAD_XML = "rtt_maxhead.xml";
    /// <summary>
    /// Starting badge scale. Update lowers it by 2 per step, so 20 reaches 0 after ten steps, and
    /// _drawCell draws the badges at (5 + count) / 5 of normal size, which is 5x at the start.
    /// </summary>
    private const int MAX_SCALE_COUNT = 20;
    private Rect m_rcMain = new Rect(0, 0, 856f, 571f);
    private Rect m_rcTotalBet = new Rect(668, 248, 102, 36);
    /// <summary>
    /// Area of the win type list: two columns of 280 px and four rows of 45 px (180 / 4), filled by
    /// DrawWinType.
    /// </summary>
    private Rect m_rcWinType = new Rect(266, 48, 560, 180);
    private Rect m_rcTimer = new Rect(780, 527, 40, 30);
    private bool m_bRender = false;
    Character2 m_pCharBig = new Character2();
    public ActiveItem m_pActivity = new ActiveItem();
    private int m_iWinPlayer = -1;
    private int m_iPaoPlayer = -1;
    private int m_iFlowers = 0;
    private int m_iTotalBet = 0;
    /// <summary>
    /// Remaining ticks. Pulse decrements it, DrawWinType uses it to flip pages, and _drawWinType
    /// treats TOTAL_DISPLAY_TIME minus it as elapsed ticks.
    /// </summary>
    [HideInInspector]
    public int m_iTimer = TOTAL_DISPLAY_TIME;
    private int m_iActivityPoint = 0;

    /// <summary>
    /// One entry per table slot, drawn by _drawCell and counted up by Update; Render reads all four
    /// slots on every frame while visible.
    /// </summary>
    private ResultInfo[] m_cResult = new ResultInfo[4];

    private FontRender m_fontAccountName;
    private FontRender m_fontTimer;
    private Rect m_rcTaskPoint = new Rect(30, 0, 300, 30);
    void Start()
    {
        // Centered with a 20 px upward shift. This is computed once in Start, so later screen size
        // changes don't move the panel.
        m_rcMain.x = (Screen.width - m_rcMain.width) / 2;
        m_rcMain.y = (Screen.height - m_rcMain.height) / 2 - 20;

        m_rcTaskPoint.y = m_rcMain.height - 40;

        m_pCharBig = new Character2();

        // Four ticks per second, starting half a second after Start. The invoke keeps running
        // while the panel is hidden, but Pulse only decrements while rendering.
        this.InvokeRepeating("Pulse", 0.5f, 0.25f);

        m_fontAccountName = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 20, FontStyle.Normal, TextAnchor.MiddleCenter, new Color(250f / 255f, 210f / 255f, 0f, 1f));
        m_fontTimer = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 24, FontStyle.Bold, TextAnchor.MiddleLeft, Color.white);

        if (m_pActivity != null)
        {
            m_pActivity.m_iActivex = 358;
            m_pActivity.m_iActivey = 513;
            // These coordinates are inside the panel, because Render calls m_pActivity.Render
            // between BeginGroup and EndGroup.
            m_pActivity.Init();
        }
    }

    private System.Collections.ArrayList m_sTypeList = new System.Collections.ArrayList();
    private bool m_bShowWinLoseNumCount = false;
    private float m_fLastScaleTM = 0.0f;
    private int m_iScaleCount = 0;
    private bool m_bShowWinLoseNum = false;
    public void AddWinType(int i)
    {
        // Ids 1 to 81 are appended in call order, 82 is put first, and any other id is ignored;
        // each id selects the GUI style "AccountType" + id in DrawWinType.
        if (i >= 1 && i < 82)
            m_sTypeList.Add(i);
        else if (i == 82)
            m_sTypeList.Insert(0, i);
    }
    public void SetActivityPoint(int iPoint)
    {
        m_iActivityPoint = iPoint;
    }

    public void ClearWinType()
    {
        m_sTypeList.Clear();
    }
    public void SetWinFlowersCount(int i)
    {
        m_iFlowers = i;
    }

    public void SetTaskPoint( int total, int point )
    {
    }
    public bool IsVisiable()
    {
        return m_bRender;
    }

    public void SetTotalBet(int i)
    {
        m_iTotalBet = i;
    }
    public void SetPaoPlayer(int i)
    {
        m_iPaoPlayer = i;
        Logger.Log("PaoPlayer = " + i);
    }
    public void SetWinPlayer(int i)
    {
        m_iWinPlayer = i;
        // Loads the half-body head for that player's sex type from MainLogic's table, so i must be
        // a valid index into m_pTablePlayer.
        m_pCharBig.LoadTexture(Character2.HEAD_TYPE.HALF, (int)MainLogic.Instance().m_pTablePlayer[i].cSexType);
    }
    public int GetWinIndex()
    {
        return m_iWinPlayer;
    }
    public void SetResultInfo(int i, ResultInfo res)
    {
        // Indexes outside 0 to 3 are ignored.
        if (i >= 0 && i < 4)
            m_cResult[i] = res;
    }

    /// <summary>
    /// Fills the dialog with fixed sample data (five win types, player 2 as winner, player 0 as pao
    /// with +6000, the others -2000) and shows it.
    /// </summary>
    public void ShowForTest()
    {
        ClearWinType();
        AddWinType(10);
        AddWinType(11);
        AddWinType(12);
        AddWinType(13);
        AddWinType(14);

        SetWinFlowersCount( 2 );
        SetTotalBet(100);
        SetPaoPlayer(0);
        SetWinPlayer(2);
        ResultInfo info;
        info = new ResultInfo();
        for (int i = 0; i < 4 ; ++i)
        {
            info.indexInClient = i;
            info.name = "test" + i;
            info.iPoint = 16000;
            if( i ==0 )
            {
                info.iPointAdded = 6000;
            }
            else
            {
                info.iPointAdded = -2000;
            }

            // iPointAddedBak keeps the original change, and Update derives its per-step amount
            // from it while iPointAdded counts toward zero.
            info.iPointAddedBak = info.iPointAdded;
            
            SetResultInfo(i, info);
        }
        Show(true);
    }

    public void Show( bool_t bShow )
    {
        // The display flags and the sound counter are reset on every call, even when the render
        // state doesn't change.
        m_bShowWinLoseNumCount = false;
        m_bShowWinLoseNum = false;
        m_iPointAddSoundFlag = 0;
        if (m_bRender == bShow)
            return;

        if( bShow )
        {
            // The pending activity point is used once: it is zeroed after Begin, so a later
            // Show(true) starts the activity again only after another SetActivityPoint.
            if( m_iActivityPoint > 0 && m_pActivity != null )
            {
                m_pActivity.Begin(m_iActivityPoint, 6);
                m_iActivityPoint = 0;
            }

            // The win effect plays only when the winner index is 1; any other value, including -1,
            // plays the lose effect.
            if (m_iWinPlayer == 1)
                SoundController.Instance().PlayEffect("esound/effect/win", 1);
            else
                SoundController.Instance().PlayEffect("esound/effect/lose", 1);
            // Rendering is not switched on here but in _show, two seconds later.
            StartCoroutine("_show", bShow);
            
        }
        else
        {
			
			// Range with int bounds excludes the maximum, so this picks one of tracks 2 to 5.
			int iRand=UnityEngine.Random.Range(2,6);
			MainLogic.Instance().OnBackgroundMusicPlayer("sound/0"+iRand);


			
            StopCoroutine("OnAnimationDone");
            m_bRender = false;
        }
        
    }
    IEnumerator _show(bool_t bShow)
    {
        yield return new WaitForSeconds(2.0f);
        m_bRender = bShow;
        if (bShow)
        {
            m_iScaleCount = MAX_SCALE_COUNT;
            m_fLastScaleTM = 0.0f;
            m_iTimer = TOTAL_DISPLAY_TIME;
            SoundController.Instance().PlayMusic("sound/account", 1);
        }
    }
    void OnGUI()
    {
        // Render needs the shared skin, since every label uses its named styles.
        if (NewSkinScript.Instance() != null && NewSkinScript.Instance().m_cMainSkin != null)
        {
            GUI.skin = NewSkinScript.Instance().m_cMainSkin as GUISkin;
            Render();
        }
    }
    public void Render()
    {
        if (!m_bRender)
            return;
        GUI.depth = 50;
        GUI.BeginGroup(m_rcMain, string.Empty, "AccountBack");
        for (int i = 0; i < 4; ++i )
        {
            _drawCell(i);
        }
        // Win types wait until the badge scale animation has reached 0.
        if (m_iScaleCount == 0)
            _drawWinType();
        _drawButton();
        _drawTaskPoint();
   
        if (m_pActivity != null)
            m_pActivity.Render();

        GUI.EndGroup();

        // Drawn after EndGroup in screen coordinates, so the head can sit 40 px above the panel's
        // top edge.
        _drawWinHeadAndName();
    }

    private void _drawWinHeadAndName()
    {
        Texture tex = _getBigHeadTexture();
        if (tex != null)
        {

            GUI.DrawTexture(StandardUtil.MakeRect( m_rcMain.x + 70, m_rcMain.y - 40, tex.width, tex.height), tex);
        }
    }
    private void _drawTaskPoint()
    {
    }
    /// <summary>
    /// Each cell is a 160 x 188 group at x = 133 + 177 * i inside the panel, so slot 0 starts at
    /// 133 and slot 3 at 664.
    /// </summary>
    private void _drawCell(int i)
    {
        // The badge grows by (5 + s) / 5 and shifts left and up by half the extra size to stay
        // centered. At s = 20 the 84 x 40 pao badge becomes 420 x 200 and moves 168 px left and 80
        // px up; at s = 0 it has its normal size. All of this is integer arithmetic.
        if (m_cResult[i].indexInClient == m_iPaoPlayer)
        {
            GUI.Label(StandardUtil.MakeRect(38 - 84 * m_iScaleCount / 5 / 2 + 133 + 177 * i, 4 - 40 * m_iScaleCount / 5 / 2 + 334, 84 * (5 + m_iScaleCount) / 5, 40 * (5 + m_iScaleCount) / 5), string.Empty, "AccountFP");
        }
        else if (m_cResult[i].indexInClient == m_iWinPlayer)
        {
            // The winner badge style depends on whether the pao index lies in 0 to 4; -1 selects
            // AccountHP2.
            if (m_iPaoPlayer >= 0 && m_iPaoPlayer <= 4)
            {
                GUI.Label(StandardUtil.MakeRect(36 - 87 * m_iScaleCount / 5 / 2 + 133 + 177 * i, 1 - 46 * m_iScaleCount / 5 / 2 + 334, 87 * (5 + m_iScaleCount) / 5, 46 * (5 + m_iScaleCount) / 5), string.Empty, "AccountHP");
            }
            else
            {
                GUI.Label(StandardUtil.MakeRect(36 - 87 * m_iScaleCount / 5 / 2 + 133 + 177 * i, 1 - 46 * m_iScaleCount / 5 / 2 + 334, 87 * (5 + m_iScaleCount) / 5, 46 * (5 + m_iScaleCount) / 5), string.Empty, "AccountHP2");
            }
        }

        GUI.BeginGroup(StandardUtil.MakeRect(133 + 177 * i, 334, 160, 188), string.Empty);

        // The winner's cell uses the font's own color and the Win styles; the other cells draw
        // white text with the Lose styles.
        if (m_cResult[i].indexInClient == m_iWinPlayer)
        {
            FontRender.DrawText(StandardUtil.MakeRect(0, 52, 160, 20), m_cResult[i].name, m_fontAccountName);
            FontRender.DrawText(StandardUtil.MakeRect(0, 93, 160, 20), m_cResult[i].iPoint.ToString(), m_fontAccountName);
            // iPointAdded is the amount still to move, so this number shrinks while iPoint above
            // grows during Update's count-up.
            if (m_bShowWinLoseNum)
            {
                float fWidth = StandardUtil.CaclNumWidthStyleName(m_cResult[i].iPointAdded, "AccountWinNum", -1);
                // Sign and number are centered together. With a 60 px number, the 17 px sign
                // starts at (160 - 60 - 17) / 2 = 41.5 and the number at 58.5.
                GUI.Label(StandardUtil.MakeRect((160.0f - fWidth - 17) / 2.0f, 138, 17, 22), string.Empty, "AccountWinAdd");
                StandardUtil.DrawNumWithSingleStyleName(m_cResult[i].iPointAdded, StandardUtil.MakeRect((160.0f - fWidth - 17) / 2.0f + 17, 138, fWidth, 22), "AccountWinNum");
            }
            GUI.Label(StandardUtil.MakeRect((int)(19.0f), 79, 122, 13), string.Empty, "AccountWinLine");
            GUI.Label(StandardUtil.MakeRect((int)(19.0f), 119, 122, 13), string.Empty, "AccountWinLine");
        }
        else
        {
            FontRender.DrawText(StandardUtil.MakeRect(0, 52, 160, 20), m_cResult[i].name, Color.white, m_fontAccountName);
            FontRender.DrawText(StandardUtil.MakeRect(0, 93, 160, 20), m_cResult[i].iPoint.ToString(), Color.white, m_fontAccountName);
            if (m_bShowWinLoseNum)
            {
                float fWidth = StandardUtil.CaclNumWidthStyleName(m_cResult[i].iPointAdded, "AccountLoseNum", -1);
                // A zero change gets no minus sign and is centered on its own.
                if (m_cResult[i].iPointAdded != 0)
                {
                    GUI.Label(StandardUtil.MakeRect((160.0f - fWidth - 17) / 2.0f, 138, 17, 22), string.Empty, "AccountLoseMinus");
                    StandardUtil.DrawNumWithSingleStyleName(m_cResult[i].iPointAdded, StandardUtil.MakeRect((160.0f - fWidth - 17) / 2.0f + 17, 138, fWidth, 22), "AccountLoseNum");
                }
                else
                {
                    StandardUtil.DrawNumWithSingleStyleName(m_cResult[i].iPointAdded, StandardUtil.MakeRect((160.0f - fWidth) / 2.0f, 138, fWidth, 22), "AccountLoseNum");
                }

            }
            GUI.Label(StandardUtil.MakeRect((int)(19.0f), 79, 122, 13), string.Empty, "AccountLoseLine");
            GUI.Label(StandardUtil.MakeRect((int)(19.0f), 119, 122, 13), string.Empty, "AccountLoseLine");
        }

        GUI.EndGroup();
    }
    private void _drawWinType()
    {
        GUI.BeginGroup(m_rcWinType, string.Empty);
        // Elapsed ticks are TOTAL_DISPLAY_TIME - m_iTimer. For up to eight types, or during the
        // first 12 ticks (3 s), entry i appears once more than i + 1 ticks have passed, so entry 2
        // appears at tick 4, and DrawWinType skips indexes from 8 up. After that, a longer list is
        // drawn in full and DrawWinType pages it.
        if (m_sTypeList.Count <= 8 || TOTAL_DISPLAY_TIME - m_iTimer <= 12)
        {
            for (int i = 0; i < m_sTypeList.Count; ++i)
            {
                if ((TOTAL_DISPLAY_TIME - m_iTimer) > i + 1)
                    DrawWinType(i, (int)m_sTypeList[i], m_iFlowers, false);
            }
        }
        else
        {
            for (int i = 0; i < m_sTypeList.Count; ++i)
            {
                DrawWinType(i, (int)m_sTypeList[i], m_iFlowers, true);
            }
        }

        // Once more than count + 2 ticks have passed (8 ticks, or 2 s, for five types), the
        // numbers appear, and 1.5 s later _showWinLoseCount starts the count-up. The flag check
        // stops the coroutine from starting again on later frames.
        if ((TOTAL_DISPLAY_TIME - m_iTimer) > (m_sTypeList.Count + 2) && m_bShowWinLoseNum == false )
        {
            m_bShowWinLoseNum = true;
            StartCoroutine("_showWinLoseCount");
        }

        GUI.EndGroup();
        // The total bet is drawn after EndGroup, in panel coordinates.
        StandardUtil.DrawNumWithStyleName(m_iTotalBet, m_rcTotalBet, "AccountTotalNum");
    }
    private IEnumerator _showWinLoseCount()
    {
        yield return new WaitForSeconds(1.5f);
        m_bShowWinLoseNumCount = true;
        // Seeds the count-up clock. Update advances it by 0.04 per step instead of reading
        // Time.time, so steps missed on slow frames are made up on later frames.
        m_fLastAddTM = Time.time;
    }

    private void _drawButton()
    {
        // Whole seconds left: 36 / 4 = 9 at the start. The -1 that Pulse sets shows as 0, because
        // integer division truncates toward zero.
        FontRender.DrawText(m_rcTimer, (m_iTimer / 4).ToString(), m_fontTimer);
        // Timing out hides the panel, which also picks a background track, and then tells
        // MainLogic to continue.
        if (m_iTimer <= 0)
        {
            Show(false);
            MainLogic _pkLogic = MainLogic.Instance();
            _pkLogic.OnAccountContinue();
            return;
        }
    }
    Texture _getBigHeadTexture()
    {
        if (m_pCharBig != null)
        {
            return m_pCharBig.GetTexture();
        }
        return null;
    }
    void _drawTexture(Rect rect, Texture tex)
    {
        Rect newRect = new Rect(rect.x + (rect.width - tex.width) / 2, rect.y + (rect.height - tex.height) / 2, rect.width, rect.height);
        GUI.DrawTexture(newRect, tex);
    }

    public void SetTimerValue(int iTimeValue)
    {
        m_iTimer = iTimeValue;
    }

    int m_iPointAddSoundFlag = 0;
    void DrawWinType(int index, int id, int flowers, bool change_page)
    {
        if (!change_page && index >= 8)
            return;
        // Two items per row: even indexes go on the left and odd ones at x = 280. The row is index
        // / 2, and each row is 45 px high.
        Rect rect = new Rect(0, 0, 257, 41);
        if (index % 2 == 1)
        {
            rect.x = m_rcWinType.width / 2;
        }
        int offset = 0;
        // For lists longer than eight, paging shifts rows up by four, so items 8 to 15 take rows 0
        // to 3. The page flips every second because m_iTimer / 4 changes every four ticks, and an
        // even value shows the first page: m_iTimer 20 gives 5 and the second page, 16 gives 4 and
        // the first. Rows of the other page land outside the 180 px group.
        if (m_sTypeList.Count > 8 && change_page )
        {
            offset = 4;
        }
        if (m_iTimer / 4 % 2 == 0)
        {
            offset = 0;
        }
        rect.y = m_rcWinType.height / 4 * (index / 2 - offset);
        
        GUI.Label(rect, string.Empty, "AccountType" + id);
        // Id 81 also shows the flower count to the right of its label.
        if (id == 81)
        {
            rect.x += 160;
            rect.width = 70;
            StandardUtil.DrawNumWithSingleStyleName(flowers, rect, "AccountBuHuaNum");
        }
    }

    private float m_fLastAddTM;
    public void Update()
    {
        if (!m_bRender)
            return;
        if (m_pActivity != null)
            m_pActivity.Update();

        // Each step of at least 0.03 s lowers the badge scale by 2, and the effect plays at 10,
        // halfway through.
        if (Time.time - m_fLastScaleTM >= 0.03 && m_iScaleCount > 0)
        {
            m_iScaleCount -= 2;
            m_fLastScaleTM = Time.time;
            if( m_iScaleCount == 10 )
            {
                SoundController.Instance().PlayEffect("esound/effect/js", 1);
            }
        }

        if (!m_bShowWinLoseNumCount)
            return;
        // Each 0.04 s step moves 1/30 of the original change, and at least one point, from the
        // pending amount into the score. For example, 6000 moves 200 per step and finishes in 30
        // steps. The last step is clamped to what is left.
        if (Time.time - m_fLastAddTM > 0.04f)
        {
            m_fLastAddTM += 0.04f;
            bool_t bFound = false;
            for (int i = 0; i < 4; ++i)
            {
                if (m_cResult[i].iPointAdded != 0)
                {
                    if (m_cResult[i].iPointAddedBak > 0)
                    {
                        // For a positive change the step is one thirtieth and at least 1: 6000
                        // gives 200 and 20 gives 1, so a change under 30 moves one point per step.
                        int iAdd = Math.Max(1, m_cResult[i].iPointAddedBak / 30);
                        if ((m_cResult[i].iPointAdded < iAdd && m_cResult[i].iPointAdded > 0)
                           || (m_cResult[i].iPointAdded > iAdd && m_cResult[i].iPointAdded < 0))
                        {
                            iAdd = m_cResult[i].iPointAdded;
                        }
                        m_cResult[i].iPointAdded -= iAdd;
                        m_cResult[i].iPoint += iAdd;
                        bFound = true;
                    }
                    else if (m_cResult[i].iPointAddedBak < 0)
                    {
                        // For a negative change the step is Math.Min(-1, bak / 30), so -2000 gives
                        // -66 because integer division truncates toward zero, and that step is
                        // added to both iPointAdded and iPoint.
                        int iAdd = Math.Min(-1, m_cResult[i].iPointAddedBak / 30);
                        if ((-m_cResult[i].iPointAdded < iAdd && -m_cResult[i].iPointAdded > 0)
                            || (-m_cResult[i].iPointAdded > iAdd && -m_cResult[i].iPointAdded < 0))
                        {
                            iAdd = -m_cResult[i].iPointAdded;
                        }
                        m_cResult[i].iPointAdded += iAdd;
                        m_cResult[i].iPoint += iAdd;
                        bFound = true;
                    }
                }
            }
            // The count sound plays on every other step that moved any score (steps 1, 3, 5 and so
            // on), counting from the last Show call.
            if (bFound)
            {
                m_iPointAddSoundFlag++;
                if( m_iPointAddSoundFlag % 2 == 1 )
                    SoundController.Instance().PlayEffect("esound/effect/num_count", 1);
            }
        }
    }
    /// <summary>
    /// Called every 0.25 s by InvokeRepeating. The jump from 2 to -1 skips the last two ticks, so
    /// from 36 the timer runs out after 34 ticks (8.5 s), and _drawButton then closes the panel.
    /// </summary>
    public void Pulse()
    {
        if( m_bRender && m_iTimer > 0 )
            --m_iTimer;

        if (m_iTimer == 2)
        {
            m_iTimer = -1;
        }
    }



}
