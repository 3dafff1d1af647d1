/*
 * Collects the protocol constants and message layouts shared with the servers. There are byte ids
 * for the type byte of each framed message, sbyte and int codes for error and state fields, and
 * one sequential-layout class per message body. Several error groups reuse the same numbers, so a
 * code only has meaning together with the message that carried it. CompeteWaitPlayerNumNoticeDef
 * is the only message class declared outside FactoryMessage.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Messages and ids of the signup, game and competition servers. The message classes are marshalled
/// by XConvert in field order, so the field order is the wire layout. Files that use the classes
/// without the prefix import them with "using static FactoryMessage;".
/// </summary>
public static partial class FactoryMessage
{
    /// <summary>
    /// This is a nested class, so its members still need the COMMON_MESSAGE_ID prefix even under a
    /// static import of FactoryMessage.
    /// </summary>
    public static class COMMON_MESSAGE_ID
    {
        public const byte COMMON_MESSAGE_ID_HEART_BEAT = 150;
        public const byte COMMON_MESSAGE_ID_ARD_USER_SIGNUP_REQ = 151;
        public const byte COMMON_MESSAGE_ID_ARD_USER_SIGNUP_RES = 152;
        public const byte COMMON_MESSAGE_ID_ARD_GAMESERVER_LIST_NOTIC = 153;
        public const byte COMMON_MESSAGE_ID_AUTHEN_REQ = 160;
        public const byte COMMON_MESSAGE_ID_AUTHEN_RES = 161;
        public const byte COMMON_MESSAGE_ID_ESCAPE_RES = 163;
        public const byte COMMON_MESSAGE_ID_3D_START_COMPLETE_NOTICE = 209;
        public const byte COMMON_MESSAGE_ID_3D_COMPLETE_AGAIN_LOGIN_RES = 212;
    }

    // Table messages (the mahjong ones are MSG_ID, below 100).
    public const byte OP_SITDOWN_REQ = 100;
    public const byte OP_SITDOWN_RES = 101;
    public const byte OP_READY_REQ = 102;
    public const byte OP_READY_NOTICE = 103;
    public const byte OP_LOGIN_AGAIN_NOTICE = 104;
    public const byte OP_AGAIN_LOGIN_RES = 105;
    public const byte OP_KICK_OUT_SERVER = 106;
    public const byte OP_2CLI_PLAYER_LEAVE_NOTICE = 107;
    public const byte OP_JOIN_RES = 108;
    public const byte OP_ENERGYAWARD_NOTICE = 109;
    public const byte OP_CLI_ESCAPE_REQ = 110;
    public const byte OP_MONEY_NOT_ENOUGH_NOTICE = 111;
    public const byte OP_SERVER_TRANSFER_MSG = 112;
    public const byte OP_EXTRAUSER_INFO_RES = 113;
    public const byte OP_URGE_CARD_NOTICE = 114;
    /// <summary>
    /// These are aliases equal to the common ids 160 and 163. A switch on the type byte therefore
    /// cannot list an alias and its common id as separate cases.
    /// </summary>
    public const byte OP_AUTHEN_REQ = COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_REQ;
    public const byte OP_CLI_ESCAPE_RES = COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ESCAPE_RES;

    public const sbyte CONNECTION_GOOD = 0;
    public const sbyte CONNECTION_BAD = 1;
    /// <summary>
    /// READY has the same value as CONNECTION_BAD, so the value alone does not say which meaning
    /// applies.
    /// </summary>
    public const sbyte READY = 1;
    // SitDownResDef.cError (1 is a player state error)
    public const int NOT_FIND_SUITABLE_SEAT = 2;
    public const int CURRENT_SEAT_HAS_A_PLAYER = 3;
    // KickOutServerDef.cType
    public const int MSG_KICK = 1;
    // AppInfo.iGameState while a round is played
    public const int GAMING_ONE_ROUND = GAME_STATE.WAIT_DEAL;
    public const int GAMING_LAST_ROUND = GAME_STATE.WAIT_END;
    public const int SILVER_VIP_YEAR = 2;

    public static class ARD_COMMON_AUTHEN_ERROR
    {
        public const sbyte ARD_COMMON_OK = 0;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_ROOM_CLOSED = 1;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_ROOM_FULL = 2;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_MAINTAIN = 3;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_SYSTEM_MAINTAIN = 4;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_ID = 5;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_PASSWORD = 6;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_DISABLE = 7;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_NOTFIND = 8;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_ONLINE = 9;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_EXIST = 10;
        public const sbyte ARD_COMMON_AUTHEN_ERROR_DB_OPERATE = 11;
    }

    public static class ARD_COMPETE_AUTHEN_ERROR
    {
        /// <summary>
        /// Compete errors start at 20, above the common authentication codes 0 to 11, so the two
        /// sets never share a number.
        /// </summary>
        public const sbyte ARD_COMPETE_AUTHEN_ERROR_COMPETE_END = 20;
        public const sbyte ARD_COMPETE_AUTHEN_ERROR_NOT_ENOUGH_MONEY = 21;
        public const sbyte ARD_COMPETE_AUTHEN_ERROR_SERVER_TYPE = 22;
    }

    public static class SIGNUPSERVER_USER_ERROR
    {
        public const sbyte SIGNUPSERVER_USER_ERROR_SUCCESS = 0;
        public const sbyte SIGNUPSERVER_USER_ERROR_FULL = 1;
        public const sbyte SIGNUPSERVER_USER_ERROR_CLOSED = 2;
        public const sbyte SIGNUPSERVER_USER_ERROR_NOT_OPEN = 3;
        public const sbyte SIGNUPSERVER_USER_ERROR_SVR_FAIL = 4;
    }

    public static class SIGNUPSERVER_COMMON_ERROR
    {
        /// <summary>
        /// 10 is also ARD_COMMON_AUTHEN_ERROR_EXIST. The two are told apart only by the reply they
        /// arrive in.
        /// </summary>
        public const sbyte SIGNUPSERVER_COMMON_ERROR_MAINTAIN = 10;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class MsgHeadDef
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public class KeepAliveDef
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AuthenReqDef
    {
        public int iUserID;
        /// <summary>
        /// ByValTStr with the default Ansi charset makes this a fixed 64-byte inline field in the
        /// marshalled layout. Longer strings are truncated, leaving room for a terminating zero.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szUserToken;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AuthenResDef
    {
        public int iPlaySignupServerID;
        public int iPlayServerID;
        /// <summary>
        /// Under sequential layout with default packing, the marshalled form puts 3 padding bytes
        /// after cError so that iFlag starts on a 4-byte boundary.
        /// </summary>
        public sbyte cError;
        public int iFlag;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class ExtraUserInfoResDef
    {
        public int iEnergyValue;
        public int iTaskPoint;
        public int iJBKPoint;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szServerVersion;
        public int iBKExpValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteStateNoticeDef
    {
        public int iState;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteAgainLoginResDef
    {
        public sbyte cServerType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class UserSignUpReqDef
    {
        public int iLockServerID;
        public int iServerType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class UserSignUpResDef
    {
        public sbyte cError;
        public int iIP1;
        public int iPort1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class SignupGameServerListNoticeDef
    {
        /// <summary>
        /// Holds only the count. Each server is described by a separate SignupGameServerItemDef.
        /// </summary>
        public int iGameServerCount;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class SignupGameServerItemDef
    {
        public int iGameServerID;
        public int iIP1;
        public int iPort1;
        public int iNowPlayerNum;
        public int iMaxPlayerNum;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class SitDownResDef
    {
        public int iTableNum;
        public sbyte cTableNumExtra;
        public sbyte cPlayerNum;
        public sbyte cError;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class PlayerInfoDef
    {
        /// <summary>
        /// Five one-byte fields come first, so padding moves iCompeteAmount to the next 4-byte
        /// boundary in the marshalled layout.
        /// </summary>
        public sbyte cTableNumExtra;
        public sbyte cDisconnectType;
        public sbyte cIfReady;
        /// <summary>
        /// This is the only unsigned one-byte field here. Making it sbyte would turn values above
        /// 127 negative.
        /// </summary>
        public byte cSexType;
        public sbyte cVipType;
        public int iCompeteAmount;
        public int iAchievementPoint;
        public int iExpValue;
        public int iHeadDressID;
        public int iJewelryDressID;
        public int iFaceDressID;
        public int iShoesDressID;
        public int iSkinDressID;
        public int iSuitDressID;
        public int iTitleNameID;
        public int iTrousersDressID;
        public int iUserID;
        public int iBuffA0;
        public int iBuffA1;
        public int iBuffA2;
        public int iBuffB0;
        public int iBuffB1;
        public int iBuffB2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szNickName;
        public int iBodyDressID;
        public int iFirstMoney;
        public int iSecondMoney;
        public int iPrimaryOrder;
        public int iPrimaryPoint;
        public int iFinalYB;
        public int iFinalGCMoney;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class ReadyReqDef
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public class ReadyNoticeDef
    {
        public int iUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class TablePlayerLeaveDef
    {
        public int iUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AgainLoginOtherNoticeDef
    {
        public int iUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AgainLoginResDef
    {
        public sbyte cTableNumExtra;
        public sbyte cPlayerNum;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class TablePlayerJoinDef
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public class KickOutServerDef
    {
        public sbyte cType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class EnergyAwardNoticeDef
    {
        public int iFirstMoney;
        public int iSecondMoney;
        public int iYBNum;
        public int iDressID;
        /// <summary>
        /// This is the only unsigned 4-byte field. Read as an int, values above int.MaxValue would
        /// come out negative.
        /// </summary>
        public uint iDressTM;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class ServerTransferMsgDef
    {
        public int iServerType;
        public int iSignupServerID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class EscapeReqMsgDef
    {
        public sbyte cEscapeReason;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class LotteryBringClientDef
    {
        public int iType;
        public int iLotteryOne1;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class MoneyNotEnoughNoticeDef
    {
        public int iReserved;
    }
}

/// <summary>
/// Declared outside FactoryMessage, so it can be used without the prefix or the static import.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class CompeteWaitPlayerNumNoticeDef
{
    public int iCurWaitPlayerNum;
}
