/*
 * Lays out five system button slots from right to left along the bottom edge and draws slots 1 to
 * 4. Clicks go to the matching NewSkinScript handlers unless a message box is open.
 */
using UnityEngine;
using string_t = System.String;
using wchar_t = System.Char;
using int32_t = System.Int32;
using real_t = System.Single;
using bool_t = System.Boolean;
using size_t = System.UInt32;
using time_t = System.Double;

public class BottomButtons
{
    private const int ICON_WIDTH = 60;
    private const int ICON_HEIGHT = 81;
    private Rect[] m_rcSysButtons = new Rect[5];
    private Rect m_rcTuoGuanButton;
    private NewSkinScript m_pMainUI = null;
    public BottomButtons(NewSkinScript newSkin)
    {
        m_pMainUI = newSkin;
        int index = 10;
        // Slot 4 sits 100 px from the right edge and each lower slot sits 90 px further left, so
        // slot 0 is at Screen.width - 460; the 81 px tall icons extend 10 px below the screen.
        for (int i = 4; i >= 0; --i)
        {
            index += 90;
            m_rcSysButtons[i] = new Rect(Screen.width - index, Screen.height - ICON_HEIGHT + 10, ICON_WIDTH, ICON_HEIGHT);
        }
    }

    public void Render(bool isMsgBoxShow)
    {
        int index = 10;
        // Positions are recomputed on every call, so the buttons follow screen size changes.
        for (int i = 4; i >= 0; --i)
        {
            index += 90;
            m_rcSysButtons[i].x = Screen.width - index;
            m_rcSysButtons[i].y = Screen.height - ICON_HEIGHT + 10;
        }

        // The button is evaluated first, so it is still drawn while a message box is open, but its
        // click is ignored.
        if (GUI.Button(m_rcSysButtons[1], string.Empty, "SYSBTNFACE") && !isMsgBoxShow)
        {
            m_pMainUI.OnBtnFace();
        }
        if (GUI.Button(m_rcSysButtons[2], string.Empty, "SYSBTNPACK") && !isMsgBoxShow)
        {
            m_pMainUI.OnBtnPack();
        }
        if (GUI.Button(m_rcSysButtons[3], string.Empty, "SYSBTNCENTER") && !isMsgBoxShow)
        {
            m_pMainUI.OnBtnCenter();
        }
        if (GUI.Button(m_rcSysButtons[4], string.Empty, "SYSBTNSYS") && !isMsgBoxShow)
        {
            m_pMainUI.OnBtnSys();
        }
    }
}
