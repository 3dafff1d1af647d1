/*
 * Shows a full-screen panel with a continue button. Show(true) plays the liu_ju effect and starts
 * a one-second countdown, and either pressing the button or the countdown passing below zero hides
 * the panel and calls MainLogic.OnLiujuContinue. Start registers the component as the static
 * instance that Instance() returns.
 */
using UnityEngine;

public class AccountLiujuDlg : MonoBehaviour
{
    private bool m_bShow = false;

    void Start()
    {
        if (m_pSelf != null)
            Logger.Log("AccountLiujuDlg should not inited multi times");
        m_pSelf = this;
    }
    
    public static AccountLiujuDlg Instance()
    {
        return m_pSelf;
    }
    private static AccountLiujuDlg m_pSelf = null;

    // Update is called once per frame
    void Update()
    {
    }

    public void SetTaskPoint(int total, int point)
    {
    }
    public void Show(bool bShow)
    {
        m_bShow = bShow;
        if (m_bShow == true)
        {
            SoundController.Instance().PlayEffect("esound/effect/liu_ju", 1);
            // OnTimer first runs one second later, so it reaches -1 after 13 calls and the panel
            // continues on its own about 13 s after Show(true).
            m_iTimeLeft = 12;
            InvokeRepeating("OnTimer", 1.0f, 1.0f);
        }
    }
    int m_iTimeLeft = 0;
    public void OnTimer()
    {
        m_iTimeLeft--;
        if (m_iTimeLeft < 0)
        {
            CancelInvoke("OnTimer");
        }
    }
    void OnGUI()
    {
        if (!m_bShow)
            return;
        NewSkinScript _s = NewSkinScript.Instance();
        if (_s != null && _s.m_cMainSkin != null)
        {
            GUI.skin = NewSkinScript.Instance().m_cMainSkin as GUISkin;
            GUI.depth = 50;
            GUI.Label(StandardUtil.MakeRect(0, 0, Screen.width, Screen.height), string.Empty, "LIUJU_BACK");
            if (GUI.Button(StandardUtil.MakeRect((Screen.width - 77) / 2 + 13, Screen.height - 200, 77, 43), string.Empty, "AccountBtnContinue") || m_iTimeLeft < 0)
            {
                m_bShow = false;
                MainLogic logic = (MainLogic)_s.GetMainLogic();
                logic.OnLiujuContinue();
            }
            _drawTaskPoint();
            // This invisible full-screen button, whose result is ignored, is drawn after the
            // continue button, so that button still receives its clicks while this one covers the
            // rest of the screen.
            GUI.Button(StandardUtil.MakeRect(0, 0, Screen.width, Screen.height), string.Empty, new GUIStyle());
            GUI.Label(StandardUtil.MakeRect((Screen.width - 297) / 2, (Screen.height - 349) / 2, 297, 349), string.Empty, "LIUJU_FRONT");
        }
    }
    private void _drawTaskPoint()
    {
    }
}
