/*
 * Shows one player's info panel with Unity IMGUI, slides it between screen positions, and can show
 * a zooming tag badge. OnStart fills three static four-entry position tables from the screen size:
 * off-screen, resting and special. It must run before SetPlayerIndex or Update, because
 * _interplotePosition reads m_oriPoint.Length. Each frame, Update moves m_fMoveProgress in 0.04 s
 * ticks and lerps m_rcWindow between two tables, which m_iState picks. SwitchSpecialStatus enters
 * state 1 or 2 and starts a timer. When the timer ends the panel moves back, fires the stored
 * callback once, and 2 s later resets to state 0 and hides.
 */
using UnityEngine;

public class PlayerInfoDlg
{
    /// <summary>
    /// Panel size in pixels, used for centring and for off-screen offsets; for example, a left
    /// off-screen x of -227 places the panel just past the left edge.
    /// </summary>
    private const int INFODLG_WIDTH = 227;
    private const int INFODLG_HEIGHT = 123;

    private int m_strPoint = 0;
    private int m_iLevel = -1;
    /// <summary>
    /// 0 is the common state (the only one where NeedCheckMouse is true); 1 and 2 are special
    /// states from SwitchSpecialStatus that pick the lerp endpoints and the timer length.
    /// </summary>
    private int m_iState = 0;
    private bool m_bShow = false;
    /// <summary>
    /// Set by _switchOffSpecialStatus, so that when the backward move reaches 0, Update fires the
    /// callback and starts the 2 s reset instead of hiding at once.
    /// </summary>
    private bool m_bChangeToCommon = false;
    private Character2 m_pCharacter = null;
    private float m_fSwitchOffTime = 0f;
    private bool m_bNeedCheckSwitchOff = false;
    private bool m_bTimerOn = false;
    private float m_fLastMoveTime = 0f;
    /// <summary>
    /// Interpolation factor from 0 (first endpoint) to 1 (second endpoint); m_iMoveDir is -1, 0 or
    /// +1.
    /// </summary>
    private float m_fMoveProgress = 0f;
    private int m_iMoveDir = 0;
    private float m_fSpecialStartTime = 0f;

    public delegate void CallBackFunType();

    /// <summary>
    /// Static, so every instance shares these tables and each OnStart call rebuilds them. Entries 0
    /// to 3 are left, bottom, right and top.
    /// </summary>
    private static Vector2[] m_oriPoint = null;
    private static Vector2[] m_targetPoint = null;
    private static Vector2[] m_specialPoint = null;

    private float m_fLastScaleTime = 0f;
    /// <summary>
    /// Multiplier on the tag badge size; it starts at 5 and shrinks to 1, and m_bScaleOver marks
    /// that it has finished.
    /// </summary>
    private float m_fScaleProgress = 1.0f;
    private bool m_bScaleOver = true;
    private bool m_bPlaySounded = false;

    private string m_strName = string.Empty;
    private string m_strTreasure = string.Empty;
    private string m_strTag = string.Empty;

    private Rect m_rcWindow = new Rect(0, 0, 227, 123);
    private int m_iPlayerIndex = -1;

    private Color m_cColorPoint = new Color(1.0f, 0.0f, 0.69411767f, 1.0f);

    private CallBackFunType _callback = null;
    private Vector2 m_curPoint = new Vector2();

    private FontRender m_fontInfo = null;
    public PlayerInfoDlg()
    {

    }

    public void Update()
    {
        // Indexes 0 to 3 pick a screen edge from the position tables built in OnStart. Index 4
        // passes this check but has no entry in those four-entry tables, so no position is
        // interpolated for it.
        if (m_iPlayerIndex < 0 || m_iPlayerIndex > 4)
        {
            return;
        }

        // State 2 waits 6 s and state 1 waits 4 s after SwitchSpecialStatus; the timer then starts
        // the backward move.
        if (m_bTimerOn)
        {
            if (m_iState == 2 && (Time.time - m_fSpecialStartTime) >= 6.0f)
            {
                m_bTimerOn = false;
                _switchOffSpecialStatus();
            }
            else if (m_iState == 1 && (Time.time - m_fSpecialStartTime) >= 4.0f)
            {
                m_bTimerOn = false;
                _switchOffSpecialStatus();
            }
        }

        // Moves on a fixed 0.04 s cadence, independent of frame rate. A step of 1.04 crosses the
        // whole range in one tick.
        if (m_iMoveDir != 0 && (Time.time - m_fLastMoveTime) >= 0.04f)
        {
            m_fLastMoveTime = Time.time;
            if (m_iMoveDir > 0)
            {
                m_fMoveProgress += 1.04f;
                if (m_fMoveProgress >= 1.0f)
                {
                    m_fMoveProgress = 1.0f;
                    m_iMoveDir = 0;

                    // Reaching the special point in state 2 starts the tag zoom at 5x.
                    if (m_iState == 2)
                    {
                        m_bScaleOver = false;
                        m_bPlaySounded = false;
                        m_fScaleProgress = 5.0f;
                        m_fLastScaleTime = Time.time;
                    }
                }
                _interplotePosition();
            }
            else if (m_iMoveDir < 0)
            {
                if (m_iState == 1)
                {
                    // State 1 moves back slowly: from 1.0, eight ticks leave 0.04 and the ninth
                    // clamps to 0, taking about 0.36 s.
                    m_fMoveProgress -= 0.12f;
                }
                else
                {
                    m_fMoveProgress -= 1.04f;
                }
                if (m_fMoveProgress <= 0.0f)
                {
                    m_fMoveProgress = 0.0f;
                    m_iMoveDir = 0;

                    if (m_bChangeToCommon)
                    {
                        m_bChangeToCommon = false;
                        m_fSwitchOffTime = Time.time;
                        m_bNeedCheckSwitchOff = true;

                        if (_callback != null)
                        {
                            // The callback is cleared before it is invoked, so it runs once, and a
                            // new callback set during the call is kept.
                            CallBackFunType callback = _callback;
                            _callback = null;
                            callback();
                        }
                    }
                    else
                    {
                        Show(false);
                    }
                }
                _interplotePosition();
            }
        }

        // The badge shrinks by 0.5 per tick, from 5 to 1 in 8 ticks; the sound plays on the fourth
        // tick, when the scale reaches 3.0.
        if (!m_bScaleOver && m_fScaleProgress > 1.0f && (Time.time - m_fLastScaleTime) >= 0.04f)
        {
            m_fLastScaleTime = Time.time;
            m_fScaleProgress -= 0.5f;
            if (m_fScaleProgress <= 1.0f)
            {
                m_fScaleProgress = 1.0f;
                m_bScaleOver = true;
            }

            if (!m_bPlaySounded && m_fScaleProgress <= 3.0f)
            {
                m_bPlaySounded = true;
                SoundController.Instance().PlayEffect("esound/effect/js", 1);
            }
        }

        // Two seconds after the callback, the panel drops to state 0 at progress 0. On the next
        // tick Back clamps the progress to 0 and the lerp puts the panel at its off-screen point.
        if (m_bNeedCheckSwitchOff && (Time.time - m_fSwitchOffTime) > 2.0f)
        {
            m_fSwitchOffTime = 0.0f;
            m_bNeedCheckSwitchOff = false;
            m_fMoveProgress = 0.0f;
            m_iState = 0;

            Back();
            Show(false);

            Logger.Log("SwitchSpecialStatus[" + m_iPlayerIndex + "](off)");
        }
    }

    public bool NeedCheckMouse()
    {
        return m_iState == 0;
    }

    public void Back()
    {
        m_iMoveDir = -1;
    }

    public void Forward()
    {
        m_iMoveDir = 1;
    }

    /// <summary>
    /// True only when stopped and past the halfway point.
    /// </summary>
    public bool IsForwarded()
    {
        return m_iMoveDir == 0 && m_fMoveProgress > 0.5f;
    }

    public bool IsStatic()
    {
        return m_iMoveDir == 0;
    }

    /// <summary>
    /// Integer division applies here. For a 1280x720 screen, the left entries are x=-227, x=22 and
    /// x=640-120-227=293, each at y=(720-123)/2-20=278.
    /// </summary>
    public void OnStart(int mask)
    {
        m_oriPoint = new Vector2[] {
            new Vector2(-INFODLG_WIDTH, (Screen.height - INFODLG_HEIGHT)/2 - 20),		//左边
			new Vector2((Screen.width - INFODLG_WIDTH)/2, Screen.height),				//下边
			new Vector2(Screen.width, (Screen.height - INFODLG_HEIGHT)/2 - 20),			//右边
			new Vector2((Screen.width - INFODLG_WIDTH)/2, -INFODLG_HEIGHT),				//上边
        };

        m_targetPoint = new Vector2[] {
            new Vector2(22, (Screen.height - INFODLG_HEIGHT)/2 - 20),			        //左边
			new Vector2((Screen.width - INFODLG_WIDTH)/2, Screen.height/2 + 160),		//下边
			new Vector2(Screen.width - INFODLG_WIDTH - 22, (Screen.height - INFODLG_HEIGHT)/2 - 20),	//右边
			new Vector2((Screen.width - INFODLG_WIDTH)/2, 22),			                //上边
        };

        m_specialPoint = new Vector2[] {
            new Vector2(Screen.width/2 - 120 - INFODLG_WIDTH, (Screen.height - INFODLG_HEIGHT)/2 - 20),	//左边
			new Vector2((Screen.width - INFODLG_WIDTH)/2, Screen.height/2 + 70),							//下边
			new Vector2(Screen.width/2 + 120, (Screen.height - INFODLG_HEIGHT)/2 - 20),					//右边
			new Vector2((Screen.width - INFODLG_WIDTH)/2, Screen.height/2 - INFODLG_HEIGHT - 120),		//上边
        };

        m_fontInfo = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 13, FontStyle.Normal, TextAnchor.UpperLeft, new Color(0.0078431377f, 0.84313726f, 0.91764706f, 1.0f));
    }

    public void SetCharacter(Character2 pchar)
    {
        m_pCharacter = pchar;
    }

    public void SetPosition(Vector2 v)
    {
        m_rcWindow.x = v.x;
        m_rcWindow.y = v.y;
    }

    public void SetPlayerName(string name)
    {
        m_strName = name;
    }

    public void SwitchSpecialStatus(int rank, bool passed, bool bFinal, bool bShowTag, int state)
    {
        SwitchSpecialStatus(rank, passed, bFinal, bShowTag, state, null);
    }


    /// <summary>
    /// For index 4 it also calls MainLogic's LockDelayMsg(false).
    /// </summary>
    private void _switchOffSpecialStatus()
    {
        m_bChangeToCommon = true;
        m_iMoveDir = -1;

        if (m_iPlayerIndex == 4)
        {
            MainLogic.Instance().LockDelayMsg(false);
        }
    }

    /// <summary>
    /// When bShowTag is set, a non-final round picks the pass or fail style, and a final round
    /// picks "PlayerInfoNO"+rank for ranks 0 to 4; otherwise there is no tag. The state is stored
    /// before checking; a value outside 1..2 reports an error and returns without showing.
    /// </summary>
    public void SwitchSpecialStatus(int rank, bool passed, bool bFinal, bool bShowTag, int state, CallBackFunType _call)
    {
        m_bTimerOn = true;
        m_strTag = string.Empty;
        if (bShowTag)
        {
            if (!bFinal)
            {
                if (passed)
                {
                    m_strTag = "PlayerInfoPass";
                }
                else
                {
                    m_strTag = "PlayerInfoFail";
                }
            }
            else if (rank >= 0 && rank <= 4)
            {
                m_strTag = "PlayerInfoNO" + rank;
            }
        }

        m_iState = state;

        if (state <= 0 || state > 2)
        {
            MessageBox.Instance().ShowCommonError("0x100003", state.ToString());
            return;
        }


        Show(true);
        m_fSpecialStartTime = Time.time;
        m_iMoveDir = 1;
        // Progress starts at 1 with the direction set to +1, so the next tick clamps at once and
        // the panel appears at the special point rather than sliding in.
        m_fMoveProgress = 1.0f;
        _callback = _call;
        // Cancels any pending 2 s reset from an earlier status, so it cannot hide this one.
        m_bNeedCheckSwitchOff = false;

        Logger.Log("SwitchSpecialStatus[" + m_iPlayerIndex + "](" + rank + ", " + passed + ", " + bFinal + ", " + bShowTag + ", " + state + ", " + _call + ")");
    }

    /// <summary>
    /// State 2 lerps from off-screen to special, state 1 from resting to special, and state 0 from
    /// off-screen to resting.
    /// </summary>
    private void _interplotePosition()
    {
        if (m_iPlayerIndex < 0 || m_iPlayerIndex >= m_oriPoint.Length)
        {
            return;
        }

        if (m_iState == 2)
        {
            m_curPoint = Vector2.Lerp(m_oriPoint[m_iPlayerIndex], m_specialPoint[m_iPlayerIndex], m_fMoveProgress);
        }
        else if (m_iState == 1)
        {
            m_curPoint = Vector2.Lerp(m_targetPoint[m_iPlayerIndex], m_specialPoint[m_iPlayerIndex], m_fMoveProgress);
        }
        else
        {
            m_curPoint = Vector2.Lerp(m_oriPoint[m_iPlayerIndex], m_targetPoint[m_iPlayerIndex], m_fMoveProgress);
        }

        m_rcWindow.x = m_curPoint.x;
        m_rcWindow.y = m_curPoint.y;
    }

    /// <summary>
    /// Repositions at once. Index 4 is accepted, but the length check in _interplotePosition leaves
    /// its position unchanged.
    /// </summary>
    public void SetPlayerIndex(int i)
    {
        if (i < 0 || i > 4)
        {
            return;
        }

        m_iPlayerIndex = i;
        _interplotePosition();
    }

    public void SetPlayerPoint(int point)
    {
        m_strPoint = point;
    }

    public void SetPlayerTreasure(string treasure)
    {
        m_strTreasure = treasure;
    }

    public void SetPlayerLevel(int level)
    {
        m_iLevel = level;
    }

    public void SetPlayerAchieve(string achieve)
    {
    }

    public void Show(bool bShow)
    {
        if (m_iPlayerIndex < 0 || m_iPlayerIndex > 4)
        {
            return;
        }
        if (bShow == m_bShow)
        {
            return;
        }

        m_bShow = bShow;
    }


    /// <summary>
    /// Draws name, level, treasure and point as text at x=140, in rows 27 px apart, relative to the
    /// current GUI group.
    /// </summary>
    private void DoNothing()
    {
        FontRender.DrawText(StandardUtil.MakeRect(140, 13.0f, m_rcWindow.width - 140f, 15.0f), m_strName, m_fontInfo);
        FontRender.DrawText(StandardUtil.MakeRect(140, 40f, m_rcWindow.width - 140f, 15.0f), m_iLevel.ToString(), m_fontInfo);
        FontRender.DrawText(StandardUtil.MakeRect(140, 67f, m_rcWindow.width - 140f, 15.0f), m_strTreasure, m_fontInfo);
        FontRender.DrawText(StandardUtil.MakeRect(140, 94f, m_rcWindow.width - 140f, 15.0f), m_strPoint.ToString(), m_cColorPoint, m_fontInfo);
    }

    /// <summary>
    /// Drawing inside the group at m_rcWindow makes the inner rects relative to the panel. The tag
    /// is drawn after EndGroup, in screen coordinates.
    /// </summary>
    public void Render()
    {
        if (!m_bShow)
        {
            return;
        }

        GUI.BeginGroup(m_rcWindow, string.Empty, "PlayerInfo");

        Texture texture = _getHeaderTex();
        if (texture != null)
        {
            GUI.DrawTexture(StandardUtil.MakeRect(6, 7.0f, 77.0f, 108.0f), texture);
        }

        GUI.Label(StandardUtil.MakeRect(100, 22f, 98f, 41f), string.Empty, "PlayerInfoSide" + m_iPlayerIndex);

        StandardUtil.DrawNumWithSingleStyleName(m_strPoint, StandardUtil.MakeRect(143, 87f, m_rcWindow.width - 140f, 15.0f), "PlayerInfoNum", -1, -1);

        GUI.EndGroup();

        if (m_iState == 2 && m_strTag != string.Empty)
        {
            // The badge is 101x69 times the scale and centred on (x+50, y+height-35). At scale 1
            // its top-left is (x-0.5, y+53.5); at scale 5 it is 505x345.
            GUI.Label(StandardUtil.MakeRect(m_rcWindow.x + 50 - (101 * m_fScaleProgress) / 2.0f, m_rcWindow.y + m_rcWindow.height - 35 - (69 * m_fScaleProgress) / 2.0f, 101 * m_fScaleProgress, 69 * m_fScaleProgress), string.Empty, m_strTag);
        }
    }

    private Texture _getHeaderTex()
    {
        if (m_pCharacter != null)
        {
            return m_pCharacter.GetTexture();
        }

        return null;
    }
}
