/*
 * Shows a player's profile page inside the role dialog. Setters store the nickname, level,
 * experience, currencies and rates, SetRect lays out fixed positions, and Render draws them on
 * every GUI pass inside the page's group. The experience bar fill is recomputed from current over
 * total experience whenever either setter accepts a value. The clear-rate buttons do not act
 * directly: a click records which rate was chosen and opens a confirmation box, and only the
 * confirm handler passes that choice to the callback given to SetOnClickRateFunc. SetRect must run
 * before Render, since until then most layout rects are zero-sized.
 */
using UnityEngine;

public class RoleDlgPage_Role : RoleDlgPage
{
    /// <summary>
    /// Resets every counter to zero, including total experience, which overrides its field
    /// initializer of 1000 because initializers run before this body. It then styles the experience
    /// bar and builds the bold 15-pt left-aligned font used for the nickname.
    /// </summary>
    public RoleDlgPage_Role(RoleDlg dlg, int i)
        : base(dlg, i)
    {
        m_pRoleDlg = dlg;

        m_strNickName = string.Empty;
        m_rcNickName = new Rect();

        m_iLevel = 0;

        m_iTotalExp = 0;
        m_iSecondMoney = 0;
        m_iTaskPoint = 0;

        m_iOnlineHour = 0;
        m_iOnlineMinu = 0;
        m_iOnlineDay = 0;

        m_iLastYear = 0;
        m_iLastMonth = 0;
        m_iLastDay = 0;

        m_pExpBar = new ProgressBar();
        m_pExpBar.SetProgressBarStyle("ROLEDLG_PROGRESS");
        m_pExpBar.Show(true);

        SetCurPower(1000);

        SetCurExp(0);

        // 创建字体

        m_fontRoleDlg = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 15, FontStyle.Bold, TextAnchor.MiddleLeft, Color.black);
    }

    /// <summary>
    /// Receives true when the send rate should be cleared and false for the receive rate.
    /// </summary>
    public delegate void ONCLICKCLEARRATE(bool bSendRate);

    public void SetOnClickRateFunc(ONCLICKCLEARRATE p)
    {
        m_pOnClickRate = p;
    }

    public void SetOnline(int day, int hour, int minu)
    {
        m_iOnlineDay = day;
        m_iOnlineHour = hour;
        m_iOnlineMinu = minu;
    }

    public void SetLastLogin(int year, int month, int day)
    {
        m_iLastYear = year;
        m_iLastMonth = month;
        m_iLastDay = day;
    }

    /// <summary>
    /// These positions are relative to the page group opened in Render, so they ignore the rect
    /// passed here. The slash and total experience rects are only starting points, because Render
    /// moves them on every pass.
    /// </summary>
    public override void SetRect(Rect rect)
    {
        base.SetRect(rect);

        m_rcNickName = new Rect(127, 45, 100, 20);
        m_rcLevel = new Rect(127, 84, 30, 14);

        // for the exp bar
        m_rcCurExp = new Rect(127, 120, 30, 14);
        m_rcExpSplash = new Rect(157, 120, 10, 14);
        m_rcTotalExp = new Rect(164, 120, 40, 14);

        m_rcAchieve = new Rect(127, 155, 40, 14);
        m_rcMoney = new Rect(127, 189, 40, 14);
        m_rcSendRate = new Rect(127, 226, 40, 14);
        m_rcRecvRate = new Rect(127, 261, 40, 14);

        m_rcBtnExchange = new Rect(210, 182, 58, 30);
        m_rcMDGet = new Rect(210, 148, 58, 30);
        m_rcBtnClearSendRate = new Rect(210, 217, 58, 30);
        m_rcBtnClearRecvRate = new Rect(210, 252, 58, 30);

        m_pExpBar.SetWindowRect(StandardUtil.MakeRect(233, 124, 70, 7));

        // 在线时间

        m_rcOnlineHour = new Rect(193, 299, 20, 14);
        m_rcOnlineMinu = new Rect(249, 299, 20, 14);
        m_rcOnlineDay = new Rect(144, 299, 30, 14);

        // 上次登入时间

        m_rcLastYear = new Rect(175, 326, 40, 14);
        m_rcLastMonth = new Rect(225, 326, 20, 14);
        m_rcLastDay = new Rect(255, 326, 20, 14);
    }

    public void SetSendRate(int iSendRate)
    {
        m_iSendRate = iSendRate;
    }

    public void SetRecvRate(int iRecvRate)
    {
        m_iRecvRate = iRecvRate;
    }

    public void SetNickName(string name)
    {
        m_strNickName = name;
    }

    //设置CULR的精力值
    public void SetCurPower(int i)
    {
        if (i < 0)
        {
            i = 0;
        }
        else if (i > 1000)
        {
            i = 1000;
        }
    }

    /// <summary>
    /// Negative values are ignored; otherwise the bar fill becomes current over total, e.g. 250 of
    /// 1000 gives 0.25.
    /// </summary>
    public void SetCurExp(int i)
    {
        if (i < 0)
        {
            return;
        }
        m_iCurExp = i;
        m_pExpBar.SetProgress((float)m_iCurExp / (float)m_iTotalExp);
    }

    /// <summary>
    /// Uses the same guard and ratio as SetCurExp, with the stored current experience, so the two
    /// setters may be called in either order.
    /// </summary>
    public void SetTotalExp(int i)
    {
        if (i < 0)
        {
            return;
        }
        m_iTotalExp = i;
        m_pExpBar.SetProgress((float)m_iCurExp / (float)m_iTotalExp);
    }

    public void SetLevel(int i)
    {
        if (i < 0)
        {
            return;
        }
        m_iLevel = i;
    }

    /// <summary>
    /// Read from AppInfo on each access rather than stored on the page.
    /// </summary>
    public int FirsetMoney
    {
        get
        {
            return AppInfo.iGCMoney;
        }
    }

    public void SetSecondMoney(int i)
    {
        m_iSecondMoney = i;
    }

    public int GetSecondMoney()
    {
        return m_iSecondMoney;
    }

    public void SetTaskPoint(int i)
    {
        m_iTaskPoint = i;
    }

    public int GetTaskPoint()
    {
        return m_iTaskPoint;
    }

    public void SetAchieveName(string str)
    {
    }

    public override void Render()
    {
        GUI.BeginGroup(m_rcPageBack, string.Empty, "ROLEDLG_PAGE_BACK" + m_iIndex);       // 框架

        FontRender.DrawText(m_rcNickName, m_strNickName, m_fontRoleDlg);

        if (m_iLevel >= 0)
        {
            StandardUtil.DrawNumWithStyleName(m_iLevel, m_rcLevel, "ROLEDLG_NUM");
        }

        // The current value is drawn first and its width is returned, so the slash and the total
        // can follow it. With the current rect at x 127 and a width of 24, the slash lands at 151
        // and the total at 161.
        float x = StandardUtil.DrawNumWithStyleName(m_iCurExp, m_rcCurExp, "ROLEDLG_NUM");

        m_rcExpSplash.x = m_rcCurExp.x + x;
        GUI.Label(m_rcExpSplash, string.Empty, "ROLEDLG_SPLASH");
        x += m_rcExpSplash.width;

        m_rcTotalExp.x = m_rcExpSplash.x + m_rcExpSplash.width;
        StandardUtil.DrawNumWithStyleName(m_iTotalExp, m_rcTotalExp, "ROLEDLG_NUM");

        StandardUtil.DrawNumWithStyleName(FirsetMoney, m_rcMoney, "ROLEDLG_NUM");
        StandardUtil.DrawNumWithStyleName(m_iSecondMoney, m_rcAchieve, "ROLEDLG_NUM");

        StandardUtil.DrawNumWithStyleName(m_iSendRate, m_rcSendRate, "ROLEDLG_NUM");
        StandardUtil.DrawNumWithStyleName(m_iRecvRate, m_rcRecvRate, "ROLEDLG_NUM");

        // Buttons are enabled only while exchange is allowed. When it is not, each button carries
        // the "exchange" tooltip content, which triggers the tip drawn after the group closes.
        GUI.enabled = m_bEnableExchange;
        if (GUI.Button(m_rcBtnExchange, !m_bEnableExchange ? TIPS_CONTENT : NULL_CONTENT, "ROLEDLG_BTN_EXCHANGE"))
        {
            m_pRoleDlg.GetMainUI().OnBtnExchange();
        }

        if (GUI.Button(m_rcMDGet, !m_bEnableExchange ?  TIPS_CONTENT : NULL_CONTENT, "ROLEDLG_BTN_MDGET"))
        {
            m_pRoleDlg.OnMDGet();
        }

        // Each clear button also needs a positive rate, so a rate of zero or below cannot be
        // cleared.
        GUI.enabled = m_bEnableExchange && m_iSendRate > 0;
        if (GUI.Button(m_rcBtnClearSendRate, !m_bEnableExchange ? TIPS_CONTENT : NULL_CONTENT, "ROLEDLG_BTN_CLEAR"))
        {
            OnBtnClearRate(true);
        }

        GUI.enabled = m_bEnableExchange && m_iRecvRate > 0;
        if (GUI.Button(m_rcBtnClearRecvRate, !m_bEnableExchange ? TIPS_CONTENT : NULL_CONTENT, "ROLEDLG_BTN_CLEAR"))
        {
            OnBtnClearRate(false);
        }

        GUI.enabled = m_bEnableChangeName;

        // Re-enables the GUI before the bar and date drawing so that a disabled state left by the
        // buttons does not carry over.
        GUI.enabled = true;

        m_pExpBar.Render();

        _drawDate(m_iOnlineDay, m_rcOnlineDay, m_iOnlineHour, m_rcOnlineHour, m_iOnlineMinu, m_rcOnlineMinu);

        _drawLastLogin(m_iLastYear, m_rcLastYear, m_iLastMonth, m_rcLastMonth, m_iLastDay, m_rcLastDay);

        GUI.EndGroup();

        // This tip is drawn after EndGroup, so the page's own offset is added back. The 175×63 tip
        // sits directly above the exchange button and is centred on it, starting (58 − 175) / 2 =
        // −58.5 px from the button's left edge.
        if (GUI.tooltip != null && GUI.tooltip == "exchange")
        {
            GUI.tooltip = null;
            GUI.Label(StandardUtil.MakeRect(m_rcPageBack.x + m_rcBtnExchange.x + (m_rcBtnExchange.width - 175) / 2, m_rcPageBack.y + m_rcBtnExchange.y - 63, 175, 63), string.Empty, "ROLEDLG_EXCHANGE_TIPS");
        }
    }

    /// <summary>
    /// Records which rate was requested, because the confirmation arrives later through a callback
    /// that takes no arguments; cancelling goes to MessageBox.NullCallBack.
    /// </summary>
    private void OnBtnClearRate(bool bIfSend)
    {
        m_bIfClearSendRate = bIfSend;
        MessageBox.Instance().Show("您确定要清除" + (bIfSend ? "赠送额度吗?" : "救济额度吗?"), OnConfirmClearRate, MessageBox.NullCallBack);
    }

    /// <summary>
    /// Passes on the recorded choice only if a callback was registered; otherwise confirming does
    /// nothing.
    /// </summary>
    private void OnConfirmClearRate()
    {
        if (m_pOnClickRate != null)
        {
            m_pOnClickRate(m_bIfClearSendRate);
        }
    }

    private int m_iTotalExp = 1000;
    private int m_iSecondMoney;
    private int m_iTaskPoint;

    public bool m_bEnableExchange = true;
    public bool m_bEnableChangeName = true;

    private int m_iSendRate;
    private int m_iRecvRate;

    private string m_strNickName;
    private int m_iLevel;
    private int m_iCurExp;

    private int m_iOnlineHour;
    private int m_iOnlineMinu;
    private int m_iOnlineDay;

    private int m_iLastYear;
    private int m_iLastMonth;
    private int m_iLastDay;

    private bool m_bIfClearSendRate;

    private ONCLICKCLEARRATE m_pOnClickRate;
    private RoleDlg m_pRoleDlg;

    protected ProgressBar m_pExpBar;
    /// <summary>
    /// Empty text with the "exchange" tooltip, which Render matches by name; NULL_CONTENT carries
    /// no tooltip.
    /// </summary>
    private GUIContent TIPS_CONTENT = new GUIContent(string.Empty, "exchange");
    private GUIContent NULL_CONTENT = new GUIContent(string.Empty, null);

    // 姓名
    private Rect m_rcNickName;

    // 等级
    private Rect m_rcLevel;

    // 经验值
    private Rect m_rcCurExp;
    private Rect m_rcExpBar;
    private Rect m_rcTotalExp;

    // 麻将币
    private Rect m_rcMoney;

    // 奖券
    private Rect m_rcAchieve;

    // 赠送比例
    private Rect m_rcSendRate;

    // 救济比例
    private Rect m_rcRecvRate;

    // 经验值分割线
    private Rect m_rcExpSplash;
    // 代表精力的，已经被抹掉的图片
    private Rect m_rcPowerSplash;

    // 领取
    private Rect m_rcMDGet;

    // 兑换
    private Rect m_rcBtnExchange;

    // 清空按钮
    private Rect m_rcBtnClearSendRate;
    private Rect m_rcBtnClearRecvRate;

    // 在线时间

    private Rect m_rcOnlineHour;
    private Rect m_rcOnlineMinu;
    private Rect m_rcOnlineDay;

    // 上次登入时间

    private Rect m_rcLastYear;
    private Rect m_rcLastMonth;
    private Rect m_rcLastDay;

    private FontRender m_fontRoleDlg;

    private void _drawDate(int day, Rect rcDay, int hour, Rect rcHour, int minu, Rect rcMinu)
    {
    }

    private void _drawLastLogin(int year, Rect rcYear, int month, Rect rcMonth, int day, Rect rcDay)
    {
    }

}
