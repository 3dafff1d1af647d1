/*
 * Defines the numeric message IDs exchanged with the game server and the payload classes whose
 * instances are marshaled to and from those messages' bytes. Every payload class uses sequential
 * layout, so declaration order is the byte order, and each fixed-length array or string carries a
 * MarshalAs size. Most payloads start with a FactoryMessage.MsgHeadDef header. Their constructors
 * create that header and every array at exactly its declared size, so a new object already has
 * each field the layout expects before the caller fills in values.
 */
using System;
using System.Runtime.InteropServices;


/// <summary>
/// Message IDs are plain int constants and every value in this class is distinct, so a new ID has
/// to avoid all of them, including 27 and 28, which sit in the server group below the other server
/// IDs.
/// </summary>
public class MSG
{
    //客户端消息
    public const int SEND_CARDS_REQ_MSG        = 22;//发牌   
    public const int SPECIAL_CARDS_REQ_MSG        = 23;//是否进行吃碰杠操作
    public const int DEAL_OK_REQ_MSG = 24;
	//对戏基中清一色的处理：收到服务器的摸牌协议之后，
	//			1、判断是否是清一色，如果是，发送摊牌消息，
	//			2、如果不是，发送发牌成功协议
	//对应于游戏基座中的01-12
	//由于服务器定义的协议和游戏基座中的定义重复，所以服务器端的协议都可以加上100，但是客户端要根据当前的用户状态信息去区分这些协议

    public const int TUO_GUAN_REQ_MSG        = 25;//玩家选择摊牌
	//对服务中的02023_REQ，摊牌请求消息
	//20-30是和游戏相关的协议
    public const int RESULT_SELECT_REQ_MSG         = 32;
	//对戏基中的02035_REQ 
    public const int TING_PAI_REQ_MSG              = 33;
    public const int NEED_CARDS_REQ_MSG            = 34;
    public const int NEED_CARDSZIMO_REQ_MSG        = 37;
	//游戏基座中的第四代是组装成一个数组。这边是不一样的
    public const int GIVE_NEXT_FLOWER_REQ_MSG      = 38;
    
    //服务器消息
    public const int DICE_POINT_NOTICE_MSG         = 54;//服务器告知开始消息
	//服务器告知客户端谁做庄还有剩余牌
		//服务器端的04004_NTY游戏开始
		//对戏基中02010_NTY 游戏开始协议
    public const int SEND_CARDS_NOTICE_MSG         = 55;//服务器告知客户端该玩家是否有吃碰杠胡选择
    public const int SPECIAL_CARDS_NOTICE_MSG      = 56;//对应游戏基座中的02015_NTY通知玩家抓牌
		//服务器告知客户端是否有姐牌碰牌杠牌胡牌提示
		//对应于服务器端的02009摸牌通知协议
		//对应于戏基中的02014_NTY玩家选择吃碰杠通知协议
    
    public const int TUO_GUAN_NOTICE_MSG           = 27;//玩家是否摊牌（广播）
    public const int RESULT_SELECT_NOTICE_MSG      = 28;//玩家是否进行吃碰杠处理
    public const int SEND_XIJIN_NOTICE_MSG         = 58;//惠收锦和小相思金额
    
    public const int SEND_ROOMTYPE_ID_MSG          = 59;//选座前发送房间信息
    public const int CHANGE_SEAT_POSITION_MSG      = 60;//换座位

    public const int SPECIAL_ESCAPE_MSG            = 61;

    public const int TING_PAI_NOTICE_MSG           = 62;
    public const int JACKPOT_PLAYER_NOTICE_MSG     = 63;//服务器返回JackPot信息

    public const int DEAL_FLOWER_MSG               = 69;//第一次发牌处理
    public const int READY_SERVER_MSG              = 70;
    public const int DEAL_CARDS_SERVER_MSG         = 71;//第二次发牌处理 
    public const int SEND_CARDS_SERVER_MSG         = 72;//通知玩家摸牌
	//服务器端通知客户端摸牌
	//对应于对戏基中的02007_NTY协议
    public const int SPECIAL_CARDS_SERVER_MSG      = 73;//通知玩家动作处理结果
	//广播特殊动作处理给所有玩家
	//对应于游戏基座中的02021 进行特殊动作的协议
}

/// <summary>
/// Sequential layout makes field order the wire order, so moving, adding or removing a field shifts
/// every later field the other side reads. With no Pack setting, marshaling uses default alignment,
/// so an int that follows an sbyte starts at the next four-byte boundary.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class NeedCardsReqDef
{
    /// <summary>
    /// The header is declared first so that it fills the leading bytes, as it does in the other
    /// headed payloads.
    /// </summary>
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    /// <summary>
    /// ByValArray with SizeConst 15 embeds exactly 15 bytes inline; the array must stay 15 long,
    /// because the marshaler rejects an embedded array whose length differs from the declared size.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray,SizeConst= 15)]
    public sbyte[] cNeedCards;              //客户端设置听牌的Index值
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
    public sbyte[] cWandSendCards;          //玩家滚动出牌值[0  -- 9 对应的为筒  10 -- 19 为条       20 -- 29为万]

    /// <summary>
    /// Allocates both arrays at their declared 15 entries and builds the header, so callers only
    /// set values before sending.
    /// </summary>
    public NeedCardsReqDef() 
    {
        cNeedCards = new sbyte[15];
        cWandSendCards = new sbyte[15];
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}


/// <summary>
/// Carries two 32-entry byte tables; the constructor matches both lengths to their SizeConst.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class DealFlowerServerDef
{//客户端 ： SetCard
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public sbyte[] cFlowerCard;           //本局所有花牌信息  
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public sbyte[] cChangeCard;           //补花信息

    public DealFlowerServerDef() 
    {
        cFlowerCard = new sbyte[32];
        cChangeCard = new sbyte[32];
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

/// <summary>
/// Mixes one-byte and int fields, for example cMainPlayer followed by iTime, so the default
/// alignment inserts padding between them and the server's byte layout has to include the same
/// gaps.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class DicePointNoticeDef//客户端  ： NoticeTime消息
{//服务器通知时间
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cMainPlayer;             //游戏基座中定义：
	//庄家位置
    public int iTime;                     //游戏基座中定义：
	//每回合剩余的时间 （无属性颜色特效）
    public sbyte cQuanFengValue;          //圈风值(东风 -- 1  南风 -- 2  西风 -- 3  北风 -- 4)
    public int iRoundNum;                 //进入本次房间已完成的对局
    public int iDiMoney;                  //底分
    public int iEachTaiMoney;             //每台钱
    public sbyte cRoomType;               //房间类型

    public DicePointNoticeDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

/// <summary>
/// Header plus a single one-byte flag.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class NextFLowerReqDef//客户端：NextFlower请求
{//补花请求
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cGiveFlowerOk;            //送牌完毕 

    public NextFLowerReqDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}



/// <summary>
/// The six fields after the header are all sbyte, so they are packed one after another with no
/// padding between them.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class SendCardsServerDef//客户端： SetSendCard 
{//该玩家摸牌
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    //游戏基座中定义：
    public sbyte cTableNumExtra;          
	// 摸牌玩家的索引
    public sbyte cCard;                  
	//摸到的牌
    public sbyte cFirstBuOK;              //补花是否完成1
    public sbyte cLastGet;                //是否是最后一张2
	//表示当前玩家是不是最后要去摸牌的人
	public sbyte cLastCard;               //是否摸了最后一张牌
	public sbyte cGangKai;                //是否是杠开2~

    public SendCardsServerDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

[StructLayout(LayoutKind.Sequential)]
public class SendCardsReqDef
{//客户端： SendCard
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cCard;                          //出牌牌值
	//游戏基座中的牌值要求在：0-33
    public sbyte cIfTing;                        //是否是听牌后的出牌

    /// <summary>
    /// cIfTing starts at 0 and keeps that value unless the caller sets it before sending.
    /// </summary>
    public SendCardsReqDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
        cIfTing = 0;
    }
}

[StructLayout(LayoutKind.Sequential)]
public class SendCardsNoticeDef
{//客户端 ： TableChu，TableChuTingPai
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cTableNumExtra;              //玩家座位号
	//服务器广播所有玩家：玩家T座的出牌要求出的玩家做显示
    public sbyte cCard;                       //打出牌值

    public SendCardsNoticeDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

/// <summary>
/// Holds 13 hand cards, two 2-byte dice fields, a 4-entry draw count, a 52-card wall, a
/// 20-character game number and 4 int wind values, each fixed by MarshalAs; the constructor
/// allocates every array at that size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class DealCardsServerDef
{//客户端 ： SetCardAndTime花牌还存在
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    //游戏基座中的定义
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
    public sbyte[] cCards;       //13张牌
	//摸到的第一张牌
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public sbyte[] cPoint0;      //骰子1
	//骰子的值
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public sbyte[] cPoint1;      //骰子2
	//第二个骰子的值
    public sbyte cFirstMoPlayer;  //开始摸牌玩家       
    public sbyte cFirstMoIndex;   //摸牌剩余的
	//游戏中第一个可以摸牌的人
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]//玩家摸了多少张牌
    public sbyte[] cMoCardNum;    //每个玩家的摸牌张数        
    public sbyte cCurMoPlayer;    //当前正在摸牌玩家
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 52)]
    public sbyte[] cAllCards;     //倒牌墙52张牌
    /// <summary>
    /// ByValTStr embeds a fixed 20-character buffer that includes the terminator, so at most 19
    /// characters survive marshaling and a longer string is cut.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
    public String cGameNum;       //游戏编号//是个字符串数组
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public int[] iMengFengValue;  //每个玩家的门风值
    
    //房间基座中的定义
    public int iCent;             //玩家游戏分数 
    public int iIntegral;         //玩家积分
	//当前房间的类型
    public sbyte cTableNumExtra;  //庄家索引
    public int iSubType;          //当前房间的底数值
    public int iJPNum;
    public int iHappyMoney;

    public DealCardsServerDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
        cCards = new sbyte[13];
        cPoint0 = new sbyte[2];
        cPoint1 = new sbyte[2];
        cMoCardNum = new sbyte[4];
        cAllCards = new sbyte[52];
        // Starts as an empty string rather than null, so the field has a value before any data is
        // copied in.
        cGameNum = String.Empty;
        iMengFengValue = new int[4];
    }
}

/// <summary>
/// Only sbyte scalars follow the header and there are no arrays, so the constructor has nothing to
/// allocate except the header.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class SpecialCardsServerDef
{//客户端 ： SetGetChi
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cTableNumExtra;         // 可操作位置
    public sbyte cIfChi;                 // 是否有吃可操作
    public sbyte cIfGang;                // 是否有杠可操作
    public sbyte cIfPeng;                // 是否有碰可操作
    public sbyte cIfHu;                  // 是否有胡可操作
    public sbyte cTableNum;              // 被吃或被杠或被碰的位置，只用来做打牌记录归位

    public SpecialCardsServerDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

[StructLayout(LayoutKind.Sequential)]
public class SpecialCardsReqDef
{//客户端 ： SpecialCard
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cType;                   //操作类型2：吃 3：碰 4：杠 5：过 6：跑 7：胡                       
    /// <summary>
    /// Fixed at 4 entries; unused entries stay 0, which is what a newly created array already
    /// holds.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public sbyte[] cCards;             //剩下的位置值都为0，就是前面几个为跑的牌型（筒：101-109，条：111-119，万：120-129）
    public sbyte cIfPengGang;          //不管你是直杠，暗杠还是巴杠直接回复服务器1，服务器自己会处理处理

    public SpecialCardsReqDef() 
    {
        cCards = new sbyte[4];
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

/// <summary>
/// Its card array has 3 entries, one fewer than the 4-entry array in the request above.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class SpecialCardsNoticeDef
{//客户端： TableChiPengGang杠碰TableChi吃 
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cTableNumExtra;           //吃碰杠胡玩家
    public sbyte cType;                  //客户端显示牌的时候要用（操作类型 2：吃 3：碰 4：杠 5：过 6：跑7：胡）
    public sbyte cTagNumExtra;             //被吃碰杠玩家
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public sbyte[] cCards;                 //吃碰杠的牌组合只有胡的时候给一张胡的位置值
    public sbyte cIfPengGang;              //是否是碰或者杠
    public sbyte cJackPotPlayer;           //只有在玩家胡牌的时候会有作用，显示这个玩家有无Jackpot礼劵领取，没有就是255
    //主要用在自己胡
    public SpecialCardsNoticeDef() 
    {
        cCards = new sbyte[3];
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

[StructLayout(LayoutKind.Sequential)]
public class TingPaiReqDef
{//客户端： EndChu发送请求听牌消息
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte IfTing;                    //是否听牌
    public sbyte cTingIndex;                //可听的位置
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
    public sbyte[] cTingCards;              //可胡的牌值

    /// <summary>
    /// All 14 card slots and both flags start at zero, so a request the caller leaves unset reports
    /// no ting.
    /// </summary>
    public TingPaiReqDef() 
    {
        cTingCards = new sbyte[14];
        for (int i = 0; i < 14; i++)
        {
            cTingCards[i] = 0;
        }
        IfTing = 0;
        cTingIndex = 0;
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

[StructLayout(LayoutKind.Sequential)]
public class TingPaiNoticeDef
{
    public FactoryMessage.MsgHeadDef msgHeadInfo;
    public sbyte cTableNumExtra;            //本次向谁发了听牌
    public sbyte IfTing;                    //是否听牌

    public TingPaiNoticeDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
    }
}

/// <summary>
/// Carries int arrays of 10 or 4 entries, a 56-entry hand array and an 83-entry fan table, with
/// sizes set by the attributes; the constructor allocates each at that size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class GameResultServerDef
{//客户端 ： EndStart
    public FactoryMessage.MsgHeadDef msgHeadInfo;        //协议头
    public sbyte cResultType;             //0：自摸 1：炮胡 2：抢杠胡
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public int[] iMoneyResult;            //每个提GangBaLoop的钱
    public sbyte   cHuNumExtra;              //胡牌玩家的座位[如果没有胡牌玩家则为-1]
	//也算是玩家索引
    public sbyte cPaoNumExtra;               //炮手牌玩家座位[如果没有胡牌玩家则为-1]
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public int[] iAmountResult;           //每个提GangBaLoop的钱
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
    public sbyte[] cHandCards;            //玩家的初始牌值、花牌、碰、杠、吃牌
	//就是手牌的值，最多56张，剩余的用255填充
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public int[] iCompeteAmount;          //每个玩家的分数    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public JudgeSpace.ResultTypeDef[] resultType;     //每个玩家是什么胡牌

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 83)]
    public sbyte[] cFanResult;          //胡牌类型
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public int[] iPunishMoneyResult;    //具体处理后的金额情况，处理顺序friend、PunishList
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public int[] iPunishAmountResult;   //具体处理后的金额情况，处理顺序friend、PunishList

    public int iTableMoney;                 //桌子上的钱数
    public int iPublishMoney;               //游戏币爆机结果值
    public int iPublisher;                  //爆机的玩家
    public int iTotalPlayNum;               // 当前玩家游戏总局数(留着备用)                                                 
    public sbyte bLiuJu;                         //是否是流局
    public sbyte bChangeDesk;                    //这座房间中已经呆了30局了，将人踢到其他房间去（106049=0中的bChangeDesk怎么用）
    public int iTaskPoint;

    public GameResultServerDef() 
    {
        msgHeadInfo = new FactoryMessage.MsgHeadDef();
        iMoneyResult = new int[10];
        iAmountResult = new int[4];
        cHandCards = new sbyte[56];
        iCompeteAmount = new int[4];
        // Exactly four ResultTypeDef objects are created to match SizeConst 4, one for each
        // player.
        resultType = new JudgeSpace.ResultTypeDef[] { new JudgeSpace.ResultTypeDef(), new JudgeSpace.ResultTypeDef(), new JudgeSpace.ResultTypeDef(), new JudgeSpace.ResultTypeDef() };
        cFanResult = new sbyte[83];
        iPunishMoneyResult = new int[10];
        iPunishAmountResult = new int[10];
    }
}

/// <summary>
/// Unlike the other payload classes here, this one has no msgHeadInfo field, so its marshaled bytes
/// begin with iTime.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class AgainGameLoginResDef
{
    public int iTime;                       //每回合剩余的时间
    public sbyte cQuanFengValue;            //圈风值(东风 -- 1  南风 -- 2  西风 -- 3  北风 -- 4)
    public sbyte cRoomType;                 //房间类型  
    public sbyte cMainPlayer;               //庄家位置
    public sbyte cCurMoPlayer;              //当前摸牌玩家         
    public sbyte cCurGetPlayer;             //当前碰牌玩家         
    public sbyte cTableCardPlayer;          //桌牌最后出牌玩家      
    public sbyte cTableCard;                //台面牌值              
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
    public sbyte[] cHandCards;              //玩家手牌              
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public sbyte[] cHandCardsNum;           //玩家手牌张数          
    /// <summary>
    /// At 88 entries this is the largest fixed array in these payloads.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 88)]
    public sbyte[] cSendCards;              //玩家出牌值              
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public sbyte[] cMoCardsNum;             //玩家已摸牌值          
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public sbyte[] cHandHuaCards;           //玩家手花              
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public JudgeSpace.ResultTypeDef[] resultType;  //玩家的牌型          
    
    public sbyte cFirstMoPlayer;            //开始摸牌玩家          
    public sbyte cFirstMoIndex;             //摸牌剩余值            
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public sbyte[] cTingIndex;              //玩家听牌位置          
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public sbyte[] bTingPai;                //听牌记录数组          
    public int iRoundNum;                 //进入本次房间已完成的对局
    public int iLianZhuang;               //牌局中的连庄次数    
    public int iDiMoney;                  //底分
    public int iEachTaiMoney;             //每台钱
    public int iIntegral;                 //玩家的游戏积分

    public int iMainType;        //主玩家类型  0：普通玩家  1：AI  2：机器  3：系统
    public int iHappyMoney;      //快乐桌注入金额（服务器扩充）
    public int iSubType;         //当前房间的底数值
    public int iJPNum;           //剩余JP礼券数量

    /// <summary>
    /// Allocates every array at its declared size; the int and sbyte scalars keep their zero
    /// defaults.
    /// </summary>
    public AgainGameLoginResDef() 
    {
        cHandCards = new sbyte[56];
        cHandCardsNum = new sbyte[4];
        cSendCards = new sbyte[88];
        cMoCardsNum = new sbyte[4];
        cHandHuaCards = new sbyte[32];
        resultType = new JudgeSpace.ResultTypeDef[] { new JudgeSpace.ResultTypeDef(), 
            new JudgeSpace.ResultTypeDef(), new JudgeSpace.ResultTypeDef(), new JudgeSpace.ResultTypeDef() };
        cTingIndex = new sbyte[4];
        bTingPai = new sbyte[4];
    }
}
