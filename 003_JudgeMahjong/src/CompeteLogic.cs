using System;
using UnityEngine;
using static FactoryMessage;

/// <summary>
/// The competition layer between BaseClientLogic and the game: it keeps the competition's state,
/// hands the table messages to HandleDelayMessage (held while the client is locked), and reads the
/// competition link's messages into the On*/CallBack* hooks the game overrides.
/// </summary>
public abstract class CompeteLogic : BaseClientLogic
{
    public enum COMPETE_STATUS
    {
        NOTHING = 0,
        SIGNUP_CHECK = 1,
        SIGNUP_END = 2,
        FINAL_RUNNING = 3,
        PLAYER_OVER = 4,
    }

    public class CompeteInfo
    {
        public COMPETE_STATUS iStepState = COMPETE_STATUS.NOTHING;
        public int iCompeteAmount;
        public int iCompeteCountInRound;
        public int iFinalCurRoundIndex;
    }

    protected CompeteInfo m_competeInfo = new CompeteInfo();
    private float m_fCompeteStartTime = 0;
    private bool m_bWaitingDesk = false;

    #region table messages
    /// <summary>
    /// Table messages that BaseClientLogic does not handle itself. The competition's start and
    /// rejoin (stored by the signup scene and replayed as 209 and 212) and the authentication
    /// reply are read here; everything else is the game's.
    /// </summary>
    public override void HandleNetMessage(byte cMsgType, byte[] pMsg, int len)
    {
        switch (cMsgType)
        {
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_3D_START_COMPLETE_NOTICE:
                m_competeInfo.iStepState = COMPETE_STATUS.SIGNUP_CHECK;
                OnEnterCompeteStatus(0, IsAgainLogin());
                break;
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_3D_COMPLETE_AGAIN_LOGIN_RES:
                CallBackCompeteAgainLoginRes(pMsg, len);
                break;
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_RES:
                AuthenResDef authen = XConvert.ToObject<AuthenResDef>(pMsg);
                if (authen.cError == ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_OK)
                    OnAuthenOK();
                else
                    MessageBox.Instance().ShowCommonError("0x100001", authen.cError.ToString());
                break;
            default:
                HandleDelayMessage(cMsgType, pMsg, len);
                break;
        }
    }

    public virtual void HandleDelayMessage(byte cMsgType, byte[] pMsg, int len)
    {
    }

    public virtual void CallBackCompeteAgainLoginRes(byte[] pMsg, int len)
    {
    }
    #endregion

    #region competition link
    public override void OnAllStackConnectResult(int result)
    {
        SetAllStackConnected(result == NetClient.CONNECT_OK);
        if (result != NetClient.CONNECT_OK)
        {
            MessageBox.Instance().Show("群发服务器连接失败,请重新登录!");
        }
    }

    public override void OnAllStackMsg(byte cMsgType, byte[] pMsg, int len)
    {
        switch (cMsgType)
        {
            case OP_COMPETE_STATUS_NOTICE:
                CompeteStatusNoticeDef status = XConvert.ToObject<CompeteStatusNoticeDef>(pMsg);
                m_competeInfo.iStepState = (COMPETE_STATUS)status.iStepState;
                // the round given is the one finished: the next is played
                m_competeInfo.iFinalCurRoundIndex = status.iRound + 1;
                m_competeInfo.iCompeteCountInRound = status.iCompeteCountInRound;
                OnEnterCompeteStatus(status.iRound, IsAgainLogin());
                break;
            case OP_COMPETE_RANK_NOTICE:
                CompeteRankNoticeDef rank = XConvert.ToObject<CompeteRankNoticeDef>(pMsg);
                m_competeInfo.iCompeteAmount = rank.iCompeteAmount;
                SetCurRank(rank.iCurRank);
                SetLeftPlayer(rank.iLeftPlayer);
                break;
            case OP_COMPETE_WAIT_DESK_NOTICE:
                CompeteWaitDeskNoticeDef desk = XConvert.ToObject<CompeteWaitDeskNoticeDef>(pMsg);
                if (!m_bWaitingDesk)
                {
                    m_bWaitingDesk = true;
                    OnBeginWaitDesk();
                }
                OnWaitDeskCountChanged(desk.iWaitDeskCount);
                break;
            case OP_COMPETE_FAILED_NOTICE:
                CompeteFailedNoticeDef failed = XConvert.ToObject<CompeteFailedNoticeDef>(pMsg);
                // the handler tells a preliminary elimination by the state before it
                OnContestFailed(failed.iOrder, failed.iCanSignup);
                m_competeInfo.iStepState = COMPETE_STATUS.PLAYER_OVER;
                break;
            case OP_COMPETE_BREVET_NOTICE:
                CompeteBrevetNoticeDef brevet = XConvert.ToObject<CompeteBrevetNoticeDef>(pMsg);
                m_competeInfo.iFinalCurRoundIndex = brevet.iRound;
                bool[] tag = new bool[4], pass = new bool[4];
                for (int i = 0; i < 4; i++)
                {
                    tag[i] = brevet.cTag[i] != 0;
                    pass[i] = brevet.cPass[i] != 0;
                }
                OnFinalContestBrevet(brevet.iRound, IsAgainLogin());
                CallBackBrevetNotice(tag, pass, brevet.iRank);
                break;
            case OP_COMPETE_OVER_NOTICE:
                m_competeInfo.iStepState = COMPETE_STATUS.PLAYER_OVER;
                OnCompeteOver(XConvert.ToObject<CompeteOverNoticeDef>(pMsg).iOrder);
                break;
            case OP_COMPETE_START_TIME_NOTICE:
                SetCompeteStartTime(XConvert.ToObject<CompeteStartTimeNoticeDef>(pMsg).iElapsedSeconds);
                break;
            case OP_COMPETE_SIGNUP_AGAIN_RES:
                HandleCompeteSignupAgainRes(pMsg, len);
                break;
            default:
                Logger.Log("OnAllStackMsg: unknown " + cMsgType);
                break;
        }
    }

    public void SendSignupAgainMsg()
    {
        CompeteSignupAgainReqDef req = new CompeteSignupAgainReqDef();
        req.iUserID = AppInfo.iUserID;
        if (GetAllStackNetClient() == null || !IsAllStackConnected())
        {
            MessageBox.Instance().ShowCommonError("0x100080");
            return;
        }
        GetAllStackNetClient().SendCliMsg(req, OP_COMPETE_SIGNUP_AGAIN_REQ, false);
    }

    public virtual void HandleCompeteSignupAgainRes(byte[] pMsg, int len)
    {
        if (XConvert.ToObject<CompeteSignupAgainResDef>(pMsg).cError == 0)
        {
            m_competeInfo.iStepState = COMPETE_STATUS.SIGNUP_CHECK;
            m_bWaitingDesk = false;
        }
    }
    #endregion

    #region competition state
    /// <summary>
    /// tm_dif: the seconds since the competition started.
    /// </summary>
    public virtual void SetCompeteStartTime(float tm_dif)
    {
        m_fCompeteStartTime = Time.realtimeSinceStartup - tm_dif;
    }

    public float GetCompeteStartTime()
    {
        return m_fCompeteStartTime;
    }

    public void OnNewGameStart()
    {
        m_bWaitingDesk = false;
        m_competeInfo.iCompeteCountInRound++;
    }

    public virtual void OnEnterCompeteStatus(int round, bool bAgainLogin)
    {
    }

    public virtual void OnContestFailed(int order, int canSignup)
    {
    }

    public virtual void OnFinalContestBrevet(int round, bool bAgainLogin)
    {
    }

    public virtual void OnCompeteOver(int order)
    {
    }

    public virtual void CallBackBrevetNotice(bool[] tag, bool[] pass, int[] rank)
    {
    }

    public virtual void OnBeginWaitDesk()
    {
    }

    public virtual void OnWaitDeskCountChanged(int count)
    {
    }

    public virtual void SetCurRank(int iRank)
    {
    }

    public virtual void SetLeftPlayer(int iCount)
    {
    }

    public virtual int CalcRoundNumByCurPlayer(int playerCount)
    {
        return 0;
    }
    #endregion
}
