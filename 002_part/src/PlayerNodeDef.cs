// 玩家节点类
public class PlayerNodeDef
{
    public int iUserID; // 玩家ID
    public string szUserName; // 玩家帐号
    public string szNickName; // 玩家昵称
    public int iTitleNameID; // 玩家当前称谓ID
    public sbyte cTableNumExtra; // 坐桌号（按玩家区分）
    public byte cSexType; // 玩家性别类型
    public sbyte cVipType; // 玩家Vip类型
    public sbyte cIfReady; // 玩家是否已准备
    public sbyte cDisconnectType; // 玩家是否掉线
    public int iExpValue; // 玩家经验值
    public int iFaceDressID; // 玩家脸谱配饰ID
    public int iHairDressID; // 玩家头饰配饰ID
    public int iCoatDressID; // 玩家上装配饰ID
    public int iTrousersDressID; // 玩家下装配饰ID
    public int iShoesDressID; // 玩家鞋子配饰ID
    public int iJewelryDressID; // 玩家首饰配饰ID
    public int iSuitDressID; // 玩家套装配饰ID
    public int iSkinDressID; // 玩家皮肤配饰ID
    public int iCompeteAmount; // 参赛点数量
    public int iBuffA0; // 玩家Buff A0
    public int iBuffA1; // 玩家Buff A1
    public int iBuffA2; // 玩家Buff A2
    public int iBuffB0; // 玩家Buff B0
    public int iBuffB1; // 玩家Buff B1
    public int iBuffB2; // 玩家Buff B2
    public int iFirstMoney; // 上一盘筹码
    public int iSecondMoney; // 当前盘筹码
    public int iAchievePoint; // 玩家成就点
    public int iFinalYB; // 最终入游币
    public int iFinalGCMoney; // 最终入金筹
    public string szAchieveName; // 玩家成就名称
    public int iMJHandDressID1; // MJHandID
    public int iMJHandDressID2;
    public int iMJHandDressID3;
    public int iMJHandDressID4;
    public int iPrimaryOrder; // 玩家初级赛的名次
    public int iPrimaryPoint; // 玩家初级赛的内部记分

    public PlayerNodeDef()
    {
        // Calling Clear here gives a new node the same starting values as a reset one, including
        // the -1 seat and the placeholder achievement name, which differ from the C# defaults of 0
        // and null.
        Clear();
    }

    /// <summary>
    /// Resets every field in place so one node can be reused for another player. Both name strings
    /// become empty rather than null, so callers can read them without null checks.
    /// </summary>
    public void Clear()
    {
        iUserID = 0;
        szUserName = "";
        iTitleNameID = 0;
        // This is the only numeric field reset to a nonzero value. A cleared node therefore reads
        // as having no seat and cannot be mistaken for one at seat 0.
        cTableNumExtra = -1;
        cSexType = 0;
        cVipType = 0;
        cIfReady = 0;
        cDisconnectType = 0;
        iExpValue = 0;
        iFaceDressID = 0;
        iHairDressID = 0;
        iCoatDressID = 0;
        iTrousersDressID = 0;
        iShoesDressID = 0;
        iJewelryDressID = 0;
        iSuitDressID = 0;
        iSkinDressID = 0;
        iCompeteAmount = 0;
        iBuffA0 = 0;
        iBuffA1 = 0;
        iBuffA2 = 0;
        iBuffB0 = 0;
        iBuffB1 = 0;
        iBuffB2 = 0;
        iFirstMoney = 0;
        iSecondMoney = 0;
        iAchievePoint = 0;
        // The reset value is the fixed text "暂未开放" ("not yet open"), not an empty string, so a
        // cleared node still shows a label.
        szAchieveName = "暂未开放";
        szNickName = "";
        iMJHandDressID1 = 0;
        iMJHandDressID2 = 0;
        iMJHandDressID3 = 0;
        iMJHandDressID4 = 0;
        iPrimaryOrder = 0;
        iPrimaryPoint = 0;
        iFinalYB = 0;
        iFinalGCMoney = 0;
    }
}
