/*
 * Drives a game-server connection through the shared static client in CommonData, optionally
 * through the proxy settings supplied by the scene manager. It sends an authentication request as
 * soon as the connection succeeds. The reply decides the next step: enter the game, offer re-entry
 * into an existing session, move on to the next server in the signup client's list, or show an
 * error. The connected flag lives in CommonData, which also updates the client and sends
 * heartbeats. Messages other than the four handled here go to a single registered handler.
 */
using UnityEngine;
using System.Net.Sockets;
using static FactoryMessage;
public class GameClient
{
    public string m_strServerIP = "";
    public int m_iServerPort = 0;
    private bool m_bNeedRetry = false;
    public string m_strLastServerError = null;
    public delegate void MESSAGE_HANDLE(byte cMsgType, byte[] pMsg, int len);


    private SignupManagerBase m_pSceneManager = null;

    /// <summary>
    /// Only one handler is kept, and RegistNetMessageFun replaces it. While it is null, message
    /// types not handled in OnNetMessage are dropped.
    /// </summary>
    private MESSAGE_HANDLE handle = null;

    public GameClient(SignupManagerBase t_manager)
    {
        m_pSceneManager = t_manager;
    }

    public void Connect(string szServerIP, int iServerPort)
    {
        Logger.Log("Connect game server: " + szServerIP + ":" + iServerPort);
        // Callbacks are set on every Connect so that results from the shared static client are
        // routed to this instance.
        CommonData.m_cGameClient.SetCallBack(OnNetMessage, OnDisConnect, OnConnectResult);
        CommonData.m_cGameClient.ConnectServer((NetComm.NetProxy.ProxyType)m_pSceneManager.GetProxyType(), m_pSceneManager.GetProxyIP(), (ushort)m_pSceneManager.GetProxyPort(), szServerIP, (ushort)iServerPort,
        m_pSceneManager.GetProxyUserName(), m_pSceneManager.GetProxyPassword());
        // The address is stored after the connect call. Reconnect and the one-time retry in
        // OnDisConnect reuse it.
        m_strServerIP = szServerIP;
        m_iServerPort = iServerPort;
    }

    /// <summary>
    /// Reuses the stored address but does not set callbacks again, so it depends on an earlier
    /// Connect having registered them.
    /// </summary>
    public void Reconnect()
    {
        CommonData.m_cGameClient.ConnectServer((NetComm.NetProxy.ProxyType)m_pSceneManager.GetProxyType(), m_pSceneManager.GetProxyIP(), (ushort)m_pSceneManager.GetProxyPort(), m_strServerIP, (ushort)m_iServerPort,
        m_pSceneManager.GetProxyUserName(), m_pSceneManager.GetProxyPassword());
    }

    void OnConnectResult(int result)
    {
        if (result == NetClient.CONNECT_OK)
        {
            OnConnectServerOK();
        }
        else
        {
            OnConnectServerFailed();
        }
    }

    public void Disconnect()
    {
        CommonData.m_cGameClient.Disconnect();
        CommonData.m_bGameConnected = false;
    }

    public void Lock()
    {
        CommonData.m_cGameClient.LockDelayMsg(true);
    }

    public void Unlock()
    {
        CommonData.m_cGameClient.LockDelayMsg(false);
    }

    /// <summary>
    /// Returns -1 without sending when the shared flag is clear. OnConnectServerOK sets that flag
    /// just before SendAuthenReq, so the authentication request passes this check.
    /// </summary>
    private int SendClientMsg(object obj, byte type)
    {
        if (!CommonData.m_bGameConnected)
        {
            MessageBox.Instance().Show("发送消息时网络已经断开, 请重新登录!");
            return -1;
        }
        return CommonData.m_cGameClient.SendCliMsg(obj, type, false);
    }

    private void OnNetMessage(byte cMsgType, byte[] pMsg, int len)
    {
        Logger.Log("OnNetMessage: " + cMsgType.ToString("X"));
        switch (cMsgType)
        {
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_RES:
                HandleAuthenRes(pMsg, len);
                break;
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_3D_START_COMPLETE_NOTICE:
                HandleStartCompleteNotice(pMsg, len);
                break;
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_3D_COMPLETE_AGAIN_LOGIN_RES:
                HandleCompeteAgainLoginRes(pMsg, len);
                break;
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ESCAPE_RES:
                HandleEscapeRes(pMsg, len);
                break;

            default:
                if (handle != null)
                    handle(cMsgType, pMsg, len);
                break;
        }
    }

    public void RegistNetMessageFun(MESSAGE_HANDLE h)
    {
        handle = h;
    }

    /// <summary>
    /// The reply is parsed from offset 0 before anything is assigned. A parse exception is logged
    /// and swallowed, and AppInfo is left unchanged.
    /// </summary>
    public virtual void HandleExtraUserInfoRes(byte[] pMsg,int len)
    {
        try
        {
            int i = 0;
            ExtraUserInfoResDef _msg = (ExtraUserInfoResDef)XConvert.ToObject<ExtraUserInfoResDef>(pMsg, ref i);

            AppInfo.iEnergyValue = _msg.iEnergyValue;
            AppInfo.iTaskPoint = _msg.iTaskPoint;
        }
        catch
        {
            Logger.Log("exception threw..");
        }
    }

    /// <summary>
    /// Together these limit the silent reconnect in OnDisConnect to one attempt. After an
    /// authentication reply has arrived or a retry has been made, a server-side close only shows a
    /// message.
    /// </summary>
    bool m_bAuthenReceived = false;
    int m_iSpecialRetry = 0;
    /// <summary>
    /// A pending retry set by an authentication error is checked first, and the flag is cleared
    /// before moving on, so one disconnect advances at most one server. A close with iCloseByServer
    /// other than 1 and no pending retry only clears the connected flag.
    /// </summary>
    private void OnDisConnect(int iCloseByServer)
    {
        CommonData.m_bGameConnected = false;
        if (m_bNeedRetry)
        {
            m_bNeedRetry = false;
            m_pSceneManager.GetSignupClient().ChooseGameServerAndConnect();
        }
        else if (iCloseByServer == 1)
        {
            //服务器断开了!
            if (m_bAuthenReceived || m_iSpecialRetry > 0)
            {
                MessageBox.Instance().Show("游戏服务器连接已断开!");
            }
            else
            {
                if (m_iSpecialRetry == 0)
                {
                    m_iSpecialRetry++;
                    Logger.Log("specail reconnect game server logic found.....");
                    // Reconnects once to the same stored address. m_iSpecialRetry is now 1, so a
                    // second server close before authentication shows the disconnect message
                    // instead.
                    CommonData.m_cGameClient.Disconnect();
                    Connect(m_strServerIP, m_iServerPort);
                }
            }
        }
    }
    private void OnConnectServerFailed()
    {
        Logger.Log("Connect game server failed.");
        MessageBox.Instance().Show("游戏服务器连接失败,请重新登录!");
    }
    private void OnConnectServerOK()
    {
        Logger.Log("OnConnectServerOK.");
        CommonData.m_bGameConnected = true;
        SendAuthenReq();
    }

    private void SendAuthenReq()
    {
        Logger.Log("SendAuthenReq iUserID=" + AppInfo.iUserID);
        AuthenReqDef msg = new AuthenReqDef();
        msg.iUserID = AppInfo.iUserID;
        msg.szUserToken = AppInfo.szUserToken;
        SendClientMsg(msg, COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_REQ);
    }

    /// <summary>
    /// Dialog callbacks: the confirm button reconnects to the signup server, and the decline button
    /// quits.
    /// </summary>
    void OnAgainLogin()
    {
        m_pSceneManager.ReconnectSignServer();
    }
    void OnNotAgainLogin()
    {
        AssetUpdate.Quit();
    }

    /// <summary>
    /// Clears the signup server index and all connections, then retries signup with the room and
    /// server type just written to AppInfo.
    /// </summary>
    void OnServeTypeErrorRetry()
    {
        m_pSceneManager.ClearSignupServerIndex();
        m_pSceneManager.DisconnectAll();
        m_pSceneManager.ReTrySignupServer();
    }

    /// <summary>
    /// The branch is chosen by the signs of the two IDs. Both positive means an existing session,
    /// both negative means a signup still pending elsewhere, and any other mix is read from cError.
    /// Example: iPlaySignupServerID=3 and iPlayServerID=7 set the signup and lock IDs to 3 and 7,
    /// then ask whether to enter the room mapped from 3.
    /// </summary>
    private void HandleAuthenRes(byte[] pMsg, int len)
    {
        // This is set before parsing, so a reply that arrives at all disables the silent
        // reconnect, even if parsing then fails.
        m_bAuthenReceived = true;
        AuthenResDef msg = (AuthenResDef)XConvert.ToObject<AuthenResDef>(pMsg);
        Logger.Log("HandleAuthenRes: iPlaySignupServerID=" + msg.iPlaySignupServerID + ", iPlayServerID=" + msg.iPlayServerID);
        if (msg.iPlayServerID > 0 && msg.iPlaySignupServerID > 0)
        {
            AppInfo.iSignupServerID = msg.iPlaySignupServerID;
            AppInfo.iLockServerID = msg.iPlayServerID;
            AppInfo.iRoomTypeID = m_pSceneManager.GetRoomTypeIDBySignupServerID(AppInfo.iSignupServerID);
            RegistConfig _tmp = m_pSceneManager.GetRegistConfig(AppInfo.iRoomTypeID);
            if (_tmp != null)
            {
                MessageBox.Instance().Show("您的账号正在[" + _tmp.roomName + "]中游戏, 现在进入么?", OnAgainLogin, OnNotAgainLogin);
            }
            else
            {
                MessageBox.Instance().Show("重入时找不到房间ID=" + AppInfo.iRoomTypeID + " 的配置, 请重新登录!");
            }
        }
        else if (msg.iPlayServerID < 0 && msg.iPlaySignupServerID < 0)
        {
            //报名中
            m_pSceneManager.m_iGCPlayServerID = -msg.iPlayServerID;
            // Both IDs arrive negative on this path and are stored back as positive values, for
            // example -12 becomes 12. The dialog's button calls OnReturnGC.
            m_pSceneManager.m_iGCRoomServerID = -msg.iPlaySignupServerID;
            MessageBox.Instance().Show("您的账号还在其他游戏中，请稍后再次尝试。如还不可进入，请联系客服。",
                m_pSceneManager.OnReturnGC);
        }
        else
        {
            RegistConfig _cur = m_pSceneManager.GetCurRegistConfig();
            // The server-type error passes even without a current room config, because
            // OnCompeteServerTypeError looks up its own. Every other case below relies on _cur
            // being non-null.
            if (_cur == null && msg.cError != ARD_COMPETE_AUTHEN_ERROR.ARD_COMPETE_AUTHEN_ERROR_SERVER_TYPE)
            {
                Logger.Log("authen failed! room " + AppInfo.iRoomTypeID + " advice_room " + AppInfo.iAdviceRoomTypeID + " error " + msg.cError);
                MessageBox.Instance().Show("找不到房间ID为" + AppInfo.iRoomTypeID + ", 请重新登录!");
                return;
            }
            switch (msg.cError)
            {
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_OK:
                    Logger.Log("authen success! OKay");
                    AppInfo.iServerType = msg.iFlag;
                    m_pSceneManager.OnGameAuthenOK();
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_ROOM_CLOSED:
                    // For a locked server or a competition room, the user only gets a message.
                    // Otherwise m_bNeedRetry plus Disconnect lets the disconnect handling move to
                    // the next server in the signup list. The saved text is shown if that list
                    // runs out.
                    if (AppInfo.iLockServerID > 0 || _cur.IsCompete())
                    {
                        MessageBox.Instance().Show("房间已经关闭, 请连接其它房间!");
                    }
                    else
                    {
                        m_bNeedRetry = true;
                        m_strLastServerError = "房间已经关闭, 请连接其它房间!";
                        this.Disconnect();
                    }
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_ROOM_FULL:
                    // Same split as the room-closed case, with the room-full text kept as the last
                    // error.
                    if (AppInfo.iLockServerID > 0 || _cur.IsCompete())
                    {
                        MessageBox.Instance().Show("房间已经满员, 请连接其它房间!");
                    }
                    else
                    {
                        m_bNeedRetry = true;
                        m_strLastServerError = "房间已经满员, 请连接其它房间!";
                        this.Disconnect();
                    }
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_MAINTAIN:
                // Both maintenance codes share one handling, using the same locked/competition
                // split as above.
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_SYSTEM_MAINTAIN:
                    if (AppInfo.iLockServerID > 0 || _cur.IsCompete())
                    {
                        MessageBox.Instance().Show("房间维护中, 请稍后再试!");
                    }
                    else
                    {
                        m_bNeedRetry = true;
                        m_strLastServerError = "房间维护中, 请稍后再试!";
                        this.Disconnect();
                    }
                    break;
                case ARD_COMPETE_AUTHEN_ERROR.ARD_COMPETE_AUTHEN_ERROR_COMPETE_END:
                    // Clearing the lock means the next signup request, which sends
                    // AppInfo.iLockServerID, is not tied to this server. Competition rooms
                    // reconnect to the signup server. Other rooms retry the next game server
                    // without saving an error text.
                    AppInfo.iLockServerID = 0;
                    Logger.Log("COMMON_MESSAGE_ID.ARD_COMPETE_AUTHEN_ERROR.");
                    if (_cur.IsCompete())
                    {
                        m_pSceneManager.ReconnectSignServer();
                    }
                    else
                    {
                        m_bNeedRetry = true;
                        this.Disconnect();
                    }
                    break;
                case ARD_COMPETE_AUTHEN_ERROR.ARD_COMPETE_AUTHEN_ERROR_NOT_ENOUGH_MONEY:
                    // A shared flag is raised so money is refreshed. The message text depends on
                    // whether the room is a competition.
                    BaseClientLogic.m_bNeedUpdateMoney = true;
                    if (_cur.IsCompete())
                    {
                        MessageBox.Instance().Show("很抱歉，您的星豆不足或等级不满足房间限制。");
                    }
                    else
                    {
                        MessageBox.Instance().Show("很抱歉，您的美刀不足，请获取美刀后再次尝试。");
                    }
                    break;
                case ARD_COMPETE_AUTHEN_ERROR.ARD_COMPETE_AUTHEN_ERROR_SERVER_TYPE:
                    OnCompeteServerTypeError(msg);
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_ID:
                    MessageBox.Instance().Show("找不到玩家, 请重新登录!");
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_PASSWORD:
                    MessageBox.Instance().Show("抱歉, 您的密码错误!");
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_DISABLE:
                    MessageBox.Instance().Show("您的帐户已经被禁用!");
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_NOTFIND:
                    MessageBox.Instance().Show("找不到您的用户ID, 请重新登录!");
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_ONLINE:
                    MessageBox.Instance().Show("抱歉，您的账号已在其他地方登陆。");
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_EXIST:
                    MessageBox.Instance().Show("用户已经存在, 不能重复登录!");
                    break;
                case ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_DB_OPERATE:
                    MessageBox.Instance().Show("数据库操作错误, 请重新登录!");
                    break;
                // Unlisted error codes are only logged, and the user sees no dialog.
                default:
                    Logger.Log("not finish yeat." + msg.cError);
                    break;
            }
        }
    }

    /// <summary>
    /// iFlag becomes the server type. A value of 0 switches to the advised room and retries without
    /// asking. Any other value maps the reply's signup server ID to a room and asks the user before
    /// retrying.
    /// </summary>
    void OnCompeteServerTypeError(AuthenResDef msg)
    {
        AppInfo.iServerType = msg.iFlag;
        if (msg.iFlag == 0)
        {
            AppInfo.iRoomTypeID = AppInfo.iAdviceRoomTypeID;
            RegistConfig _cur = m_pSceneManager.GetRegistConfig(AppInfo.iRoomTypeID);
            if (_cur != null)
            {
                OnServeTypeErrorRetry();
            }
            else
            {
                MessageBox.Instance().Show("找不到房间ID=" + AppInfo.iRoomTypeID + " 的配置, 请重新登录!");
            }
        }
        else
        {
            AppInfo.iRoomTypeID = m_pSceneManager.GetRoomTypeIDBySignupServerID(msg.iPlaySignupServerID);
            RegistConfig _cur = m_pSceneManager.GetRegistConfig(AppInfo.iRoomTypeID);
            if (_cur != null)
            {
                MessageBox.Instance().Show("您已获得[" + _cur.roomName + "]的决赛资格, 现在进入么?", OnServeTypeErrorRetry, OnNotAgainLogin);
            }
            else
            {
                MessageBox.Instance().Show("找不到房间ID=" + AppInfo.iRoomTypeID + " 的决赛配置, 请重新登录!");
            }
        }
    }

    void HandleStartCompleteNotice(byte[] pMsg, int len)
    {
        Logger.Log("HandleCompleteStateNotice");
        // The raw bytes are kept in CommonData for later use and marked as a fresh start rather
        // than a re-login. Lock runs before the state is parsed.
        CommonData.m_msgCompeteState = pMsg;
        CommonData.m_bIsAgainLogin = false;
        Lock();
        CompeteStateNoticeDef _msg = (CompeteStateNoticeDef)XConvert.ToObject<CompeteStateNoticeDef>(pMsg);
        //1开赛0暂停分仓
        if (_msg.iState == 1)
        {
            m_pSceneManager.BeginCountDown();
        }
        else
        {
            Logger.Log("msg.iState = " + _msg.iState);
        }
    }

    void HandleCompeteAgainLoginRes(byte[] pMsg, int len)
    {
        // Same storage as the start notice, but flagged as a re-login. The server type is taken
        // from the reply and Lock is called before handing off to the competition connection.
        CommonData.m_msgCompeteState = pMsg;
        CommonData.m_bIsAgainLogin = true;
        int i = 0;
        CompeteAgainLoginResDef _msg = (CompeteAgainLoginResDef)XConvert.ToObject<CompeteAgainLoginResDef>(pMsg, ref i);
        AppInfo.iServerType = _msg.cServerType;
        Lock();
        m_pSceneManager.ConnectCompete();
    }

    public virtual void HandleEscapeRes(byte[] pMsg, int len)
    {
        // Every escape reply quits the application; the payload is not read.
        Logger.Log("HandleEscapeRes.......................");
        AssetUpdate.Quit();
    }
}//class
