/*
 * Abstract Unity scene base for a table-game client: it reads launch parameters, wires callbacks
 * on two NetClient connections, routes incoming game messages to per-type handlers and keeps the
 * per-seat player state that derived scenes draw from. Incoming bytes reach OnGameNetMessage, each
 * handler parses them with XConvert while advancing a shared offset, and player records are
 * written into m_PlayerNode by absolute seat. TranslateAbsPos then builds m_pTablePlayer, a view
 * relative to the local player at index 1, and CallbackPlayerSitDown is called for each occupied
 * chair. OnEndStart needs the game connection to be up before it installs callbacks and replays a
 * stored message. The class also sends disconnect reports over HTTP, keeps failed ones in
 * PlayerPrefs for a later retry, and converts experience values to levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Derived scenes supply the connections, the signup manager, the stored message and the
/// characters, and set m_iMaxPlayerNum. The many empty virtual methods are hooks they may override.
/// </summary>
public abstract class BaseClientLogic : BaseSceneManager {
    
    public bool TEST_VERSION = false;
    public const int MAX_PLAYER_COUNT = 10;
    /// <summary>
    /// Seats in use at this table. It starts at 0, and while it is 0 every loop bounded by it does
    /// nothing and HandleSitdownRes rejects every seat.
    /// </summary>
    protected int m_iMaxPlayerNum = 0;
    /// <summary>
    /// Player records indexed by absolute seat (cTableNumExtra) in the sit-down and join handlers,
    /// but by record order in HandleAgainLoginRes. The objects are reused, and Clear() resets them
    /// rather than replacing them.
    /// </summary>
    public PlayerNodeDef[] m_PlayerNode = new PlayerNodeDef[]{
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef(),
        new PlayerNodeDef()
    };
    /// <summary>
    /// Relative chair view rebuilt by TranslateAbsPos, with index 1 always the local player.
    /// Entries are references to the same PlayerNodeDef objects as m_PlayerNode, so writes through
    /// either array are seen by both. Null means an empty chair.
    /// </summary>
    public PlayerNodeDef[] m_pTablePlayer = new PlayerNodeDef[10];
    /// <summary>
    /// Offline flag per relative chair, kept together with m_cOffLineType and the player's
    /// cDisconnectType.
    /// </summary>
    public bool[] m_bOffLine = new bool[10];
    int[] m_cOffLineType = new int[10];
    protected List<RadiusMsg.ItemInfoDef> m_dicToolItems = new List<RadiusMsg.ItemInfoDef>();
    /// <summary>
    /// Cumulative experience thresholds. Entry k is the total needed to reach level k+2, so the 60
    /// entries cover levels 2 to 61.
    /// </summary>
    private static readonly int[] EXP_NEEDED = new int[]{120, 240, 360, 480, 720, 1080, 1440, 1920, 2400, 3000, 3720, 4560, 5520, 6600, 7800, 9240, 10800, 12480, 14280, 16320, 18480, 20880, 23520, 26400, 29400, 32640, 36120, 39840, 43800, 48000, 52440, 57240, 62280, 67560, 73200, 79200, 85440, 92040, 98880, 106080, 113640, 121560, 129840, 138480, 147480, 156960, 166800, 177000, 187560, 198600, 210000, 221880, 234240, 247080, 260280, 273960, 288120, 302760, 317880, 333516};

    [HideInInspector]
    public int m_iReadyPlayerNum = 0;
    /// <summary>
    /// Returned by GetServerTime. Nothing in this class assigns it.
    /// </summary>
    protected uint m_iServerTime = 0;
    
    
    //client
    //网络连接部分
    public abstract NetClient GetNetClient();
    public abstract void SetNetClient(NetClient client);
    public abstract bool IsClientConnected();
    public abstract void SetClientConnected(bool connect);
    public abstract NetClient GetAllStackNetClient();
    public abstract void SetAllStackNetClient(NetClient client);
    public abstract void SetAllStackConnected(bool connect);
    public abstract bool IsAllStackConnected();
    public abstract SignupManagerBase GetSignupManager();
    public abstract bool IsAgainLogin();
    public abstract byte[] GetTmpMsg();
    public abstract void OnAllStackMsg(byte cMsgType, byte[] pMsg, int len);
    public abstract void OnAllStackDisConnect(int iCloseByServer);
    public abstract void OnAllStackConnectResult(int result);
    public abstract void CallbackApplicationQuit();
    public abstract void ClearTable();
    public abstract void ClearPlayer(int i);
    /// <summary>
    /// Lobby window handle parsed from the fifth command-line token in ReadGameInfo.
    /// OnApplicationQuit only posts to the lobby when it is nonzero.
    /// </summary>
    public static int mLobbyHWnd = 0;
    public static bool m_bIsCompete = false;
    /// <summary>
    /// Set when a buy-item response arrives outside compete mode. It makes OnApplicationQuit notify
    /// the lobby window.
    /// </summary>
    public static bool m_bNeedUpdateMoney = false;
    #region start
    protected int m_iProxyType = 0;
    protected string m_strProxyIP = "";
    protected int m_iProxyPort = 0;
    protected string m_strProxyUserName = "";
    protected string m_strProxyPassword = "";
    /// <summary>
    /// Loads the proxy settings from PlayerPrefsRW and registers OnExternalClickClose with
    /// AssetUpdate. It always returns true.
    /// </summary>
    protected virtual bool OnBeforeStart() {
        m_strProxyIP = PlayerPrefsRW.GetProxyIP();
        m_iProxyPort = PlayerPrefsRW.GetProxyPort();
        m_iProxyType = PlayerPrefsRW.GetProxyType();
        m_strProxyUserName = PlayerPrefsRW.GetProxyUserName();
        m_strProxyPassword = PlayerPrefsRW.GetProxyPassword();

        AssetUpdate.RegistExternalCloseCallBack(new AssetUpdate.EXTERNAL_CLOSE_CALLBACK(OnExternalClickClose));
        return true;
    }
    /// <summary>
    /// In the web player, quitting just runs the quit callbacks. Elsewhere, a quit is cancelled and
    /// turned into an external close request while AssetUpdate.g_bCanQuit is false and a close
    /// callback is registered.
    /// </summary>
    void OnApplicationQuit() {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
            CallbackApplicationQuit();
            if (ResourceManager.Instance() != null) {
                ResourceManager.Instance().CallBackApplicationQuit();
            }
        } else {
            if (!AssetUpdate.g_bCanQuit && AssetUpdate.g_pFunExternalCloseCallBack != null) {
                Application.CancelQuit();
                AssetUpdate.OnExternalRequestClose();
            } else {
                if (m_bNeedUpdateMoney) {
                    if (mLobbyHWnd != 0) {
                        // The random value and a value derived from it and the lobby handle go as
                        // the two message parameters. For example, msg 20000 with handle 600 gives
                        // 10000 + 300 = 10300.
                        uint msg = (uint)UnityEngine.Random.Range(12345, 98765);
                        ComAPI.SendMessage(mLobbyHWnd, 1139, msg, (uint)(msg / 2 + mLobbyHWnd / 2));
                    }
                }

                // Runs on every quit that is not cancelled, after the optional lobby notification.
                CallbackApplicationQuit();
                if (ResourceManager.Instance() != null) {
                    ResourceManager.Instance().CallBackApplicationQuit();
                }
            }
        }

    }
    public virtual void OnExternalClickClose() {
        AssetUpdate.Quit();
    }
    /// <summary>
    /// Fails with an error box when the game connection is down. Otherwise it installs the message,
    /// disconnect and state callbacks before unlocking delayed messages, so no message is handled
    /// before the handlers exist.
    /// </summary>
    protected virtual bool OnEndStart() {
        if (!IsClientConnected()) {
            MessageBox.Instance().ShowCommonError("0x010000");
            return false;
        }

        GetNetClient().SetCallBack(new NetClient.ONNETMSG(OnGameNetMessage),
            new NetClient.ONDISCONNECT(OnDisConnect),
            new NetClient.ONNETSTATE(OnConnectResult));
        GetNetClient().LockDelayMsg(false);
        // Retries disconnect reports saved by earlier sessions. The coroutine is started by name,
        // so renaming the method breaks this call.
        StartCoroutine("CheckSendTmpDisconnectLog");

        byte[] tmp_msg = GetTmpMsg();
        // On a repeat login the stored message is required and is replayed as type 212. On a first
        // entry the enter-game hook runs first, and then any stored message is replayed as type
        // 209.
        if (IsAgainLogin()) {
            if (tmp_msg == null) {
                MessageBox.Instance().ShowCommonError("0x010001");
                return false;
            }
            OnGameNetMessage(212, tmp_msg, tmp_msg.Length);
        } else {
            CallBackCommonEnterGame();
            if (tmp_msg != null) {
                OnGameNetMessage(209, tmp_msg, tmp_msg.Length);
            }
        }

        // The second connection gets its own handlers, which are the abstract OnAllStack* methods,
        // and its delayed messages are unlocked the same way.
        GetAllStackNetClient().SetCallBack(new NetClient.ONNETMSG(OnAllStackMsg),
            new NetClient.ONDISCONNECT(OnAllStackDisConnect),
            new NetClient.ONNETSTATE(OnAllStackConnectResult));
        GetAllStackNetClient().LockDelayMsg(false);
        return true;
    }

    public virtual void CallBackCommonEnterGame() {

    }
    public virtual void OnConnectResult(int result) {
        if (result == NetClient.CONNECT_OK) {
        } else {
        }
    }

    protected virtual void OnUpdate() {

    }

    /// <summary>
    /// Returns false when a web-player PlayerPrefs read fails or the command line is empty or too
    /// short. Money rates come from PlayerPrefs except in the editor, where they are 0.
    /// </summary>
    protected virtual bool ReadGameInfo()
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer) {
            // When chair 1 is still empty, the last m_PlayerNode entry is used as the local
            // player's node and filled in place. Otherwise the stored node is read into a
            // throwaway object just to get the user id.
            if (m_pTablePlayer[1] == null) {
                m_pTablePlayer[1] = m_PlayerNode[9];
                if (!PlayerPrefsRW.GetUserNodeInfo(ref m_pTablePlayer[1])) {
                    return false;
                }
                AppInfo.iUserID = m_pTablePlayer[1].iUserID;
            } else {
                PlayerNodeDef tmp_node = new PlayerNodeDef();
                if (!PlayerPrefsRW.GetUserNodeInfo(ref tmp_node)) {
                    return false;
                }
                AppInfo.iUserID = tmp_node.iUserID;
            }
            if (!PlayerPrefsRW.GetUserToken(ref AppInfo.szUserToken)) {
                return false;
            }
            if (!PlayerPrefsRW.GetRoomTypeID(ref AppInfo.iRoomTypeID)) {
                return false;
            }
            AppInfo.iAdviceRoomTypeID = AppInfo.iRoomTypeID;
        } else if (Application.platform == RuntimePlatform.WindowsPlayer) {
            try {
                string strCmd = ComAPI.GetCommandLineA();
                if (strCmd == null || strCmd == "") {
                    MessageBox.Instance().ShowCommonError("0x100045");
                    return false;
                }
                // A quoted executable path splits on the quotes into ["", path, rest]. The rest
                // gets "1 " in front so the tokens line up with the unquoted form, where token 0
                // is the program. For example, "game.exe" 5 1001 tok 777 becomes [1, 5, 1001, tok,
                // 777].
                string[] strParam = strCmd.Split('"');
                if (strParam.Length > 2) {
                    strCmd = strParam[2];
                    strCmd = "1 " + strCmd;
                } else {
                    strCmd = strParam[0];
                }

                strCmd = strCmd.Trim();
                strParam = strCmd.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Five tokens are needed: a placeholder, then room type, user id, token and lobby
                // window handle.
                if (strParam.Length < 5) {
                    MessageBox.Instance().ShowCommonError("0x100046", strParam.Length + " " + strCmd);
                    return false;
                }
                // Token 3, the user token, is left out of the log.
                Logger.Log("param: " + strParam[1] + " " + strParam[2] + " *** " + strParam[4]);

                AppInfo.iRoomTypeID = int.Parse(strParam[1]);
                AppInfo.iAdviceRoomTypeID = AppInfo.iRoomTypeID;
                AppInfo.iUserID = int.Parse(strParam[2]);
                AppInfo.szUserToken = strParam[3];
                mLobbyHWnd = int.Parse(strParam[4]);
            } catch (Exception ex) {
                Logger.Log(ex.Message);
                MessageBox.Instance().ShowCommonError("0x100047");
            }
        }
        if (Application.platform != RuntimePlatform.WindowsEditor) {
            AppInfo.iSendMoneyRate = PlayerPrefsRW.GetSendMoneyRate(0);
            AppInfo.iRecvMoneyRate = PlayerPrefsRW.GetRecvMoneyRate(0);
        } else {
            AppInfo.iSendMoneyRate = 0;
            AppInfo.iRecvMoneyRate = 0;
        }
        return true;
    }

    public virtual void OnReadToolItemsInfo() {
    }

    public virtual void ReadAchieveInfo() {

    }
    #endregion

    #region 公共消息处理
    // 调整PlayerArr数组的顺序为自己的偏移, 这样可读性更强:) 
    public void TranslateAbsPos() {
        int idx;
        for (idx = 0; idx < MAX_PLAYER_COUNT; idx++) {
            m_pTablePlayer[idx] = null;
        }

        //定位自己
        for (idx = 0; idx < MAX_PLAYER_COUNT; idx++) {
            if (m_PlayerNode[idx].iUserID == AppInfo.iUserID) {
                SetUserInfo(1, m_PlayerNode[idx]);
                break;
            }
        }

        // 设置玩家信息
        for (idx = 0; idx < m_iMaxPlayerNum; idx++) {
            if (m_PlayerNode[idx].cTableNumExtra == -1 ||
                 m_PlayerNode[idx].iUserID == 0 ||
                 m_PlayerNode[idx].iUserID == AppInfo.iUserID)
                continue;

            int iChairID = m_PlayerNode[idx].cTableNumExtra - m_pTablePlayer[1].cTableNumExtra + 1;
            if (iChairID < 0)
                iChairID += m_iMaxPlayerNum;
            else if (iChairID > (m_iMaxPlayerNum - 1))
                iChairID -= m_iMaxPlayerNum;

            SetUserInfo(iChairID, m_PlayerNode[idx]);
        }

        //根据服务器送来的网络情况刷新
        for (int i = 0; i < m_iMaxPlayerNum; ++i) {
            if (m_pTablePlayer[i] != null) {
                m_bOffLine[i] = (m_pTablePlayer[i].cDisconnectType != FactoryMessage.CONNECTION_GOOD);
                m_cOffLineType[i] = m_pTablePlayer[i].cDisconnectType;                
            }
        }    
    }
    
    /// <summary>
    /// Only the upper bound is checked. An out-of-range chair is logged and dropped, and the method
    /// returns false.
    /// </summary>
    private bool SetUserInfo(int iChairID, PlayerNodeDef pTablePlayer) {
        if (iChairID >= MAX_PLAYER_COUNT) {
            Logger.Log("sitdown error: offset=" + iChairID + " abs_offset=" + pTablePlayer.cTableNumExtra + " nick_name=" + pTablePlayer.szNickName);
            return false;
        } else {
            m_pTablePlayer[iChairID] = pTablePlayer;
            Logger.Log("sitdown: offset=" + iChairID + " abs_offset=" + m_pTablePlayer[iChairID].cTableNumExtra + " nick_name=" + m_pTablePlayer[iChairID].szNickName);
            return true;
        }

    }
    void _setHandJewelry2(int i, int nail, int finger, int tattoo, int wrist) {
        m_PlayerNode[i].iMJHandDressID1 = nail;
        m_PlayerNode[i].iMJHandDressID2 = finger;
        m_PlayerNode[i].iMJHandDressID3 = tattoo;
        m_PlayerNode[i].iMJHandDressID4 = wrist;
    }
    /// <summary>
    /// Assigns four fixed hand-dress ids chosen by cSexType 0 to 7. Any other value leaves the four
    /// fields unchanged.
    /// </summary>
    void _fillHandJewelry(int i) {
        if (m_PlayerNode[i].cSexType == 0) _setHandJewelry2(i
            , 0x200102, 0
            , 0x200201, 0x200301);
        else if (m_PlayerNode[i].cSexType == 1) _setHandJewelry2(i
            , 0x210002, 0x210107
            , 0, 0x210302);
        else if (m_PlayerNode[i].cSexType == 2) _setHandJewelry2(i
            , 0, 0
            , 0, 0x200302);
        else if (m_PlayerNode[i].cSexType == 3) _setHandJewelry2(i
            , 0x210011, 0x210108
            , 0x210204, 0);
        else if (m_PlayerNode[i].cSexType == 4) _setHandJewelry2(i
            , 0, 0x200103
            , 0x200204, 0);
        else if (m_PlayerNode[i].cSexType == 5) _setHandJewelry2(i
            , 0x210009, 0x210106
            , 0x210202, 0x210301);
        else if (m_PlayerNode[i].cSexType == 6) _setHandJewelry2(i
            , 0, 0x200111
            , 0x200203, 0);
        else if (m_PlayerNode[i].cSexType == 7) _setHandJewelry2(i
            , 0x210010, 0
            , 0, 0);
    }

    /// <summary>
    /// On success the ready request is sent before the player list is parsed. Each PlayerInfoDef is
    /// read from the same buffer right after the header, advancing offset.
    /// </summary>
    public virtual void HandleSitdownRes(byte[] pMsg, int len) {
        int offset = 0;
        FactoryMessage.SitDownResDef msg = XConvert.ToObject<FactoryMessage.SitDownResDef>(pMsg, ref offset);
        Logger.Log("msg.iTableNum=" + msg.iTableNum + " msg.cTableNumExtra=" + msg.cTableNumExtra + " msg.cPlayerNum=" + msg.cPlayerNum);
        if (msg.cError == 0) {
            FactoryMessage.ReadyReqDef send_msg = new FactoryMessage.ReadyReqDef();
            SendClientMsg(send_msg, (byte)FactoryMessage.OP_READY_REQ);

            for( int i = 0; i < MAX_PLAYER_COUNT; i++ ) {
                m_PlayerNode[i].Clear();
            }            

            int iPlayerNum = msg.cPlayerNum;
            // Reads at most MAX_PLAYER_COUNT records even if cPlayerNum is larger.
            for (int i = 0; i < iPlayerNum && i < MAX_PLAYER_COUNT; i++) {
                FactoryMessage.PlayerInfoDef player = XConvert.ToObject<FactoryMessage.PlayerInfoDef>(pMsg, ref offset);
                // A seat outside 0..m_iMaxPlayerNum-1 shows an error and returns at once. The
                // remaining records are never read, and TranslateAbsPos and the sit-down callbacks
                // are skipped.
                if (player.cTableNumExtra >= 0 && player.cTableNumExtra < m_iMaxPlayerNum) {
                    m_PlayerNode[player.cTableNumExtra].cDisconnectType = player.cDisconnectType;
                    m_PlayerNode[player.cTableNumExtra].cIfReady = player.cIfReady;
                    m_PlayerNode[player.cTableNumExtra].cSexType = player.cSexType;
                    m_PlayerNode[player.cTableNumExtra].cTableNumExtra = player.cTableNumExtra;
                    m_PlayerNode[player.cTableNumExtra].cVipType = player.cVipType;
                    m_PlayerNode[player.cTableNumExtra].iCompeteAmount = player.iCompeteAmount;
                    m_PlayerNode[player.cTableNumExtra].iAchievePoint = player.iAchievementPoint;
                    m_PlayerNode[player.cTableNumExtra].iExpValue = player.iExpValue;
                    m_PlayerNode[player.cTableNumExtra].iHairDressID = player.iHeadDressID;
                    m_PlayerNode[player.cTableNumExtra].iJewelryDressID = player.iJewelryDressID;
                    m_PlayerNode[player.cTableNumExtra].iFaceDressID = player.iFaceDressID;
                    m_PlayerNode[player.cTableNumExtra].iShoesDressID = player.iShoesDressID;
                    m_PlayerNode[player.cTableNumExtra].iSkinDressID = player.iSkinDressID;
                    m_PlayerNode[player.cTableNumExtra].iSuitDressID = player.iSuitDressID;
                    m_PlayerNode[player.cTableNumExtra].iTitleNameID = player.iTitleNameID;
                    m_PlayerNode[player.cTableNumExtra].iTrousersDressID = player.iTrousersDressID;
                    m_PlayerNode[player.cTableNumExtra].iUserID = player.iUserID;
                    m_PlayerNode[player.cTableNumExtra].iBuffA0 = player.iBuffA0;
                    m_PlayerNode[player.cTableNumExtra].iBuffA1 = player.iBuffA1;
                    m_PlayerNode[player.cTableNumExtra].iBuffA2 = player.iBuffA2;
                    m_PlayerNode[player.cTableNumExtra].iBuffB0 = player.iBuffB0;
                    m_PlayerNode[player.cTableNumExtra].iBuffB1 = player.iBuffB1;
                    m_PlayerNode[player.cTableNumExtra].iBuffB2 = player.iBuffB2;
                    m_PlayerNode[player.cTableNumExtra].szNickName = player.szNickName;
                    m_PlayerNode[player.cTableNumExtra].iCoatDressID = player.iBodyDressID;
                    m_PlayerNode[player.cTableNumExtra].iFirstMoney = player.iFirstMoney;
                    m_PlayerNode[player.cTableNumExtra].iSecondMoney = player.iSecondMoney;
                    m_PlayerNode[player.cTableNumExtra].iPrimaryOrder = player.iPrimaryOrder;
                    m_PlayerNode[player.cTableNumExtra].iPrimaryPoint = player.iPrimaryPoint;
                    m_PlayerNode[player.cTableNumExtra].iFinalYB = player.iFinalYB;
                    m_PlayerNode[player.cTableNumExtra].iFinalGCMoney = player.iFinalGCMoney;

                    _fillHandJewelry(player.cTableNumExtra);
                } else {
                    MessageBox.Instance().ShowCommonError("0x010002", player.cTableNumExtra + "");
                    return;
                }
            }

            // The relative view must be rebuilt before the callbacks, because those are given
            // relative chair indices.
            TranslateAbsPos();
            for (int i = 0; i < MAX_PLAYER_COUNT; i++) {
                if (m_pTablePlayer[i] != null) {
                    CallbackPlayerSitDown(i);
                }
            }
        } else {
            // 这里处理特殊情况下重新登陆游戏, 严重错误
            switch (msg.cError) {
                case 1:
                    MessageBox.Instance().Show("玩家的状态错误, 请重新登录!");
                    break;
                case FactoryMessage.NOT_FIND_SUITABLE_SEAT:
                    MessageBox.Instance().Show("未找到合适的座位, 请重新登录!");
                    break;
                case FactoryMessage.CURRENT_SEAT_HAS_A_PLAYER:
                    MessageBox.Instance().Show("座位已有人, 请重新登录!");
                    break;
                default:
                    Logger.Log("not finish yeat." + msg.cError);
                    break;
            }

        }
    }

    public virtual void CallbackPlayerSitDown(int i) {

    }

    /// <summary>
    /// Sets the game state even when no seated player matches the user id.
    /// </summary>
    public virtual void HandleReadyNotice(byte[] pMsg, int len) {
        AppInfo.iGameState = GAME_STATE.WAIT_START;

        int offset = 0;
        FactoryMessage.ReadyNoticeDef msgReady = XConvert.ToObject<FactoryMessage.ReadyNoticeDef>(pMsg, ref offset);
        for (int i = 0; i < m_iMaxPlayerNum; i++) {
            if (m_pTablePlayer[i] != null && m_pTablePlayer[i].iUserID == msgReady.iUserID) {
                m_pTablePlayer[i].cIfReady = FactoryMessage.READY;
            }
        }
    }

    /// <summary>
    /// If the local player (chair 1) left, every other chair is cleared. Otherwise the leaver goes
    /// through CallBackOtherPlayerDisconnect, which can keep the seat during a game.
    /// </summary>
    public virtual void OnCommonLeaveTableMsg(FactoryMessage.TablePlayerLeaveDef msg, int playerIndex) {
        if (playerIndex == 1) {
            for (int i = 0; i < m_iMaxPlayerNum; i++) {
                if (i == 1) continue;
                ClearPlayer(i);

            }
        } else {
            if (playerIndex != 1) {
                CallBackOtherPlayerDisconnect(playerIndex);
            }
        }
    }

    /// <summary>
    /// Only the first chair whose user id matches is handled.
    /// </summary>
    public void HandleTableLeaveNotice(byte[] pMsg, int len) {
        int offset = 0;
        FactoryMessage.TablePlayerLeaveDef msgTableLeave = XConvert.ToObject<FactoryMessage.TablePlayerLeaveDef>(pMsg, ref offset);
        for (int i = 0; i < MAX_PLAYER_COUNT; i++) {
            if (m_pTablePlayer[i] != null && m_pTablePlayer[i].iUserID == msgTableLeave.iUserID) {
                OnCommonLeaveTableMsg(msgTableLeave, i);
                break;
            }
        }
    }

    public virtual void OnReturnToLobby(int i) {
        Logger.Log("OnReturnToLobby: index=" + i);
    }
    public virtual void OnLeaveTable(int i) {
        Logger.Log("OnLeaveTable: index=" + i);
    }
    /// <summary>
    /// An index outside 0..m_iMaxPlayerNum-1 shows an error with the index appended. The local
    /// chair is ignored, and any other chair goes to CallBackOtherPlayerDisconnect.
    /// </summary>
    public virtual void OnGameDisconnect(int i) {
        if (i < 0 || i >= m_iMaxPlayerNum) {
            MessageBox.Instance().ShowCommonError("0x010003" + i);
            return;
        }
        Logger.Log("OnGameDisconnect: index=" + i);
        //My connection disconnected will not do anything 
        if (i == 1) {
            return;
        }
        CallBackOtherPlayerDisconnect(i);
    }
    /// <summary>
    /// Same checks as OnGameDisconnect, and it ends on the same callback.
    /// </summary>
    public virtual void OnGameLeave(int i) {
        if (i < 0 || i >= m_iMaxPlayerNum) {
            MessageBox.Instance().ShowCommonError("0x010004" + i);
            return;
        }
        Logger.Log("OnGameLeave: index=" + i);
        //My connection disconnected will not do anything 
        if (i == 1) {
            return;
        }
        CallBackOtherPlayerDisconnect(i);

    }

    public virtual void CallPlayeroginAgainNotice( byte[] pMsg, int len) {
    }

    /// <summary>
    /// Restores the matching chair to a good connection in all three places the state is kept, then
    /// fires the chair hook. The raw-message hook runs whether or not a chair matched.
    /// </summary>
    void HandleLoginAgainNotice(byte[] pMsg, int len)
    {
        int offset = 0;
        FactoryMessage.AgainLoginOtherNoticeDef msg = XConvert.ToObject<FactoryMessage.AgainLoginOtherNoticeDef>(pMsg, ref offset);
        for (int i = 0; i < MAX_PLAYER_COUNT; i++)
        {
            if (m_pTablePlayer[i] != null && m_pTablePlayer[i].iUserID == msg.iUserID)
            {
                m_bOffLine[i] = false;
                m_cOffLineType[i] = FactoryMessage.CONNECTION_GOOD;
                m_pTablePlayer[i].cDisconnectType = FactoryMessage.CONNECTION_GOOD;
                CallBackOtherPlayerLoginAgainNotice(i);
                break;
            }
        }

        CallPlayeroginAgainNotice(pMsg, len);
    }

    /// <summary>
    /// Rebuilds the table after a repeat login. The seat comes from the response, the table is
    /// reset and the records are refilled. Unlike HandleSitdownRes, records go into m_PlayerNode by
    /// their order in the message, and those with seat -1 leave their slot cleared.
    /// </summary>
    void HandleAgainLoginRes(byte[] pMsg, int len) {
        int offset = 0;
        FactoryMessage.AgainLoginResDef msg = XConvert.ToObject<FactoryMessage.AgainLoginResDef>(pMsg, ref offset);

        AppInfo.cTableNumExtra = msg.cTableNumExtra;

        ResetTableState();

        int i = 0;
        for (; i < MAX_PLAYER_COUNT; i++)
            m_PlayerNode[i].Clear();

        int iPlayerNum = msg.cPlayerNum;
        FactoryMessage.PlayerInfoDef p = null;
        for (i = 0; i < iPlayerNum && i < MAX_PLAYER_COUNT; i++) {
            p = XConvert.ToObject<FactoryMessage.PlayerInfoDef>(pMsg, ref offset);
            if (p.cTableNumExtra == -1) continue;
            m_PlayerNode[i].cDisconnectType = p.cDisconnectType;
            m_PlayerNode[i].cIfReady = p.cIfReady;
            m_PlayerNode[i].cSexType = p.cSexType;
            m_PlayerNode[i].cTableNumExtra = p.cTableNumExtra;
            m_PlayerNode[i].cVipType = p.cVipType;
            m_PlayerNode[i].iCompeteAmount = p.iCompeteAmount;
            m_PlayerNode[i].iAchievePoint = p.iAchievementPoint;
            m_PlayerNode[i].iExpValue = p.iExpValue;
            m_PlayerNode[i].iHairDressID = p.iHeadDressID;
            m_PlayerNode[i].iJewelryDressID = p.iJewelryDressID;
            m_PlayerNode[i].iFaceDressID = p.iFaceDressID;
            m_PlayerNode[i].iShoesDressID = p.iShoesDressID;
            m_PlayerNode[i].iSkinDressID = p.iSkinDressID;
            m_PlayerNode[i].iSuitDressID = p.iSuitDressID;
            m_PlayerNode[i].iTitleNameID = p.iTitleNameID;
            m_PlayerNode[i].iTrousersDressID = p.iTrousersDressID;
            m_PlayerNode[i].iUserID = p.iUserID;
            m_PlayerNode[i].iBuffA0 = p.iBuffA0;
            m_PlayerNode[i].iBuffA1 = p.iBuffA1;
            m_PlayerNode[i].iBuffA2 = p.iBuffA2;
            m_PlayerNode[i].iBuffB0 = p.iBuffB0;
            m_PlayerNode[i].iBuffB1 = p.iBuffB1;
            m_PlayerNode[i].iBuffB2 = p.iBuffB2;
            m_PlayerNode[i].szNickName = p.szNickName;

            m_PlayerNode[i].iCoatDressID = p.iBodyDressID;
            m_PlayerNode[i].iFirstMoney = p.iFirstMoney;
            m_PlayerNode[i].iSecondMoney = p.iSecondMoney;
            m_PlayerNode[i].iPrimaryOrder = p.iPrimaryOrder;
            m_PlayerNode[i].iPrimaryPoint = p.iPrimaryPoint;
            m_PlayerNode[i].iFinalYB = p.iFinalYB;
            m_PlayerNode[i].iFinalGCMoney = p.iFinalGCMoney;
            _fillHandJewelry(i);
        }

        TranslateAbsPos();
        for (i = 0; i < MAX_PLAYER_COUNT; i++) {
            if (m_pTablePlayer[i] != null) {
                CallbackPlayerSitDown(i);
            }
        }

        // offset now points past the player records, so the hook can parse any data that follows
        // them.
        CallBackAgainLoginRes(pMsg, offset, len);
    }

    /// <summary>
    /// The join header is read only to advance offset to the PlayerInfoDef that follows it. Any
    /// exception in parsing or the callbacks is swallowed.
    /// </summary>
    public void HandleOtherJionRes(byte[] pMsg, int len) {
        try {
            int offset = 0;
            FactoryMessage.TablePlayerJoinDef msgTableLeave = XConvert.ToObject<FactoryMessage.TablePlayerJoinDef>(pMsg, ref offset);
            FactoryMessage.PlayerInfoDef player = XConvert.ToObject<FactoryMessage.PlayerInfoDef>(pMsg, ref offset);

            int iPlayerIndex = 0;
            // This bound is MAX_PLAYER_COUNT, not m_iMaxPlayerNum. A seat in between is stored,
            // but TranslateAbsPos never places it.
            if (player.cTableNumExtra >= 0 && player.cTableNumExtra < MAX_PLAYER_COUNT) {
                iPlayerIndex = player.cTableNumExtra;
            } else {
                MessageBox.Instance().ShowCommonError("0x010005", player.cTableNumExtra + "");
                return;
            }

            m_PlayerNode[iPlayerIndex].cDisconnectType = player.cDisconnectType;
            m_PlayerNode[iPlayerIndex].cIfReady = player.cIfReady;
            m_PlayerNode[iPlayerIndex].cSexType = player.cSexType;
            m_PlayerNode[iPlayerIndex].cTableNumExtra = player.cTableNumExtra;
            m_PlayerNode[iPlayerIndex].cVipType = player.cVipType;
            m_PlayerNode[iPlayerIndex].iCompeteAmount = player.iCompeteAmount;
            m_PlayerNode[iPlayerIndex].iAchievePoint = player.iAchievementPoint;
            m_PlayerNode[iPlayerIndex].iExpValue = player.iExpValue;
            m_PlayerNode[iPlayerIndex].iHairDressID = player.iHeadDressID;
            m_PlayerNode[iPlayerIndex].iJewelryDressID = player.iJewelryDressID;
            m_PlayerNode[iPlayerIndex].iFaceDressID = player.iFaceDressID;
            m_PlayerNode[iPlayerIndex].iShoesDressID = player.iShoesDressID;
            m_PlayerNode[iPlayerIndex].iSkinDressID = player.iSkinDressID;
            m_PlayerNode[iPlayerIndex].iSuitDressID = player.iSuitDressID;
            m_PlayerNode[iPlayerIndex].iTitleNameID = player.iTitleNameID;
            m_PlayerNode[iPlayerIndex].iTrousersDressID = player.iTrousersDressID;
            m_PlayerNode[iPlayerIndex].iUserID = player.iUserID;
            m_PlayerNode[iPlayerIndex].iBuffA0 = player.iBuffA0;
            m_PlayerNode[iPlayerIndex].iBuffA1 = player.iBuffA1;
            m_PlayerNode[iPlayerIndex].iBuffA2 = player.iBuffA2;
            m_PlayerNode[iPlayerIndex].iBuffB0 = player.iBuffB0;
            m_PlayerNode[iPlayerIndex].iBuffB1 = player.iBuffB1;
            m_PlayerNode[iPlayerIndex].iBuffB2 = player.iBuffB2;
            m_PlayerNode[iPlayerIndex].szNickName = player.szNickName;
            m_PlayerNode[iPlayerIndex].iCoatDressID = player.iBodyDressID;
            m_PlayerNode[iPlayerIndex].iFirstMoney = player.iFirstMoney;
            m_PlayerNode[iPlayerIndex].iSecondMoney = player.iSecondMoney;
            m_PlayerNode[iPlayerIndex].iPrimaryOrder = player.iPrimaryOrder;
            m_PlayerNode[iPlayerIndex].iPrimaryPoint = player.iPrimaryPoint;
            m_PlayerNode[iPlayerIndex].iFinalYB = player.iFinalYB;
            m_PlayerNode[iPlayerIndex].iFinalGCMoney = player.iFinalGCMoney;
            _fillHandJewelry(player.cTableNumExtra);

            TranslateAbsPos();
            // 查找该玩家的刷新
            for (int i = 0; i < MAX_PLAYER_COUNT; i++) {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == iPlayerIndex) {
                    CallbackPlayerSitDown(i);
                    break;
                }
            }
        } catch (System.Exception) {
            return;
        }

    }

    /// <summary>
    /// Only the MSG_KICK type shows a message. Other types and parse errors are ignored.
    /// </summary>
    public void HandleKickOutReq(byte[] pMsg, int len) {
        try {
            int offset = 0;
            FactoryMessage.KickOutServerDef msg = XConvert.ToObject<FactoryMessage.KickOutServerDef>(pMsg, ref offset);
            int type = msg.cType;
            if (type == FactoryMessage.MSG_KICK) {
                MessageBox.Instance().Show("账号被其他玩家登陆!");
            }
        } catch (System.Exception) {

        }
    }
    #endregion

    #region rev/send msg

    public virtual void OnAuthenOK()
    {

    }
    public virtual void HandleNetMessage(byte cMsgType, byte[] pMsg, int len) {

    }
    
    public virtual void HandleEnergyAwardNotice(byte[] pMsg, int len) {
        try {
            int offset = 0;
            FactoryMessage.EnergyAwardNoticeDef msg = XConvert.ToObject<FactoryMessage.EnergyAwardNoticeDef>(pMsg, ref offset);

        } catch (System.Exception) {
            Logger.Log("exception threw..");
        }
        
    }
    /// <summary>
    /// Copies the extra user data into AppInfo and, in the Windows player, puts the server version
    /// into the window title. It then calls the overridable HandleExtraUserInfoRes. Exceptions are
    /// logged only.
    /// </summary>
    public void HandleExtraUserInfoRes2(byte[] pMsg, int len) {
        try {
            int offset = 0;
            FactoryMessage.ExtraUserInfoResDef msg = XConvert.ToObject<FactoryMessage.ExtraUserInfoResDef>(pMsg, ref offset);
            AppInfo.iEnergyValue = msg.iEnergyValue;
            AppInfo.iTaskPoint = msg.iTaskPoint;
            AppInfo.iJBKPoint = msg.iJBKPoint;
            AppInfo.szServerVersion = StandardUtil.ByteArray2Str(msg.szServerVersion);
            AppInfo.iBKExpValue = msg.iBKExpValue;

            if (Application.platform == RuntimePlatform.WindowsPlayer) {
                UnityWindowMsg.SetWindowTitle(AppInfo.szGameName + " " + AppInfo.szClientVersion + " " + AppInfo.szServerVersion);
            }

            HandleExtraUserInfoRes(pMsg, len);
        } catch (System.Exception) {
            Logger.Log("exception threw.." );
        }
        
    }
    public virtual void HandleExtraUserInfoRes(byte[] pMsg, int len) {
    }
    /// <summary>
    /// Types without a case here, and buy-item responses, go to HandleNetMessage for the derived
    /// class to handle.
    /// </summary>
    public void OnGameNetMessage(byte cMsgType, byte[] pMsg, int len) {
        switch (cMsgType) {
            case FactoryMessage.OP_SITDOWN_RES:
                HandleSitdownRes(pMsg, len);
                break;

            case FactoryMessage.OP_READY_NOTICE:
                HandleReadyNotice(pMsg, len);
                break;
            case FactoryMessage.OP_LOGIN_AGAIN_NOTICE:
                HandleLoginAgainNotice(pMsg, len);
                break;
            case FactoryMessage.OP_AGAIN_LOGIN_RES:
                HandleAgainLoginRes(pMsg, len);
                break;
            case FactoryMessage.OP_KICK_OUT_SERVER:
                HandleKickOutReq(pMsg, len);
                break;
            case FactoryMessage.OP_2CLI_PLAYER_LEAVE_NOTICE:
                HandleTableLeaveNotice(pMsg, len);
                break;
            case FactoryMessage.OP_JOIN_RES:
                HandleOtherJionRes(pMsg, len);
                break;
            case RadiusMsg.TYPE_MANAGE_ACHIEVEMENT_RES:
                HandleAchieveInfoRes(pMsg, len);
                break;
            case FactoryMessage.OP_URGE_CARD_NOTICE:
                HandleUrgeCardNotice(pMsg, len);
                break;
            case FactoryMessage.OP_EXTRAUSER_INFO_RES:
                HandleExtraUserInfoRes2(pMsg, len);
                break;
            case FactoryMessage.OP_ENERGYAWARD_NOTICE:
                HandleEnergyAwardNotice(pMsg, len);
                break;
            case FactoryMessage.OP_CLI_ESCAPE_RES:
                HandleEscapeRes(pMsg, len);
                break;
            case FactoryMessage.OP_MONEY_NOT_ENOUGH_NOTICE:
                HandleMoneyNotEnoughNotice(pMsg, len);
                break;
            case RadiusMsg.TYPE_ACTIVITY_RES:
                HandleAcitivityPointRes(pMsg, len);
                break;
            
            case FactoryMessage.OP_SERVER_TRANSFER_MSG:
                HandleServerTransferMsg(pMsg, len);
                break;
            case RadiusMsg.TYPE_BUY_ITEM_RES:
                // The lobby money refresh on quit is requested only outside compete mode.
                if (!m_bIsCompete) {
                    m_bNeedUpdateMoney = true;
                }
                HandleNetMessage(cMsgType, pMsg, len);
                break;
           
            default:
                HandleNetMessage(cMsgType, pMsg, len);
                break;
        }
    }

    /// <summary>
    /// Moves to another server: drops every signup connection, maps the new signup server id to a
    /// room type, zeroes the signup and lock ids, then reconnects. Without a signup manager it only
    /// shows an error box.
    /// </summary>
    public virtual void HandleServerTransferMsg(byte[] pMsg, int len) {
        SignupManagerBase pSignupManager = GetSignupManager();
        if (pSignupManager != null) {
            int iOffset = 0;
            FactoryMessage.ServerTransferMsgDef pMsgDef = XConvert.ToObject<FactoryMessage.ServerTransferMsgDef>(pMsg, ref iOffset);

            pSignupManager.DisconnectAll();
            pSignupManager.ClearSignupServerIndex();

            AppInfo.iServerType = pMsgDef.iServerType;
            AppInfo.iRoomTypeID = pSignupManager.GetRoomTypeIDBySignupServerID(pMsgDef.iSignupServerID);                 
            AppInfo.iSignupServerID = 0;
            AppInfo.iLockServerID = 0;

            pSignupManager.ConnectToSignupServer(true);
        }
        else {
            MessageBox.Instance().Show("抱歉, 游戏出现未知错误, 请重新登录!");
        }
    }


    public virtual void HandleEscapeRes(byte[] pMsg, int len) {
        Logger.Log("HandleEscapeRes.......................");
        AssetUpdate.Quit();
    }
    /// <summary>
    /// Quits one second after sending, whether or not HandleEscapeRes arrives first. That handler
    /// also quits.
    /// </summary>
    public void SendEscapeMsg(sbyte reason) {

        FactoryMessage.EscapeReqMsgDef msg = new FactoryMessage.EscapeReqMsgDef();
        msg.cEscapeReason = reason;
        Logger.Log("SendEscapeMsg(" + reason + ").......................");
        SendClientMsg(msg, FactoryMessage.OP_CLI_ESCAPE_REQ);

        StartCoroutine("_delayQuit");
    }
    IEnumerator _delayQuit() {
        yield return new WaitForSeconds(1.0f);
        AssetUpdate.Quit();
         
    }
    public virtual void HandleUrgeCardNotice(byte[] pMsg, int len) {
    }

    /// <summary>
    /// Type 2 sets the point total and reports a change of 0. Type 3 adds to it and reports the
    /// delta, so 10 points plus an award of 5 becomes 15 and the callback gets 5.
    /// </summary>
    public void HandleAcitivityPointRes(byte[] pMsg, int len) {
        int offset = 0;
        FactoryMessage.LotteryBringClientDef msg = XConvert.ToObject<FactoryMessage.LotteryBringClientDef>(pMsg, ref offset);
        if (msg.iType == 2 /*活动初始化交互*/) {
            AppInfo.iLotteryOne1 = msg.iLotteryOne1;
            CallBackActivityPointChanged(0);
        } else if (msg.iType == 3 /*者玩家为好频道赢取胜分奖*/) {
            AppInfo.iLotteryOne1 += msg.iLotteryOne1;
            CallBackActivityPointChanged(msg.iLotteryOne1);
        } else {
            Logger.Log("unknow activity type[" + msg.iType + "], point[" + msg.iLotteryOne1 + "].");
        }
    }

    public virtual void CallBackActivityPointChanged(int diff_point) {
        Logger.Log("activity changed[" + diff_point + "].");
    }
    /// <summary>
    /// Reads iAchiNum records after the header. Each record's 5 achievement flags go to
    /// OnGetAchieveInfo as info and its 20 buff values as flag. The list is cleared and reused for
    /// each record, and GetRange copies each slice into a new array.
    /// </summary>
    public virtual void HandleAchieveInfoRes(byte[] pMsg, int len) {
        int offset = 0;
        RadiusMsg.RadiusAchievementInfoDef msg = XConvert.ToObject<RadiusMsg.RadiusAchievementInfoDef>(pMsg, ref offset);
        Logger.Log( msg.iUserID + ": achieve num=" + msg.iAchiNum);
        List<UInt32> flag_and_points = new List<UInt32>();
        for (int j = 0; j < msg.iAchiNum; ++j) {
            RadiusMsg.AchievementAccInfoDef detail = XConvert.ToObject<RadiusMsg.AchievementAccInfoDef>(pMsg, ref offset);
            flag_and_points.Clear();
            flag_and_points.Add((UInt32)detail.iAchievementFlag1);
            flag_and_points.Add((UInt32)detail.iAchievementFlag2);
            flag_and_points.Add((UInt32)detail.iAchievementFlag3);
            flag_and_points.Add((UInt32)detail.iAchievementFlag4);
            flag_and_points.Add((UInt32)detail.iAchievementFlag5);
            flag_and_points.Add((UInt32)detail.iBuffValue1);
            flag_and_points.Add((UInt32)detail.iBuffValue2);
            flag_and_points.Add((UInt32)detail.iBuffValue3);
            flag_and_points.Add((UInt32)detail.iBuffValue4);
            flag_and_points.Add((UInt32)detail.iBuffValue5);
            flag_and_points.Add((UInt32)detail.iBuffValue6);
            flag_and_points.Add((UInt32)detail.iBuffValue7);
            flag_and_points.Add((UInt32)detail.iBuffValue8);
            flag_and_points.Add((UInt32)detail.iBuffValue9);
            flag_and_points.Add((UInt32)detail.iBuffValue10);
            flag_and_points.Add((UInt32)detail.iBuffValue11);
            flag_and_points.Add((UInt32)detail.iBuffValue12);
            flag_and_points.Add((UInt32)detail.iBuffValue13);
            flag_and_points.Add((UInt32)detail.iBuffValue14);
            flag_and_points.Add((UInt32)detail.iBuffValue15);
            flag_and_points.Add((UInt32)detail.iBuffValue16);
            flag_and_points.Add((UInt32)detail.iBuffValue17);
            flag_and_points.Add((UInt32)detail.iBuffValue18);
            flag_and_points.Add((UInt32)detail.iBuffValue19);
            flag_and_points.Add((UInt32)detail.iBuffValue20);
            OnGetAchieveInfo(detail.iGameID, flag_and_points.GetRange(0, 5).ToArray(), flag_and_points.GetRange(5, 20).ToArray());                
        }
    }

    /// <summary>
    /// Locks delayed messages first, so later game messages are held while the notice is shown. An
    /// iReserved of 53 selects the other message text.
    /// </summary>
    public virtual void HandleMoneyNotEnoughNotice(byte[] pMsg, int len) {
        LockDelayMsg(true);
        int offset = 0;
        FactoryMessage.MoneyNotEnoughNoticeDef msg = XConvert.ToObject<FactoryMessage.MoneyNotEnoughNoticeDef>(pMsg, ref offset);
        if (msg.iReserved == 53) {
            MessageBox.Instance().Show("抱歉,房间正在维护,即将退出!");
        } else {
            MessageBox.Instance().Show("您的金币或美刀低于房间限制,即将退出!");
        }
    }

    public virtual void OnGetAchieveInfo(int gid, UInt32[] info, UInt32[] flag) {

    }
    
    #endregion


    #region 方法

    /// <summary>
    /// Any exception from the client, including a missing one, becomes an error box.
    /// </summary>
    public void LockDelayMsg(bool bLock) {
        try {
            Logger.Log("bLock=" + bLock);
            GetNetClient().LockDelayMsg(bLock);
        } catch {
            MessageBox.Instance().ShowCommonError("0x010006");
        }
    }

    public bool IsClientMsgLocked() {
        return GetNetClient().IsLocked();
    }

    /// <summary>
    /// Returns -1 without sending when there is no client or it is not connected. Otherwise it
    /// returns the result of SendCliMsg.
    /// </summary>
    public virtual int SendClientMsg(object obj, byte type) {
        if (GetNetClient() == null || !IsClientConnected()) {
            MessageBox.Instance().ShowCommonError("0x010007");
            return -1;
        }
        return GetNetClient().SendCliMsg(obj, type, false);
    }

    public void SendAuthenReq() {
        FactoryMessage.AuthenReqDef authenMsg = new FactoryMessage.AuthenReqDef();
        authenMsg.iUserID = AppInfo.iUserID;
        authenMsg.szUserToken = AppInfo.szUserToken;
        SendClientMsg(authenMsg, FactoryMessage.OP_AUTHEN_REQ);
    }

    public virtual void SendUrgeCardMsg(int id) {
        RadiusMsg.TableChatInfoDef msg_chat = new RadiusMsg.TableChatInfoDef();
        msg_chat.iChatID = id;
        msg_chat.iUserID = AppInfo.iUserID;
        SendClientMsg(msg_chat, FactoryMessage.OP_URGE_CARD_NOTICE);
    }
    public virtual void CallBackOtherPlayerDisconnect(int i) {
        // While the game is between its first and last round the seat is kept and marked offline,
        // so the player can come back. At any other time the seat is cleared.
        if (AppInfo.iGameState >= FactoryMessage.GAMING_ONE_ROUND && AppInfo.iGameState < FactoryMessage.GAMING_LAST_ROUND ) {
            m_bOffLine[i] = true;
            if( m_pTablePlayer[i] != null )
                m_pTablePlayer[i].cDisconnectType = FactoryMessage.CONNECTION_BAD;
        } else {
            ClearPlayer(i);
        }
    }

    public virtual void CallBackOtherPlayerLoginAgainNotice(int i) {

    }

    public virtual void CallBackAgainLoginRes(byte[] pMsg, int offset, int len) {

    }

    public virtual void ResetTableState() {

    }

    /// <summary>
    /// Authentication uses the user id and token that ReadGameInfo stored in AppInfo.
    /// </summary>
    public virtual void OnConnectServerOK() {
        SendAuthenReq();
    }
    #endregion

    #region 断线日志
    /// <summary>
    /// The name is cut at the first NUL character. The timestamp's space is encoded as %20. The
    /// quit flag is added as a final '0' or '1' because the coroutine is started by name with a
    /// single string argument.
    /// </summary>
    public void CheckSendDisconnectLog(int iUserID, string szUserName, int iGameID, int iRoundCount, int iServerID, bool bQuitAfterSent) {
        int index = szUserName.IndexOf('\0');
        if(index != -1)
            szUserName = szUserName.Substring(0, index);

        string url = "http://"+HttpHelper.sDomain+"/saveUsersDisconnect.do?userId=" + iUserID + "&userName=" + szUserName + "&gameId=" + iGameID + "&serverDisconnectDate=" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            + "&gameInnings=" + iRoundCount + "&gameDate=" + (int)Time.realtimeSinceStartup + "&type=0&serverId=" + iServerID;
		
		url = url.Replace(" ", "%20");
        StartCoroutine("_SendDisconnectImp", url + (bQuitAfterSent ? "1" : "0"));
    }

    IEnumerator _SendDisconnectImp(string url) {
        // orgUrl is the real URL without the flag character: the one sent, and the copy saved for
        // retry.
        string orgUrl = url.Substring(0, url.Length - 1);
        WWW www = new WWW(orgUrl);
        while(!www.isDone)
            yield return 0;
        // A failed send is saved with type=1 under the next free log index and flushed at once, so
        // CheckSendTmpDisconnectLog can retry it later.
        if (www.error != null) {
            orgUrl = orgUrl.Replace("&type=0", "&type=1");
            int count = PlayerPrefsRW.GetDisconnectLogCount();
            PlayerPrefsRW.SetDisconnectLog(count, orgUrl);
            PlayerPrefsRW.SetDisconnectLogCount(count + 1);
            PlayerPrefsRW.Save();
        }
        // The quit flag is honoured whether or not the send worked.
        if (url[url.Length - 1] == '1') {
            AssetUpdate.Quit();
        }

    }

    /// <summary>
    /// Resends saved logs from newest to oldest, removing each one that succeeds, and stops at the
    /// first failure. The count is then cut to i+1. With 3 logs where indices 2 and 1 succeed and 0
    /// fails, the count becomes 1. If all succeed, i ends at -1 and the count becomes 0.
    /// </summary>
    IEnumerator CheckSendTmpDisconnectLog() {
        int count = PlayerPrefsRW.GetDisconnectLogCount();
        string log = "";
        int i = count - 1;
        for (; i >= 0; i--) {
            // A missing entry is skipped, but it still lowers i, so it falls outside the new
            // count.
            if (!PlayerPrefsRW.GetDisconnectLog(i, ref log))
                continue;
            WWW www = new WWW(log);
            while (!www.isDone)
                yield return 0;
            if (www.error != null)
                break;
            PlayerPrefsRW.RemoveDisconnectLog(i);
        }
        if (i != count - 1) {
            PlayerPrefsRW.SetDisconnectLogCount(i + 1);
            PlayerPrefsRW.Save();
        }
    }
    #endregion


    /// <summary>
    /// Any loss of the game connection quits the application.
    /// </summary>
    public virtual void OnDisConnect(int bCloseByServer) {
        AssetUpdate.Quit();
    }

    /// <summary>
    /// Uses FactoryMessage.SILVER_VIP_YEAR as the VIP type.
    /// </summary>
    public static int GetUserExpLevel(int iExpTime) {
        return GetUserExpLevel(iExpTime, FactoryMessage.SILVER_VIP_YEAR); // 不区分vip
    }
    /// <summary>
    /// Thresholds come from a running sum rather than EXP_NEEDED. Below 120 is level 1, 120 to 359
    /// is level 2, 360 to 839 is level 3, and 840 to 1679 is level 4. If the 99 steps pass without
    /// a match, the result stays 0.
    /// </summary>
    public static int GetUserExpLevel(int iExpTime, int iVipType) {
        int iTime = iExpTime;
        int iLevel = 0;
        if (iTime < 120) {
            iLevel = 1;
            return iLevel;
        }
        int iChaTmp = 0;
        int iPreExp = 120;
        int iSum = 0; // 前n-1等级总共升级积累经验值
        int iCurSum = 0; // 前n级等级总共升级积累经验值
        for (int i = 1; i < 100; ++i) {
            iChaTmp = iPreExp + (i - 1) * 120;
            iSum += iChaTmp;
            if (iTime >= iSum) {
                iCurSum = iSum + iChaTmp + i * 120;
                if (iTime < iCurSum) {
                    iLevel = i + 1;
                    return iLevel;
                }
            }
            iPreExp = iChaTmp;
        }
        return iLevel;
    }
    #region 升级需要的经验表

    /// <summary>
    /// Returns 2 plus the index of the highest threshold reached. For example, 130 gives 2, 480
    /// gives 5, under 120 gives 1, and 333516 or more gives 61.
    /// </summary>
    public static int CalcLevelByExp(int exp) {
        for (int i = EXP_NEEDED.Length - 1; i >= 0; i--) {
            if (exp >= EXP_NEEDED[i])
                return i + 2;
        }
        return 1;
    }
    /// <summary>
    /// 根据级别, 读取当升级到指定级别需要积累的基线经验值
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int CalcBaseExpByLevel(int level) {
        if (level <= 1)
            return 0;

        if (level > EXP_NEEDED.Length + 1)
            return EXP_NEEDED[EXP_NEEDED.Length - 1];
        else
            return EXP_NEEDED[level - 2];
    }

    /// <summary>
    /// Gives the progress and the span of the current level. For 500, the highest threshold reached
    /// is 480, so left is 20 and total is 720-480=240. Below 120, left is the experience itself,
    /// floored at 0, and total is 120.
    /// </summary>
    public static void CalcExpLeftAndTotal(int exp, ref int left, ref int total) {

        int i = EXP_NEEDED.Length - 1;
        for (; i >= 0; i--) {
            if (exp >= EXP_NEEDED[i]) {
                break;
            }
        }

        if (i == -1) {
            left = exp > 0 ? exp : 0;
            total = EXP_NEEDED[0];
        } else if (i >= 0 && i < EXP_NEEDED.Length - 1) {
            left = exp - EXP_NEEDED[i];
            total = EXP_NEEDED[i + 1] - EXP_NEEDED[i];
        } else {
            left = exp - EXP_NEEDED[EXP_NEEDED.Length - 2];
            total = EXP_NEEDED[EXP_NEEDED.Length - 1] - EXP_NEEDED[EXP_NEEDED.Length - 2];
        }
    }
    #endregion

    public virtual uint GetServerTime() {
        return m_iServerTime;
    }

    /// <summary>
    /// True only when the local player (chair 1) is seated and has cSexType 0.
    /// </summary>
    public virtual bool IsBoy() {
        if (m_pTablePlayer[1] == null)
            return false;
        return (m_pTablePlayer[1].cSexType == 0);
    }

    public virtual void SendGetAchieveInfoMsg(int gameIndex) {
    }

    /// <summary>
    /// Money is read from and written to the local chair's record, which is shared with
    /// m_PlayerNode. With no local player, the getter returns 0 and the setter does nothing.
    /// </summary>
    public virtual int GetFirstMoney() {
        if (m_pTablePlayer[1] != null) {
            return m_pTablePlayer[1].iFirstMoney;
        } else
            return 0;
    }
    public virtual void SetFirstMoney(int money) {
        if (m_pTablePlayer[1] != null) {
            m_pTablePlayer[1].iFirstMoney = money;
        }
    }
    /// <summary>
    /// Gets the character for chair 1, the local player.
    /// </summary>
    public Character2 GetCharacter() {
        return GetCharacter(1);
    }
    /// <summary>
    /// 0 标清
    /// 1 高清
    /// </summary>
    /// <param name="iLevel"></param>
    public virtual void OnQualityChanged(int iLevel) { 
    }
    public abstract Character2 GetCharacter(int i);
}
