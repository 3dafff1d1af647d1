/*
 * Shows a role dialog that grows from a zero-size point near the bottom-right corner into a
 * centred 694x532 panel, and shrinks back on close. The constructor registers the first instance
 * as the static singleton returned by Instance(). OnStart must run before Show, because it
 * computes the rects that _setProgress lerps between. Show(true) loads the east seat player's head
 * texture and starts growth; Update advances m_fProgress. Render draws the frame through _winFunc,
 * then the current page's ungrouped content and the exchange tooltips.
 */
using UnityEngine;

public class RoleDlg : MJGuanCommonDlg {
    /// <summary>
    /// Progress moves by deltaTime*6, so opening or closing takes about 1/6 s.
    /// </summary>
    private const float SCALE_SPEED = 6.0f;
    private const float ROTATE_SPEED = 4.0f;

    public RoleDlgPage[] m_pPages;
    private int m_iCurPage = 0;

    private Character2 m_pCharacter = new Character2();

    private Rect m_rcHandBack = new Rect(23, 44, 267, 446);

    /// <summary>
    /// Indexes 0 to 2 are page tabs and index 3 is the close button, matching the order of
    /// m_strBtnStyle.
    /// </summary>
    private Rect[] m_rcTabButtons = new Rect[4];

    private Rect m_rcHead;

    /// <summary>
    /// -1 shrinks, +1 grows, 0 is idle.
    /// </summary>
    private int m_iScaleMode = 0;
    private float m_fProgress = 0;
    private Rect m_rcMainBack;
    private Rect m_rcMainBackMax;
    private Rect m_rcMainBackMin;
    private Rect m_rcMainBottom;

    private string[] m_strBtnStyle = {
		"ROLEDLG_BTN_INFO", "ROLEDLG_BTN_CHANGE", "ROLEDLG_BTN_JEWELRY", "COMMON_BTN_CLOSE"
	};

    private bool m_bDressGot = false;
    public bool m_bShowDressPage = true;


    /// <summary>
    /// A second instance only logs; Instance() keeps returning the first.
    /// </summary>
    public RoleDlg(BaseClientLogic mainLogic, BaseMainUI mjgui):base(mainLogic, mjgui) {
        if (null != m_pSelf)
        {
            Logger.Log("MJGuanRoleDlg is singleton !");
        }
        else
        {
            m_pSelf = this;
        }

        m_pPages = new RoleDlgPage[3];
        m_pPages[0] = new RoleDlgPage_Role(this, 0);
        // Slots 1 and 2 point to page 0, so any index from 0 to 2 is valid, and _showPage calls
        // OnBecameShow on that one object three times.
        m_pPages[1] = m_pPages[0];
        m_pPages[2] = m_pPages[0];
    }

    private static RoleDlg m_pSelf = null;

    #region 玩家属性

    public bool IsDressGot()
    {
        return m_bDressGot;
    }    

    public void SetDressGot(bool got)
    {
        m_bDressGot = got;
    }

    public Character2 GetCharacter()
    {
        return m_pCharacter;
    }

    public static RoleDlg Instance() { return m_pSelf; }

    public override void OnStart()
    {
        // For 1280x720, the full rect is at (293, 74). The min rect has zero size at (1280, 600).
        m_rcMainBackMax = new Rect((UnityEngine.Screen.width - 694) / 2, (UnityEngine.Screen.height - 532) / 2 - 20, 694, 532);
        m_rcMainBackMin = new Rect(UnityEngine.Screen.width, UnityEngine.Screen.height - 120, 0, 0);
        m_rcMainBack = m_rcMainBackMin;
        m_rcMainBottom = new Rect(63, 280, 198, 235);
        m_rcHead = new Rect(101, 95, 113, 437);
        // Tab rects are relative to the dialog group; the page tabs sit at x=694-51=643.
        m_rcTabButtons[0] = new Rect(m_rcMainBackMax.width - 15f - 36f, 50, 36, 88);
        m_rcTabButtons[1] = new Rect(m_rcMainBackMax.width - 15f - 36f, 131, 36, 88);
        m_rcTabButtons[2] = new Rect(m_rcMainBackMax.width - 15f - 36f, 212, 36, 88);
        m_rcTabButtons[3] = new Rect(m_rcMainBackMax.width - 10f - 28f, 13, 23, 22);

        for (int i = 0; i < 3; ++i)
        {
            m_pPages[i].SetRect(StandardUtil.MakeRect(300, 38, 351, 484));
        }

    }

    private Texture _getHeaderTexture()
    {
        if (null != m_pCharacter)
        {
            return m_pCharacter.GetTexture();
        }

        return null;
    }
    #endregion


    /// <summary>
    /// Hiding only starts the shrink; m_bShow stays true until Update reaches 0. Each open resets
    /// to page 0.
    /// </summary>
    public override void Show(bool bShow)
    {
        if (m_bShow == bShow)
        {
            return;
        }

        if (bShow)
        {
            m_pCharacter.LoadTexture(Character2.HEAD_TYPE.FROM_POINT, m_pMainLogic.m_pTablePlayer[(int)COMPASS.EAST].cSexType);
            m_bShow = true;
            m_iScaleMode = +1;
            m_iCurPage = 0;
            m_pPages[m_iCurPage].OnBecameShow(true);
        }
        else
        {
            m_iScaleMode = -1;
        }
    }

    /// <summary>
    /// Ignores the current page and indexes outside 0..2.
    /// </summary>
    private void _showPage(int page)
    {
        if (page == m_iCurPage)
        {
            return;
        }

        if (page > 2 || page < 0)
        {
            return;
        }

        m_iCurPage = page;
        for (int i = 0; i < 3; ++i)
        {
            m_pPages[i].OnBecameShow(i == m_iCurPage);
        }

        SwitchToJewelryView(m_iCurPage == (int)ROLEPAGE.JEWELRY);
    }


    public void OnMDGet()
    {

    }

    public void OnTaskPoint()
    {

    }

    private void SwitchToJewelryView(bool toJewelry)
    {
        if (toJewelry)
        {
        }
        else
        {
        }
    }


    public override void Render() {
        // Nothing is drawn until MJGuanCommonDlg is initialised and error-free; the skin is
        // swapped in and restored at the end.
        if (!MJGuanCommonDlg.IsInitialed() || MJGuanCommonDlg.HasError()) {
            return;
        }

		if (!m_bShow)
		{
			return;
		}
		GUISkin oldSkin = GUI.skin;
        GUI.skin = MJGuanCommonDlg.g_commonSkin;

		GUI.BeginGroup(m_rcMainBack, string.Empty, "ROLEDLG_BACK");
		if (m_iCurPage == 0 || m_iCurPage == 1)
		{
			GUI.Label(m_rcMainBottom, string.Empty, "ROLEDLG_BOTTOM");
		}
		_winFunc(0);
		GUI.EndGroup();

		for (int i = 2; i >= 0; --i)
		{
			if (m_iCurPage == i)
			{
				m_pPages[i].RenderNoGroup();
			}
		}

        // The tooltip is cleared before drawing, and the tip panel is placed above (tips1) or at
        // (tips2) the dress tab in screen coordinates.
        if (GUI.tooltip == "tips1")
        {
            GUI.tooltip = null;
            GUI.Label(StandardUtil.MakeRect(m_rcMainBackMax.x + m_rcTabButtons[1].x + (m_rcTabButtons[1].width - 175) / 2f, m_rcMainBackMax.y + m_rcTabButtons[1].y - 63f, 175f, 63f), string.Empty, "ROLEDLG_EXCHANGE_TIPS");
        }else if(GUI.tooltip == "tips2")
        {
            GUI.tooltip = null;
            GUI.Label(StandardUtil.MakeRect(m_rcMainBackMax.x + m_rcTabButtons[1].x + (m_rcTabButtons[1].width - 175) / 2f, m_rcMainBackMax.y + m_rcTabButtons[1].y, 175f, 63f), string.Empty, "ROLEDLG_EXCHANGE_TIPS");
        }

        GUI.skin = oldSkin;
	}

    /// <summary>
    /// Draws only tab 1 inside the dialog rect, returning whether it was clicked during this GUI
    /// event.
    /// </summary>
    public bool DrawChangeDressTab()
    {
        GUISkin oldSkin = GUI.skin;
        GUI.skin = MJGuanCommonDlg.g_commonSkin;

        GUI.BeginGroup(m_rcMainBack, string.Empty);
        bool bRet = GUI.Button(m_rcTabButtons[1], string.Empty, m_strBtnStyle[1]);
        GUI.EndGroup();

        GUI.skin = oldSkin;
        return bRet;
    }

    /// <summary>
    /// In the jewelry view, the group's origin is subtracted so the head keeps its screen place
    /// while the group clips it 43 px above the hand-back bottom. The head is centred in m_rcHead;
    /// a 100 px wide texture gets x=101+(113-100)/2=107.5.
    /// </summary>
    private void _winFunc(int id)
    {
        if (ROLEPAGE.JEWELRY == (ROLEPAGE)m_iCurPage)
        {
            Texture tex = _getHeaderTexture();
            GUI.Label(m_rcHandBack, string.Empty, "ROLEDLG_HAND_BACK");
            if (null != tex)
            {
                GUI.BeginGroup(StandardUtil.MakeRect(m_rcHandBack.x, m_rcHandBack.y, m_rcHandBack.width, m_rcHandBack.height - 43f), string.Empty);
                GUI.DrawTexture(StandardUtil.MakeRect(m_rcHead.x + (m_rcHead.width - tex.width) / 2f - m_rcHandBack.x,
                    m_rcHead.y + (m_rcHead.height - tex.height) / 2f - m_rcHandBack.y,
                    tex.width, tex.height), tex);
                GUI.EndGroup();
            }
        }
        else
        {
            Texture tex = _getHeaderTexture();
            if (null != tex)
            {
                GUI.DrawTexture(StandardUtil.MakeRect(m_rcHead.x + (m_rcHead.width - tex.width) / 2f,
                    m_rcHead.y + (m_rcHead.height - tex.height) / 2f, tex.width, tex.height), tex);
            }
        }

		for (int i = 2; i >= 0; --i)
		{
			if (m_iCurPage == i)
			{
				m_pPages[i].Render();
			}
		}

		if (GUI.Button(m_rcTabButtons[3], string.Empty, m_strBtnStyle[3])) {
			Show(false);
		}

		for (int i = 0; i < 1; ++i)
		{
            if (i > 0)
            {
                GUI.enabled = m_bShowDressPage;
            }

            // GUI.Toggle stays true while its page is current, and _showPage returns early in that
            // case.
            bool bToggled = GUI.Toggle(m_rcTabButtons[i], i == m_iCurPage, i != 0 && !m_bShowDressPage ? new GUIContent(string.Empty, "tips"+i) : new GUIContent(string.Empty, null), m_strBtnStyle[i]);

            GUI.enabled = true;

            if (bToggled)
			{
				_showPage(i);
			}
		}

	}


    public Rect GetMainRect()
    {
        return m_rcMainBackMax;
    }

    public void SwitchToDressPage()
    {
        _showPage((int)ROLEPAGE.DRESS);  
    }

    /// <summary>
    /// Built from the full-size rect, so it matches the screen only when the dialog is fully open.
    /// </summary>
    public Rect GetDressTabRect()
    {
        return new Rect(m_rcMainBackMax.x + m_rcTabButtons[1].x, m_rcMainBackMax.y + m_rcTabButtons[1].y, m_rcTabButtons[1].width, m_rcTabButtons[1].height);
    }

    public override void Update()
    {
        if (m_iScaleMode < 0)
        {
            // Falling below 0 clears m_bShow, which stops Render.
            m_fProgress -= (Time.deltaTime * SCALE_SPEED);
            if (m_fProgress < 0)
            {
                m_iScaleMode = 0;
                m_fProgress = 0;
                m_bShow = false;
            }
            _setProgress(m_fProgress);
        }
        else if (m_iScaleMode > 0)
        {
            m_fProgress += (Time.deltaTime * SCALE_SPEED);
            if (m_fProgress > 1.0f)
            {
                m_iScaleMode = 0;
                m_fProgress = 1.0f;
            }
            _setProgress(m_fProgress);
        }
    }

    /// <summary>
    /// Each edge is lerped between the min and full rects; at 0.5 with full x=293 and min x=1280,
    /// the left edge is 786.5.
    /// </summary>
    private void _setProgress(float f)
    {
        m_fProgress = f;
        m_rcMainBack = Rect.MinMaxRect(m_rcMainBackMax.x * m_fProgress + m_rcMainBackMin.x * (1.0f - m_fProgress), m_rcMainBackMax.y * m_fProgress + m_rcMainBackMin.y * (1.0f - m_fProgress),
            m_rcMainBackMax.xMax * m_fProgress + m_rcMainBackMin.xMax * (1.0f - m_fProgress), m_rcMainBackMax.yMax * m_fProgress + m_rcMainBackMin.yMax * (1.0f - m_fProgress));

    }

    public RoleDlgPage_Role GetRolePage()
    {
        return (RoleDlgPage_Role)m_pPages[0];
    }
}
