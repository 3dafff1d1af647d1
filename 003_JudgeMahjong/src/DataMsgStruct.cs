/*
 * Plain data holders for mahjong judging: a received message (id, payload object, player index),
 * an outgoing message (id, byte buffer, length), per-player hand and flower cards with result and
 * ting flag, and four-seat table state. TableItem.Clear resets the table fields and calls
 * PlayerItem.Clear on each seat, so one TableItem can be reset in place instead of rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

//消息-小项
public class MsgItem
{
    public byte msgId = 0;			//消息号
    public object msgEntry = null;	//消息对象指针
    public int msgPlayer = 0;		//消息主体玩家号
    //-------------------
    public MsgItem(byte id, object entry, int playerIndex) {
        msgId = id;
        msgEntry = entry;
        msgPlayer = playerIndex;
    }
}

//发送消息-小项
public class SendMsgItem
{
    public byte msgId = 0;		//消息号
    public byte[] msgPtr = null;	//消息指针
    public int msgLen = 0;		//消息长度
    //-------------------
    public SendMsgItem(byte id, byte[] ptr, int len) {
        msgId = id;
        msgPtr = ptr;
        msgLen = len;
    }
}

//玩家-小项
public class PlayerItem
{
    public List<int> cHandCards;
    public List<int> cFlowerCards;
    public JudgeSpace.ResultTypeDef resultType;
    public bool bIfTing;

    /// <summary>
    /// Allocates both lists and the result object here so Clear can empty them without null checks.
    /// </summary>
    public PlayerItem() {
        cHandCards = new List<int>();
        cFlowerCards = new List<int>();
        resultType = new JudgeSpace.ResultTypeDef();
        bIfTing = false;
    }

    public void Clear() {
        cHandCards.Clear();
        cFlowerCards.Clear();
        resultType.Clear();
        bIfTing = false;
    }
}

//牌桌-小项
public class TableItem
{
    public int iRoundNum;
    public int iQuanFengValue;
    /// <summary>
    /// A value of -1 marks no card or no player; Clear restores these to -1 but sets round number
    /// and wind to 0.
    /// </summary>
    public int iTableCard = -1;
    public int iSpecialPlayer = -1;						//当前出牌用户
    public int iMainPlayer = -1;    					//庄家
    public int iFirstMainPlayer = -1;					//第一局庄家
    public int cFirstMoIndex = -1;						//定记录开局时摸牌玩家
    public int cCurDealBuHuaPlayer = -1;				//处理补花玩家
    public int[] iLianZhuang = new int[4];				//4人连庄次数
    /// <summary>
    /// The four seats are created once; Clear empties them rather than replacing them, so the same
    /// objects persist.
    /// </summary>
    public PlayerItem[] pPlayers = new PlayerItem[]{new PlayerItem(), new PlayerItem(), new PlayerItem(), new PlayerItem()};
    public int iCurSendPlayer = -1;    					//当前出牌玩家
    public int iLastSendCard = -1;						//最后出的牌

    public void Clear() {
        iTableCard = -1;
        iSpecialPlayer = -1;
        iMainPlayer = -1;
        iFirstMainPlayer = -1;
        cFirstMoIndex = -1;
        cCurDealBuHuaPlayer =-1;
        iRoundNum = 0;
        iQuanFengValue = 0;
        iCurSendPlayer = -1;
        iLastSendCard = -1;
        // The bound 4 matches the fixed sizes of iLianZhuang and pPlayers.
        for (int i = 0; i < 4; i++) {
            iLianZhuang[i] = 0;
            pPlayers[i].Clear();
        }
    }
}
