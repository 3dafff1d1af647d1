/*
 * Draws one modal dialog with two buttons, using Unity's immediate-mode GUI. Awake records the
 * first instance for Instance() and centres the panel for the current screen size. Show stores the
 * message, the skin and two callbacks, and OnGUI draws the panel on every GUI pass until either
 * button hides it and calls its callback.
 */
using UnityEngine;

public class SpecialDlg : MonoBehaviour {
    bool m_bShow = false;
    Rect m_rcMask = new Rect(0, 0, 0, 0);
    GUIStyle NULLSTYLE = new GUIStyle();
    GUISkin m_pSkin = null;

    MessageBox.ActionFunc m_funcOnOK = null;
    MessageBox.ActionFunc m_funcOnCancel = null;


    Rect m_rcBtnBasket = new Rect(143, 83, 109, 63);
    Rect m_rcBtnReturn = new Rect(46, 91, 92, 50);
    Rect m_rcText0 = new Rect(51, 37, 195, 18);
    Rect m_rcMainBack = new Rect(0, 0, 298, 156);

    string m_strMsg = string.Empty;

    public SpecialDlg()
    {
    }

    static SpecialDlg m_pSelf = null;
    void Awake()
    {
        if (m_pSelf == null)
        {
            // Later instances only log a message; Instance() keeps returning the first one.
            m_pSelf = this;
        }
        else
        {
            Logger.Log("SpecialDlg should not initialised multi times");
        }

        m_rcMask.width = Screen.width;
        m_rcMask.height = Screen.height;

        // Centring uses the screen size at Awake time, so a later resize does not move the panel.
        m_rcMainBack.x = (Screen.width - m_rcMainBack.width) / 2;
        m_rcMainBack.y = (Screen.height - m_rcMainBack.height) / 2;
    }

    public static SpecialDlg Instance()
    {
        return m_pSelf;
    }

    public void Show(string msg, MessageBox.ActionFunc onOK, MessageBox.ActionFunc onCancel, GUISkin skin)
    {
        m_funcOnOK = onOK;
        m_funcOnCancel = onCancel;
        m_bShow = true;
        m_strMsg = msg;
        m_pSkin = skin;
    }

    public void OnGUI()
    {
        if (!m_bShow)
        {
            return;
        }

        // Without a skin nothing is drawn, even after Show has been called.
        if (m_pSkin == null)
        {
            return;
        }

		GUI.skin = m_pSkin;
        GUI.depth = 25;

        GUI.BeginGroup(m_rcMainBack, string.Empty, "SPECIAL_DLG_BACK");

        _drawText(m_strMsg);
        // The return button calls onOK and the basket button calls onCancel; the dialog is hidden
        // before the callback runs, so a callback can call Show again.
        if (GUI.Button(m_rcBtnReturn, string.Empty, "BASKET_BTN_RETURN"))
        {
            m_bShow = false;
            if (m_funcOnOK != null)
            {
                m_funcOnOK();
            }
        }
        if (GUI.Button(m_rcBtnBasket, string.Empty, "MARKET_BTN_BASKET"))
        {
            m_bShow = false;
            if (m_funcOnCancel != null)
            {
                m_funcOnCancel();
            }
        }

        GUI.EndGroup();

        // A screen-sized button with an empty style, drawn after the panel; its click result is
        // ignored.
        GUI.Button(m_rcMask, string.Empty, NULLSTYLE);
    }

    private void _drawText(string str)
    {
        GUI.Label(m_rcText0, string.Empty, "SPECIAL_DLG_TEXT0");
    }
}
