/*
 * Talks to the signup server over its own NetClient. Once connected, it sends a signup request
 * built from the lock server ID and server type in AppInfo, and it keeps the game-server list the
 * server pushes. On a successful signup it either connects straight to the address in the reply or
 * starts walking that list. GameClient's retry path calls ChooseGameServerAndConnect to try the
 * next entry. The owner must call Update so the client is updated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static FactoryMessage;

public class SignupClient
{
    /// <summary>
    /// This connection belongs to each instance, unlike the static game client in CommonData.
    /// </summary>
    private NetClient m_cNetSignup = new NetClient();

    private bool m_bConnected = false;

    private SignupManagerBase m_pSceneManager = null;

    List<FactoryMessage.SignupGameServerItemDef> m_listGameServers = new List<FactoryMessage.SignupGameServerItemDef>();
    private int m_iCurrentGameServerIndex = 0;

    public SignupClient(SignupManagerBase manager)
    {
        m_pSceneManager = manager;
    }

    public void Update()
    {
        m_cNetSignup.Update();
    }

    public void Connect(string szServerIP, int iServerPort)
    {
        m_cNetSignup.SetCallBack(OnNetMessage, OnDisConnect, OnConnectResult);
        m_cNetSignup.ConnectServer((NetComm.NetProxy.ProxyType)m_pSceneManager.GetProxyType(), m_pSceneManager.GetProxyIP(), (ushort)m_pSceneManager.GetProxyPort(), szServerIP, (ushort)iServerPort,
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
        m_cNetSignup.Disconnect();
        m_bConnected = false;
    }

    /// <summary>
    /// Returns -1 without sending when m_bConnected is clear. OnConnectServerOK sets it just before
    /// sending the signup request.
    /// </summary>
    private int SendClientMsg(object obj, byte type)
    {
        if (!m_bConnected)
        {
            MessageBox.Instance().Show("发送消息时网络已经断开, 请重新登录!");
            return -1;
        }
        return m_cNetSignup.SendCliMsg(obj, type, false);
    }

    private void OnNetMessage(byte cMsgType, byte[] pMsg, int len)
    {
        Logger.Log("OnNetMessage: " + cMsgType.ToString("X"));
        // Message types other than these two are ignored.
        switch (cMsgType)
        {
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ARD_USER_SIGNUP_RES:
                HandleUserSignupRes(pMsg, len);
                break;
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ARD_GAMESERVER_LIST_NOTIC:
                HandleGameServerListNotice(pMsg, len);
                break;
        }
    }

    private void OnDisConnect(int iCloseByServer)
    {
        Logger.Log("Disconnect from signup server.");
        // Only the flag is cleared here; no reconnect is attempted.
        m_bConnected = false;
    }
    private void OnConnectServerFailed()
    {
        Logger.Log("Connect Signup server failed.");
        MessageBox.Instance().Show("服务器连接失败,请重新登录");
    }
    private void OnConnectServerOK()
    {
        Logger.Log("Connect Signup server success.");
        m_bConnected = true;
        SendUserSignupReq();
    }
    public void SendUserSignupReq()
    {
        Logger.Log("SendUserSignupReq: " + AppInfo.iLockServerID + " " + AppInfo.iServerType);
        UserSignUpReqDef msg = new UserSignUpReqDef();
        msg.iLockServerID = AppInfo.iLockServerID;
        msg.iServerType = AppInfo.iServerType;
        SendClientMsg(msg, COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ARD_USER_SIGNUP_REQ);
    }
    /// <summary>
    /// The notice is read in sequence with one shared offset: the header first, then
    /// iGameServerCount items, with each parse advancing i. The list and index are reset, so a new
    /// notice restarts selection from its first entry. A count of zero leaves the list empty.
    /// </summary>
    private void HandleGameServerListNotice(byte[] pMsg, int len)
    {
        int i = 0;
        SignupGameServerListNoticeDef msg = (SignupGameServerListNoticeDef)XConvert.ToObject<SignupGameServerListNoticeDef>(pMsg, ref i);
        m_listGameServers.Clear();
        m_iCurrentGameServerIndex = 0;
        for (int j = 0; j < msg.iGameServerCount; j++)
        {
            SignupGameServerItemDef item = (SignupGameServerItemDef)XConvert.ToObject<FactoryMessage.SignupGameServerItemDef>(pMsg, ref i);
            Logger.Log("HandleGameServerListNotice: " + j + " " + item.iGameServerID + " " + item.iIP1 + " " +
                item.iNowPlayerNum + " " + item.iMaxPlayerNum);
            m_listGameServers.Add(item);
        }
    }
    /// <summary>
    /// Tries entries in order and advances after each attempt. Example with two servers: the first
    /// call connects to entry 0 and sets the index to 1. The next call connects to entry 1 and sets
    /// it to 2. A third call shows GameClient's last error text, or the all-full message if none
    /// was saved.
    /// </summary>
    public void ChooseGameServerAndConnect()
    {
        if (m_iCurrentGameServerIndex >= m_listGameServers.Count)
        {
            Logger.Log("ChooseGameServerAndConnect: now_index=" + m_iCurrentGameServerIndex);
            if (m_pSceneManager.GetGameClient().m_strLastServerError != null)
            {
                MessageBox.Instance().Show(m_pSceneManager.GetGameClient().m_strLastServerError);
            }
            else
            {
                MessageBox.Instance().Show("所有游戏服务器已满, 请稍后再试!");
            }
        }
        else
        {
            m_pSceneManager.ConnectToGameServer(m_listGameServers[m_iCurrentGameServerIndex].iIP1, m_listGameServers[m_iCurrentGameServerIndex].iPort1);
            m_iCurrentGameServerIndex++;
        }
    }

    private void HandleUserSignupRes(byte[] pMsg, int len)
    {
        Logger.Log("HandleUserSignupRes");
        UserSignUpResDef msg = XConvert.ToObject<UserSignUpResDef>(pMsg);
        switch (msg.cError)
        {
            case SIGNUPSERVER_USER_ERROR.SIGNUPSERVER_USER_ERROR_SUCCESS:
                Logger.Log("UserSignUpResDef OK.");
                RegistConfig _cur = m_pSceneManager.GetCurRegistConfig();
                if (_cur == null)
                {
                    MessageBox.Instance().Show("找不到房间ID为" + AppInfo.iRoomTypeID + ", 请重新登录!");
                }
                else
                {
                    // A locked server, or a competition room with server type 0, connects to the
                    // address in the reply. Everything else picks from the pushed list.
                    if (AppInfo.iLockServerID > 0 || (_cur.IsCompete() && AppInfo.iServerType == 0))
                    {
                        //服务器已锁定 直接连接
                        m_pSceneManager.ConnectToGameServer(msg.iIP1, msg.iPort1);
                    }
                    else
                    {
                        this.ChooseGameServerAndConnect();
                    }
                }
                break;
            // Full, closed and not-open all store their text with the scene manager and retry
            // signup. Server failure and maintenance only show a message, and unknown codes do
            // nothing.
            case SIGNUPSERVER_USER_ERROR.SIGNUPSERVER_USER_ERROR_FULL:
                Logger.Log("场馆满员, 请稍后再试!");
                m_pSceneManager.SetSignupErrorString("场馆满员, 请稍后再试!");
                m_pSceneManager.ReTrySignupServer();
                break;
            case SIGNUPSERVER_USER_ERROR.SIGNUPSERVER_USER_ERROR_CLOSED:
                Logger.Log("本场馆未开放, 请尝试进入其它场馆!");
                m_pSceneManager.SetSignupErrorString("本场馆未开放, 请尝试进入其它场馆!");
                m_pSceneManager.ReTrySignupServer();
                break;
            case SIGNUPSERVER_USER_ERROR.SIGNUPSERVER_USER_ERROR_NOT_OPEN:
                Logger.Log("未到开放时间, 请尝试进入其它场馆!");
                m_pSceneManager.SetSignupErrorString("未到开放时间, 请尝试进入其它场馆!");
                m_pSceneManager.ReTrySignupServer();
                break;
            case SIGNUPSERVER_USER_ERROR.SIGNUPSERVER_USER_ERROR_SVR_FAIL:
                MessageBox.Instance().Show("报名时发生未知错误, 请重新登录!");
                break;
            case SIGNUPSERVER_COMMON_ERROR.SIGNUPSERVER_COMMON_ERROR_MAINTAIN:
                MessageBox.Instance().Show("游戏正在维护中, 请稍后再游戏!");
                break;
            default:
                break;
        }
    }
}//class
