/*
 * Shows queued modal message boxes through IMGUI, one at a time, each with either an OK button or
 * an OK/Cancel pair and an optional countdown. Show wraps each request in a MessageBoxConfig and
 * appends it to a list, and _fetchNewRequest moves the head of that list into the m_ fields that
 * Render and MSG_FUN read. Update requests the skin and fonts once the ResourceManager is ready,
 * and OnGUI draws nothing until both exist. A repeating one-second timer calls Pulse, which counts
 * down the visible box until MSG_FUN presses its default button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one queued request; a time below zero means the box has no countdown.
/// </summary>
internal class MessageBoxConfig
{
    public String strMsg;
    public MessageBox.BUTTON_TYPE btnType;
    public MessageBox.ActionFunc OnOKFunc;
    public MessageBox.ActionFunc OnCancelFunc;
	public int time;
	public bool defaultBtnIsOK;
	
	public MessageBoxConfig( String str, MessageBox.BUTTON_TYPE bt, MessageBox.ActionFunc ok, MessageBox.ActionFunc cancel, bool defaultOK, int t  )
	{
        strMsg = str;
        btnType = bt;
        OnOKFunc = ok;
        OnCancelFunc = cancel;
		defaultBtnIsOK = defaultOK;
		time = t;
	}
}


public class MessageBox : MonoBehaviour
{
	/// <summary>
	/// This is false when the current box has a negative time, which hides the countdown text and
	/// stops Pulse from decrementing.
	/// </summary>
	private bool m_bIfClock = true;
    [HideInInspector]
    public bool m_bIsMsgBoxShow = false;
    [HideInInspector]
    public GUISkin m_cMsgSkin = null;
    private bool m_bDefaultBtnOK = false;

    private int m_iTimeLeft = 0;
    private String m_strMsg = "";
    private MessageBox.BUTTON_TYPE m_btnType = MessageBox.BUTTON_TYPE.BTN_NULL;
	const int WIDTH = 333;
	const int HEIGHT = 188;

    /// <summary>
    /// Button rects are relative to the 333x188 group: entries 0 and 1 are OK and Cancel side by
    /// side, and entry 2 is a lone OK centred at x 166.5.
    /// </summary>
    private Rect[] m_rcMain = {new Rect( 72, 125, 75, 50 ), 
                              new Rect(186, 125, 75, 50),
                              new Rect(129, 125, 75, 50)};

    public delegate void ActionFunc();

	private ActionFunc m_fOK;
	private ActionFunc m_fCancel;

    public enum BUTTON_TYPE 
    {
        BTN_NULL,
        BTN_OK,
        BTN_OKCANCEL,
    };

    private bool m_bSkinRequested = false;
    private List<MessageBoxConfig> m_listAllRequest = new List<MessageBoxConfig>();
	private const int DEFAULT_TIME_LEN = 9;
	private GUIStyle m_styleBackground;
	
	private FontRender m_fontBig = null;
	private FontRender m_fontSmall = null;
	
	static private MessageBox m_pSelf = null;
	
	/// <summary>
	/// A second instance only logs; it still creates its style and starts its own timer, but
	/// Instance keeps returning the first instance.
	/// </summary>
	private void Awake()
	{
	    if ( m_pSelf == null )
        {
            m_pSelf = this;
        }
        else
        {
            Logger.Log("MessageBox is singleton, should not be inited multi times");
        }
		
		
		m_styleBackground = new GUIStyle();
		
		InvokeRepeating( "OnTimer", 1, 1 );
	}
	
	private void OnTimer()
	{
		Pulse();
	}

	static public MessageBox Instance()
	{
		return m_pSelf;
	}
	
	public bool IsInited()
	{
		return (m_cMsgSkin != null) && IsFontOK();
	}
	
	public bool IsFontOK()
	{
		return  m_fontBig != null && FontRender.IsFontExist(m_fontBig) &&
				m_fontSmall != null && FontRender.IsFontExist(m_fontSmall);
	}

    static public string m_strSkinPath = "level_loader/LoaderSkin";
    static public bool m_bSkinInLobby = true;

    static public bool m_bLoadFont = true;
    static public string m_strFontPath = "font/simhei";
    static public bool m_bFontInLobby = true;

	/// <summary>
	/// On error the skin stays null, so IsInited never becomes true after the quit call.
	/// </summary>
	private bool OnSkinLoaded( IResource res, Parameter param)
	{
        res.m_bCached = false;

        if (res.m_bIsError)
        {
            // Most probably the LoaderSkin does not exist.
            AssetUpdate.ForceQuit();
            return true;
        }

        m_cMsgSkin = (GUISkin)Instantiate(res.assetBundle.mainAsset);
		return true;
	}
	
	/// <summary>
	/// The load requests run once, gated by m_bSkinRequested; the font renders are created right
	/// after the font load is requested, and IsFontOK later checks that they exist.
	/// </summary>
	private void Update()
	{
        if (!m_bSkinRequested &&
            ResourceManager.Instance() != null &&
			ResourceManager.Instance().IsInited())
        {
            if (m_bSkinInLobby )
            {
                ResourceManager.Instance().LoadLobbyAssets(m_strSkinPath, null, OnSkinLoaded, 0, true);
            }
            else
            {
                ResourceManager.Instance().LoadAssets(m_strSkinPath, null, OnSkinLoaded, 0, true);
            }

            if ( m_bLoadFont )
            {
                FontManager.Instance().LoadFont("simhei", m_strFontPath, m_bFontInLobby);
            }
			
			m_bSkinRequested = true;
			
			m_fontBig = FontManager.Instance().CreateOrRetrieveFontRender(
											"simhei",
											16,
											FontStyle.Normal,
											TextAnchor.MiddleCenter,
											new Color( 0.8431372f, 0.8431372f, 0f, 1f ),
											true,
											TextClipping.Clip );
			
			m_fontSmall = FontManager.Instance().CreateOrRetrieveFontRender(
											"simhei",
											14,
											FontStyle.Normal,
											TextAnchor.UpperCenter,
											new Color( 0.654902f, 0.654902f, 0.654902f, 1f ),
											true,
											TextClipping.Clip );
        }
	}
	
	/// <summary>
	/// The message skin is swapped in only for this draw, so other OnGUI code keeps its own skin.
	/// </summary>
	public void OnGUI()
	{
		if( !IsInited() )
			return;
		
		var saveSkin = GUI.skin;
        GUI.skin = m_cMsgSkin;
        Render();
		GUI.skin = saveSkin;
	}

    /// <summary>
    /// Only a visible box with a clock loses time, so queued requests keep their full count until
    /// they are shown.
    /// </summary>
    public void Pulse()
    {
		if ( m_bIsMsgBoxShow )
			if(m_bIfClock) m_iTimeLeft--;
    }

    public static void NullCallBack()
    {
    }

	
    public void Show(String msg)
    {
        Show(msg, null, null,false, DEFAULT_TIME_LEN);
    }
	
	public void ShowCommonError( string msg_id )
	{
		Show("网络连接异常,请退出重新登陆。["+msg_id+"]", null, null, false, DEFAULT_TIME_LEN);
	}
	
    public void ShowCommonError(string msg_id, string extra)
    {
        Show("网络连接异常,请退出重新登陆。["+msg_id+"]" + extra, null, null, false, DEFAULT_TIME_LEN);
    }
	
	public void Show(String msg, ActionFunc ok)
	{
		Show(msg, ok, null, false);
	}
	
	public void Show(String msg, ActionFunc ok, int clock )
	{
		Show(msg, ok, null, false, clock);
	}

    public void Show(String msg, ActionFunc ok, ActionFunc cancel)
    {
        Show(msg, ok, cancel, false, DEFAULT_TIME_LEN);
    }
	
	public void Show(String msg, ActionFunc ok, ActionFunc cancel,bool defaultOK)
    {
        Show(msg, ok, cancel, defaultOK, DEFAULT_TIME_LEN);
    }
	
	/// <summary>
	/// A null cancel callback selects the OK-only layout. The request is shown at once only when no
	/// box is visible; otherwise it waits in the queue.
	/// </summary>
	public void Show(String msg, ActionFunc ok, ActionFunc cancel, bool defaultOK, int clock )
	{
		Logger.Log("ShowMessage: " + msg);
		
		MessageBoxConfig msgbox;
		if ( cancel == null)
           msgbox = new MessageBoxConfig(msg, BUTTON_TYPE.BTN_OK,ok,null, defaultOK, clock);
        else
            msgbox = new MessageBoxConfig(msg, BUTTON_TYPE.BTN_OKCANCEL, ok, cancel,defaultOK, clock);
		
		m_listAllRequest.Add(msgbox);
        if ( !m_bIsMsgBoxShow ) _fetchNewRequest();
	}
	
    /// <summary>
    /// The head is copied into fields before RemoveAt, so the list holds only pending boxes; an
    /// empty list just hides the box.
    /// </summary>
    private void _fetchNewRequest()
    {
        if (m_listAllRequest.Count == 0)
            m_bIsMsgBoxShow = false;
        else
        {
            m_bIsMsgBoxShow = true;
			
			m_bIfClock = m_listAllRequest[0].time >= 0;
			m_iTimeLeft= m_listAllRequest[0].time;
            m_fOK = m_listAllRequest[0].OnOKFunc;
            m_fCancel = m_listAllRequest[0].OnCancelFunc;

            m_strMsg = m_listAllRequest[0].strMsg;
            m_btnType = m_listAllRequest[0].btnType;
			m_bDefaultBtnOK = m_listAllRequest[0].defaultBtnIsOK;
            m_listAllRequest.RemoveAt(0);
        }
    }

    /// <summary>
    /// The group is centred using WIDTH and HEIGHT; the full-screen button drawn after it uses an
    /// empty GUIStyle, and its result is ignored.
    /// </summary>
    public void Render()
    {
        if (m_bIsMsgBoxShow)
        {
            GUI.depth = 5;
            GUI.BeginGroup(new Rect((Screen.width-WIDTH)/2,(Screen.height-HEIGHT)/2,333,188), "", "MessageBox");
            MSG_FUN(0);
            GUI.EndGroup();
            
			if ( m_styleBackground != null )
				GUI.Button( new Rect( 0, 0, Screen.width, Screen.height ), "", m_styleBackground );
        }
    }

    /// <summary>
    /// Returns false when no instance has run Awake yet.
    /// </summary>
    public static bool IsShow()
    {
        MessageBox box = Instance();
        if (box == null)
            return false;

        return box.m_bIsMsgBoxShow;
    }

    /// <summary>
    /// A countdown that reaches zero counts as a press. With the default of 9 and Pulse firing each
    /// second, OK fires about nine seconds after the box appears, and a time of 0 fires on the
    /// first draw. The callback runs before _fetchNewRequest, so a Show made inside it is queued
    /// and then shown straight away.
    /// </summary>
    public void MSG_FUN(int id)
    {
		FontRender.DrawText( new Rect( 26, 30, 280, 55 ), m_strMsg, m_fontBig);
		if ( m_bIfClock)
		FontRender.DrawText( new Rect( 66, 95, 200, 40), "("+m_iTimeLeft+"秒后对话框自动关闭)", m_fontSmall );

        if (m_btnType == BUTTON_TYPE.BTN_OK)
        {
            // With no OK callback, the press quits through AssetUpdate.Quit; Show(msg) and
            // ShowCommonError both produce this case.
            if (GUI.Button(m_rcMain[2], "", "MessageBoxOK") || (m_bIfClock && m_iTimeLeft <= 0))
            {
                if (m_fOK != null)
                {
                    m_fOK();
                    _fetchNewRequest();
                }
                else
                {
                    AssetUpdate.Quit();
                    _fetchNewRequest();
                }
            }
        }
        else if (m_btnType == BUTTON_TYPE.BTN_OKCANCEL)
        {
            // When the countdown ends, m_bDefaultBtnOK decides whether this OK branch or the
            // Cancel branch below fires; a missing callback quits instead.
            if (GUI.Button(m_rcMain[0], "", "MessageBoxOK") || (m_bIfClock && m_iTimeLeft <= 0 && m_bDefaultBtnOK ))
            {
                if (m_fOK != null)
                {
                    m_fOK();
                    _fetchNewRequest();
                }
                else
                {
                    AssetUpdate.Quit();
                    _fetchNewRequest();
                }
            }
            else if (GUI.Button(m_rcMain[1], "", "MessageBoxCancel") || (m_bIfClock && m_iTimeLeft <= 0 && !m_bDefaultBtnOK))
            {
                if (m_fCancel != null)
                {
                    m_fCancel();
                    _fetchNewRequest();
                }
                else
                {
                    AssetUpdate.Quit();
                    _fetchNewRequest();
                }
            }
            else
            {
            }
        }
    }
}
