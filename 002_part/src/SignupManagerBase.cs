/*
 * Unity base behaviour that drives a competition client through the signup, game and compete
 * server connections. Awake runs subclass hooks around creating the three network clients and a
 * CommonData object. The Start coroutine waits for room.xml and parses it into configs keyed by
 * room type id. It then selects the config for AppInfo.iRoomTypeID, passes its limits to the
 * subclass, and runs OnPostStart only if that succeeded. ConnectToSignupServer picks a signup
 * server either by id or by walking open servers with m_iSignupServerIndex, and switches game
 * process instead when the config names a different one. Static AppInfo fields carry the room
 * type, signup server id and game address between these steps.
 */
using System;
using System.Xml;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class SignupManagerBase : MonoBehaviour
{
    protected SignupClient m_signupClient = null;
    protected GameClient m_gameClient = null;
    protected CompeteClient m_competeClient = null;

    /// <summary>
    /// Filled once by GetCompeteConfig, and the first config parsed for a room type wins.
    /// </summary>
    protected Dictionary<int, RegistConfig> m_dicAllConfig = new Dictionary<int, RegistConfig>();
    /// <summary>
    /// Passed to GetRandomOpenServer as the position reached so far; it is -1 before any attempt
    /// and rises by one after each server found.
    /// </summary>
    protected int m_iSignupServerIndex = -1;

    protected bool m_bSignupOK = false;

    protected RegistConfig m_curCompeteConfig = null;

    //报名失败时提示语句
    protected string m_strSignupErrorString = "很抱歉，游戏暂未开放。";

    //网页端返回GC处理
    public int m_iGCPlayServerID = 0;
    public int m_iGCRoomServerID = 0;

    protected SignupManagerBase()
    {
    }

    #region 场景基本函数
    /// <summary>
    /// OnPreAwake and ReadGameInfo run before the clients are created, so overrides of them see
    /// null client fields.
    /// </summary>
    private void Awake()
    {
        OnPreAwake();
        ReadGameInfo();

        //便于赛时查找 客户端.
        m_signupClient = new SignupClient(this);
        m_gameClient = new GameClient(this);
        m_competeClient = new CompeteClient(this);

        //解决GCNetwork调用事件处理超过调用栈的问题.
        GameObject commonData = new GameObject(CommonData.OBJECT_NAME);
        commonData.AddComponent<CommonData>();

        OnPostAwake();
    }

    private IEnumerator Start()
    {
        OnPreStart();
        IResource competeConfigRes = ResourceManager.Instance().LoadLobbyAssets("level1/config/room.xml");
        // Polls once per frame until the resource reports it is loaded.
        while (!competeConfigRes.m_bIsLoaded)
            yield return 0;

        competeConfigRes.m_bCached = false;

        // On failure GetCompeteConfig has already shown a message, and OnPostStart is skipped.
        if (!GetCompeteConfig(competeConfigRes))
        {
            yield break;
        }

        OnPostStart();
    }

    public bool IsSignupOK()
    {
        return m_bSignupOK;
    }

    public void SetSignupOK(bool bOK)
    {
        m_bSignupOK = bOK;
    }

    //断开所有的连接.
    public void DisconnectAll()
    {
        // The signup flag and the shared CommonData connection flags are cleared whether or not
        // each client exists.
        SetSignupOK(false);
        if (null != m_signupClient)
            m_signupClient.Disconnect();
        if (null != m_gameClient)
            m_gameClient.Disconnect();
        if (null != m_competeClient)
            m_competeClient.Disconnect();

        CommonData.m_bGameConnected = false;
        CommonData.m_bAllStackConnected = false;
    }

    //读取游戏的相关的信息.由每个游戏去完成.
    public virtual bool ReadGameInfo()
    {
        return true;
    }

    public virtual void OnPreStart()
    {

    }

    public virtual void OnPostStart()
    {

    }
    #endregion

    #region GC玩玩服务器退出动作
    public void OnReturnGC() 
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The game-over message is posted to the lobby window only in the Windows standalone
            // player, while every platform quits afterwards.
            ComAPI.PostMessage(BaseClientLogic.mLobbyHWnd, (uint)StackMessageID.WM_MSG_COM_DESK_GAMEOVER, (uint)m_iGCPlayServerID, (uint)m_iGCRoomServerID);
        }

        // The coroutine is started by name, so WaitToQuit must keep that exact name; the argument
        // 1 gives a one-second delay before quitting.
        StartCoroutine("WaitToQuit", 1);
    }

    private IEnumerator WaitToQuit(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        AssetUpdate.Quit();
    }
    #endregion

    //读取对应游戏的比赛相关的信息.
    public virtual bool GetCompeteConfig(IResource res)
    {
        if (res.m_bIsError)
        {
            MessageBox.Instance().Show("读取游戏配置信息失败, 请重新登录!");
            return false;
        }

        Logger.Log("读取比赛信息.");

        try
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;

            string content = Encoding.UTF8.GetString(res.bytes);

            xmlDocument.LoadXml(content);

            XmlNode root = xmlDocument.SelectSingleNode("root");
            // Every child node, including any non-element node, goes to RegistConfig.Parse, and
            // nodes it returns null for are skipped.
            foreach (XmlNode node in root.ChildNodes)
            {
                RegistConfig item = RegistConfig.Parse(node);
                if (null != item)
                {
                    if(!m_dicAllConfig.ContainsKey(item.iRoomTypeID))
                    {
                        m_dicAllConfig.Add(item.iRoomTypeID, item);
                    }
                }
            }

            // A file that parses but lacks the current room type shows error 0x010022 with that id
            // and leaves m_curCompeteConfig unchanged.
            if (m_dicAllConfig.ContainsKey(AppInfo.iRoomTypeID))
            {
                m_curCompeteConfig = m_dicAllConfig[AppInfo.iRoomTypeID];
                
                //设置等待报名.
                //参数1:人数满,参数2:人数>人数上限.
                SetPlayerLimit(m_curCompeteConfig.playerLimit, m_curCompeteConfig.playerLimitUp);

                Logger.Log("读取比赛信息完成.");
                return true;
            }
            else
            {
                //找不到比赛.
                MessageBox.Instance().ShowCommonError("0x010022", AppInfo.iRoomTypeID.ToString());
                return false;
            }
        }
        catch (Exception ex)
        {
            // A file without a root element makes root null, and the resulting exception ends up
            // here as well.
            Logger.Log(ex.Message);
            MessageBox.Instance().ShowCommonError("0x010023");
            return false;
        }
    }

    //装载监听回调对象.
    public SignupClient GetSignupClient()
    {
        return m_signupClient;
    }

    public GameClient GetGameClient()
    {
        return m_gameClient;
    }

    public virtual void SetSignupErrorString(string strError)
    {
        m_strSignupErrorString = strError;
    }

    public virtual void OnPreAwake()
    {

    }

    public virtual void OnPostAwake()
    {

    }

    public virtual int GetProxyType()
    {
        return PlayerPrefsRW.GetProxyType();
    }

    public virtual string GetProxyIP()
    {
        return PlayerPrefsRW.GetProxyIP();
    }

    public virtual int GetProxyPort()
    {
        return PlayerPrefsRW.GetProxyPort();
    }

    public virtual string GetProxyUserName()
    {
        return PlayerPrefsRW.GetProxyUserName();
    }

    public virtual string GetProxyPassword()
    {
        return PlayerPrefsRW.GetProxyPassword();
    }

    public void ClearSignupServerIndex()
    {
        m_iSignupServerIndex = -1;
    }
    //替换成另外的报名服务器.
    public virtual void ReconnectSignServer()
    {
        SetSignupOK(false);
        m_gameClient.Disconnect();
        m_signupClient.Disconnect();

        //重新指向第一个.
        // A rejoin has set the server to ask by id; with none set, the list is walked from its first.
        m_iSignupServerIndex = -1;
        // Example: with iSignupServerID 3 the server is requested by id 3; with 0 the open-server
        // list is walked from the start.
        ConnectToSignupServer(AppInfo.iSignupServerID == 0);
    }

    //报名断线重练.
    public virtual void ReTrySignupServer()
    {
        SetSignupOK(false);
        m_gameClient.Disconnect();
        m_signupClient.Disconnect();

        // Unlike ReconnectSignServer this keeps m_iSignupServerIndex, so the walk continues past
        // servers already tried.
        ConnectToSignupServer(true);
    }

    //第一次链接到报名服务器.
    //参数:是否是重练.
    public virtual bool ConnectToSignupServer(bool reTrySignup)
    {
        CommonData.m_bIsAgainLogin = false;

        string strSignupIP = "";
        int iSignupPort = 0;

        string strProcessName = "";
        if (!m_dicAllConfig.ContainsKey(AppInfo.iRoomTypeID))
        {
            MessageBox.Instance().Show("没有找到指定的报名服务器的配置(" + AppInfo.iRoomTypeID + "),请重新登录!");
            // This returns true here and on the other early exits; false means only that a process
            // switch was started.
            return true;
        }

        RegistConfig item = m_dicAllConfig[AppInfo.iRoomTypeID];
        strProcessName = item.gameclientName;

        uint server_time = 0;
        PlayerPrefsRW.GetServerTimer(ref server_time);

        RegistConfig.SignupServerItem signupItem = null;
        if (!reTrySignup)
        {
            signupItem = item.GetSignupServerByID(AppInfo.iSignupServerID);
            if(null == signupItem){
                Logger.LogError("signupItem=null when AppInfo.iSignupServerID=" + AppInfo.iSignupServerID);
            }
        }
        else
        {
            // Clearing the id makes a later ReconnectSignServer walk the list too.
            AppInfo.iSignupServerID = 0;
            //从0开始测试所有的报名服务器.
            signupItem = item.GetRandomOpenServer((int)StandardUtil.GetHour(server_time), m_iSignupServerIndex);
            if (null == signupItem)
            {
                Logger.LogError("signupItem=null when m_iSignupServerIndex=" + m_iSignupServerIndex + ", server_time=" + (int)StandardUtil.GetHour(server_time));
            }
            else
            {
                // The index advances only when a server was found, so a failed attempt retries the
                // same position next time.
                ++m_iSignupServerIndex;
            }
        }

        if (null == signupItem)
        {
            MessageBox.Instance().Show(m_strSignupErrorString);
            return true;
        }

        strSignupIP = signupItem.ip;
        iSignupPort = signupItem.port;
        
        // Example: gameclientName "abc" matches only if GAME_RESOURCE_PATH is "abc/"; on a match
        // the signup connection proceeds, otherwise the process is switched.
        if((strProcessName + "/").CompareTo(ResourceManager.GAME_RESOURCE_PATH) != 0)
        {
            //播放资源应更新.
            if(UnityEngine.Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                // The room type is saved first so the loaded game can read it back.
                PlayerPrefsRW.SetRoomTypeID(AppInfo.iRoomTypeID);
                LevelLoader.Instance().LoadGame(strProcessName);
            }
            else
            {
                ComAPI.PostMessage(BaseClientLogic.mLobbyHWnd, (uint)StackMessageID.WM_MSG_COM_DESK_RESUPDATE, (uint)AppInfo.iRoomTypeID, 0);
                AssetUpdate.Quit();
            }
            return false;
        }

        Logger.Log("报名服务器：" + strSignupIP + ":" + iSignupPort);
        m_signupClient.Connect(strSignupIP, iSignupPort);
        return true;
    }

    //获取对应的比赛配置, 1006, 2006, 3006
    public virtual RegistConfig GetRegistConfig(int roomTypeID)
    {
        if(m_dicAllConfig.ContainsKey(roomTypeID))
            return m_dicAllConfig[roomTypeID];
            
        return null;
    }

    //获取当前比赛的配置.
    public virtual RegistConfig GetCurRegistConfig()
    {
        return GetRegistConfig(AppInfo.iRoomTypeID);
    }

    //从signupID(1、2、3)->roomtypeID(1006,2006,3006)
    public virtual int GetRoomTypeIDBySignupServerID(int signupID)
    {
        // The loop walks a copy of the keys and returns the room type of the first config whose
        // list has this signup id, or 0 if none does. When several configs share the id, the
        // winner depends on dictionary enumeration order.
        foreach (int roomTypeID in new List<int>(m_dicAllConfig.Keys))
        {
            RegistConfig item = m_dicAllConfig[roomTypeID];
            if (null != item)
            {
                RegistConfig.SignupServerItem signupServerItem = item.GetSignupServerByID(signupID);
                if (null != signupServerItem)
                    return signupServerItem.roomtype_id;
            }
        }
        return 0;
    }

    //当鉴权成功后, 自动切换到game服务器.
    public virtual void OnGameAuthenOK()
    {
        m_signupClient.Disconnect();
        //连接比赛服务器
        m_competeClient.Connect(AppInfo.szServerIP, AppInfo.iServerPort + 1);
    }

    //从Signup客户端接受的私有.
    public virtual void ConnectToGameServer(long ip, int port)
    {
        IPAddress IP = new System.Net.IPAddress(ip);
        // Storing the dotted address and port in AppInfo lets ConnectCompete and OnGameAuthenOK
        // reuse them later.
        AppInfo.szServerIP = IP.ToString();
        AppInfo.iServerPort = port;

        m_gameClient.Connect(AppInfo.szServerIP, AppInfo.iServerPort);
    }

    public virtual void ConnectCompete()
    {
        m_competeClient.Connect(AppInfo.szServerIP, AppInfo.iServerPort + 1);
    }

    public void ReLoadCurConfig()
    {
        // Repeats GetCompeteConfig's selection from the already parsed configs without reading the
        // file again.
        if (m_dicAllConfig.ContainsKey(AppInfo.iRoomTypeID))
        {
            m_curCompeteConfig = m_dicAllConfig[AppInfo.iRoomTypeID];

            //设置等待报名.
            SetPlayerLimit(m_curCompeteConfig.playerLimit, m_curCompeteConfig.playerLimitUp);
        }
        else
        {
            //找不到比赛.
            MessageBox.Instance().ShowCommonError("0x010022", AppInfo.iRoomTypeID.ToString());
        }
    }

    public abstract void LoadNextLevel();

    public abstract void BeginCountDown();

    //人数刷新.
    public abstract void CompeteWaitPlayerNum(int num);

    /// <summary>
    /// Called from GetCompeteConfig and ReLoadCurConfig with the selected config's playerLimit and
    /// playerLimitUp.
    /// </summary>
    public abstract void SetPlayerLimit(int player, int playerUp);
}
