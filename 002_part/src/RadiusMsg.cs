using System;
using System.Runtime.InteropServices;

/// <summary>
/// Messages and ids of the account (radius) service that reach the client on the game link.
/// </summary>
public static partial class RadiusMsg
{
    public const byte TYPE_MANAGE_ACHIEVEMENT_RES = 230;
    public const byte TYPE_ACTIVITY_RES = 231;
    public const byte TYPE_BUY_ITEM_RES = 232;

    [StructLayout(LayoutKind.Sequential)]
    public class ItemInfoDef
    {
        public int iItemID;
        public int iItemNum;
        public int iItemStatus;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class RadiusAchievementInfoDef
    {
        public int iUserID;
        public int iAchiNum;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class AchievementAccInfoDef
    {
        public int iGameID;
        public int iAchievementFlag1, iAchievementFlag2, iAchievementFlag3, iAchievementFlag4, iAchievementFlag5;
        public int iBuffValue1, iBuffValue2, iBuffValue3, iBuffValue4, iBuffValue5, iBuffValue6, iBuffValue7, iBuffValue8, iBuffValue9, iBuffValue10;
        public int iBuffValue11, iBuffValue12, iBuffValue13, iBuffValue14, iBuffValue15, iBuffValue16, iBuffValue17, iBuffValue18, iBuffValue19, iBuffValue20;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class TableChatInfoDef
    {
        public int iChatID;
        public int iUserID;
    }
}
