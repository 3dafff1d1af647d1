/*
 * Maintains one client connection to the compete server over the shared network stack in
 * CommonData, dialling through the proxy settings that the signup manager supplies. When the
 * connect result is 0, it marks the stack connected, sends an authentication request with message
 * type 160, and reports success to the signup manager. On a re-login it also asks the signup
 * manager to load the next level. Incoming type 215 messages update the signup manager's
 * waiting-player count; any other type goes to the single handler registered through
 * RegistNetMessageFun.
 */
using UnityEngine;

public class CompeteClient
{
    public string m_strServerIP = "";
    public int m_iServerPort = 0;
    
    public CompeteClient(SignupManagerBase pSignup)
    {
        m_pSignupManager = pSignup;
    }

    public void Connect(string szServerIP, int iServerPort)
    {
        Logger.Log("Connect Compete server: " + szServerIP + ":" + iServerPort);
        
        // Callbacks are set before dialling so that the connect result, incoming messages and
        // disconnects all reach this instance.
        CommonData.m_cNetAllStack.SetCallBack(OnNetMessage, OnDisConnect, OnConnectResult);
        CommonData.m_cNetAllStack.ConnectServer((NetComm.NetProxy.ProxyType)m_pSignupManager.GetProxyType(), m_pSignupManager.GetProxyIP(), (ushort)m_pSignupManager.GetProxyPort(), szServerIP, (ushort)iServerPort,m_pSignupManager.GetProxyUserName(), m_pSignupManager.GetProxyPassword());
        // The address is remembered only for Reconnect. Reconnect dials again but does not set the
        // callbacks again, so it depends on an earlier Connect having set them.
        m_strServerIP = szServerIP;
        m_iServerPort = iServerPort;
    }

    public void Reconnect()
    {
        CommonData.m_cNetAllStack.ConnectServer((NetComm.NetProxy.ProxyType)m_pSignupManager.GetProxyType(), m_pSignupManager.GetProxyIP(), (ushort)m_pSignupManager.GetProxyPort(), m_strServerIP, (ushort)m_iServerPort, m_pSignupManager.GetProxyUserName(), m_pSignupManager.GetProxyPassword());
    }

    /// <summary>
    /// Only 0 counts as success; every other result goes to the failure path.
    /// </summary>
    void OnConnectResult(int result)
    {
        if (result == 0)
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
        CommonData.m_cNetAllStack.Disconnect();
        // Clearing the shared flag makes SendClientMsg refuse to send until the next successful
        // connect sets it again.
        CommonData.m_bAllStackConnected = false;
    }

    public void Lock()
    {
        CommonData.m_cNetAllStack.LockDelayMsg(true);
    }

    public void Unlock()
    {
        CommonData.m_cNetAllStack.LockDelayMsg(false);
    }

    /// <summary>
    /// Returns -1 and shows a common error without sending when the stack is not marked connected.
    /// Otherwise it returns whatever SendCliMsg returns.
    /// </summary>
    int SendClientMsg(object obj, byte type)
    {
        if (!CommonData.m_bAllStackConnected)
        {
            MessageBox.Instance().ShowCommonError("0x010019");
            return -1;
        }

        return CommonData.m_cNetAllStack.SendCliMsg(obj, type, false);
    }
    
    /// <summary>
    /// Type 215 is handled here and not passed on. Any other type goes to the registered handler,
    /// or is dropped when no handler is set.
    /// </summary>
    void OnNetMessage(byte cMsgType, byte[] pMsg, int len)
    {
        switch (cMsgType)
        {
            case 215:
                HandleCompeteWaitPlayerNumNotice(pMsg, len);
                return;
            
        }

        if (handle != null)
            handle(cMsgType, pMsg, len);
    }

    GameClient.MESSAGE_HANDLE handle = null;
    
    /// <summary>
    /// Only one handler is held, so each call replaces the previous one.
    /// </summary>
    public void RegistNetMessageFun(GameClient.MESSAGE_HANDLE h)
    {
        handle = h;
    }

    /// <summary>
    /// The notice is shown only when iCloseByServer is 1, but the connected flag is cleared for
    /// every disconnect.
    /// </summary>
    void OnDisConnect(int iCloseByServer)
    {
        if (iCloseByServer == 1)
        {
            MessageBox.Instance().Show("群发服务器连接已断开!");
        }
        
        CommonData.m_bAllStackConnected = false;
    }

    void OnConnectServerFailed()
    {
        Logger.Log("Connect game server failed.");
        
        MessageBox.Instance().Show("群发服务器连接失败,请重新登录!");
    }

    void OnConnectServerOK()
    {
        Logger.Log("OnConnectServerOK.");
        // The flag must be set before SendAuthenReq, because SendClientMsg checks it and would
        // otherwise refuse the authentication request.
        CommonData.m_bAllStackConnected = true;
        
        SendAuthenReq();
        m_pSignupManager.SetSignupOK(true);

        if(CommonData.m_bIsAgainLogin)
        {
            m_pSignupManager.LoadNextLevel();
        }
    }

    
    void SendAuthenReq()
    {
        Logger.Log("SendAuthenReq");
        FactoryMessage.AuthenReqDef authen = new FactoryMessage.AuthenReqDef();
        authen.iUserID = AppInfo.iUserID;
        authen.szUserToken = AppInfo.szUserToken;
        SendClientMsg(authen, 160);
    }

    void HandleCompeteWaitPlayerNumNotice(byte[] pMsg, int len)
    {
        Logger.Log("HandleCompeteWaitPlayerNumNotice");
        // The payload is deserialized from the whole byte array, and only the current
        // waiting-player count is passed on.
        CompeteWaitPlayerNumNoticeDef def = XConvert.ToObject<CompeteWaitPlayerNumNoticeDef>(pMsg);
        
		m_pSignupManager.CompeteWaitPlayerNum(def.iCurWaitPlayerNum);
	}
    
    SignupManagerBase m_pSignupManager = null;
}
