using System;
using System.Runtime.InteropServices;

namespace JudgeSpace
{
    /// <summary>
    /// One pong or kong of a hand: iType is the suit and iValue the rank of the tile byte; iGangType
    /// 0 pong, 1 exposed kong, 2 concealed kong; bOther 1 when claimed from another seat.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PengTypeDef
    {
        public int bOther;
        public int iType;
        public int iValue;
        public int iGangType;
    }

    /// <summary>
    /// One chow: the suit, the rank of its first tile and the rank of the claimed tile.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ChiTypeDef
    {
        public int bOther;
        public int iType;
        public int iFirstValue;
        public int iChiValue;
    }

    /// <summary>
    /// The tile that completes the hand, and how it came.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LastCardDef
    {
        public int iValue;
        public int iType;
        public int bOther;
        public int bMiaoShou;
        public int bQiangGang;
    }

    /// <summary>
    /// A hand's melds as the messages carry them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ResultTypeDef
    {
        public const int MAX_MELD = 4;

        public int iPengNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MELD)]
        public PengTypeDef[] pengType = new PengTypeDef[MAX_MELD];
        public int iChiNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MELD)]
        public ChiTypeDef[] chiType = new ChiTypeDef[MAX_MELD];
        public LastCardDef lastCard;

        public void Clear()
        {
            iPengNum = 0;
            iChiNum = 0;
            Array.Clear(pengType, 0, MAX_MELD);
            Array.Clear(chiType, 0, MAX_MELD);
            lastCard = new LastCardDef();
        }
    }
}
