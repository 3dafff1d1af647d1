using System;
using System.Runtime.InteropServices;

/// <summary>
/// The messages of FactoryMessage that only the game itself uses: the table's and the
/// competition's.
/// </summary>
public static partial class FactoryMessage
{
    // Competition link (the waiting count 215 and the authentication 160 are CompeteClient's).
    public const byte OP_COMPETE_STATUS_NOTICE = 216;
    public const byte OP_COMPETE_RANK_NOTICE = 217;
    public const byte OP_COMPETE_WAIT_DESK_NOTICE = 218;
    public const byte OP_COMPETE_FAILED_NOTICE = 219;
    public const byte OP_COMPETE_BREVET_NOTICE = 220;
    public const byte OP_COMPETE_OVER_NOTICE = 221;
    public const byte OP_COMPETE_START_TIME_NOTICE = 222;
    public const byte OP_COMPETE_SIGNUP_AGAIN_REQ = 223;
    public const byte OP_COMPETE_SIGNUP_AGAIN_RES = 224;

    [StructLayout(LayoutKind.Sequential)]
    public class SitDownReqDef
    {
    }

    [StructLayout(LayoutKind.Sequential)]
    public class ClientNetErrorDef
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szErrorInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public int[] iErrorCode = new int[1];
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteSignupAgainReqDef
    {
        public int iUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteSignupAgainResDef
    {
        public sbyte cError;
        public int iFirstMoney;
        public int iSecondMoney;
    }

    /// <summary>
    /// The competition enters a stage (CompeteLogic.COMPETE_STATUS) in the given round.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class CompeteStatusNoticeDef
    {
        public int iStepState;
        public int iRound;
        public int iCompeteCountInRound;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteRankNoticeDef
    {
        public int iCurRank;
        public int iLeftPlayer;
        public int iCompeteAmount;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteWaitDeskNoticeDef
    {
        public int iWaitDeskCount;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteFailedNoticeDef
    {
        public int iOrder;
        public int iCanSignup;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteBrevetNoticeDef
    {
        public int iRound;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public sbyte[] cTag = new sbyte[4];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public sbyte[] cPass = new sbyte[4];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] iRank = new int[4];
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteOverNoticeDef
    {
        public int iOrder;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class CompeteStartTimeNoticeDef
    {
        public int iElapsedSeconds;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class TablePlayerDelayKickDef
{
    public int iUserID;
    public int iLockInfo = 1;
    public int iDelayTime = 25;
}
