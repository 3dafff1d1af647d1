public class AppInfo
{
	public static int iGameState;							//当前游戏状态 (启动游戏状态机)	
	public static string szServerIP = "";					//游戏服务器IP地址
	public static int  iServerPort;							//游戏服务器端口
	public static int 	iServerType = 0 ;					//是不是充值服务器
	public static int iAdviceRoomTypeID;					//推荐的场次ID
	public static int iRoomTypeID;							//所选的场次ID
	public static int iSignupServerID;						//报名的服务器ID	
	public static int iLockServerID;						//锁定服务器ID
	public static int iGCMoney=0;							//玩家的游戏币(单位金币)
	public static int iBKMoney=0;							//玩家的保险箱金额
	public static int iTicket=0;							//玩家的游戏券数量
	public static int iJBKPoint=0;							//玩家奖杯数
	public static string szGameName="";						//游戏名称
	public static string szClientVersion="";				//游戏客户端版本号
	public static string szServerVersion="";				//大厅服务器版本号
	public static int iBKExpValue=0;						//保险箱查询过期时间(0取消保险箱查询)
	public static int iNetFlg;								//当前网络连接状态
	public static int iUserID;								//用户ID
	public static string szPassword = "";					//密码
	public static string szUserToken;						//用户唯一标识
	public static string szVersionNum= "" ;					//游戏版本号
	public static int iPerfectQuality=0;					//个人信息填写完整度
	/// <summary>
	/// The rate is in parts per ten thousand; for example, 50 means 0.5 percent.
	/// </summary>
	public static int iSendMoneyRate=0;						//转账费率(万分率)
	public static int iRecvMoneyRate=0;						//提现费率(万分率)
	
	/// <summary>
	/// Per the note, digits come in groups of 4 with one slot between each pair of groups, and each
	/// group is at most 9.
	/// </summary>
	public static int cTableNumExtra;						//函数(判断包厢号长度额外的功能) 每组4位每2组中间留一位！每组最大为9
	
	//亲友圈的数据
	public static int iEnergyValue;							//亲友圈建设值
	public static int iTaskPoint;							//亲友圈任务活跃值
	
	public static int iLevel;								//亲友圈等级
	public static int iPower;								//亲友圈权利
	public static int iLotteryOne1;							//最近抽奖1
	
	//设置的数据
	public static bool bBKMid;								//开启保险箱道具
	public static bool bIfSound;							//开启背景声效
	public static bool bBWav;								//开启音效
	public static bool bBAni;								//开启动画
	
	public static int iGameID;
	
	
	// 游戏币的设置，还是采用成员变量的方式设置(应该也只存在老用户里，所以应该不会浪费资源)
	private static int iYBNum=0;	//游戏币数量
	private static int iOldYBNum=0;	//旧版游戏币数量

	/// <summary>
	/// 每次获取游戏币，直接获取就行(包括旧版游戏币)
	/// </summary>
	/// <returns></returns>
	public static int GetYBCount()
	{
		// Spendable balance is the sum of new and old coins; callers should check this before
		// DecreaseYBCount.
		return iYBNum + iOldYBNum;
	}
	
	/// <summary>
	/// 设置新版游戏币
	/// </summary>
	/// <param name="iYB">设置的数量</param>
	public static void SetNewYBCount(int iYB)
	{
		iYBNum = iYB;
	}
	
	/// <summary>
	/// 当玩家选择从旧版本升级时，需要设置旧版游戏币
	/// </summary>
    /// <param name="iYB">游戏币</param>
	public static void SetOldYBCount(int iYB)
	{
		iOldYBNum = iYB;
	}
	
	/// <summary>
	/// 获取新版游戏币，用于牌局中减少游戏币（只能减少新版游戏币）
	/// </summary>
	/// <returns></returns>
	public static int GetNewYBCount()
	{
		return iYBNum;
	}
	
	/// <summary>
	/// 牌局需要用到老版本游戏币，所有这里加个获取方法
	/// </summary>
	/// <returns></returns>
	public static int GetOldYBCount()
	{
		return iOldYBNum;
	}
	
	/// <summary>
	/// 减少玩家游戏币
	/// 为了避免负数，调用者需要先检查玩家金币是否足够。
	/// </summary>
	/// <param name="iYB">减少的数量</param>
	public static void DecreaseYBCount(int iYB)
	{
		// When the request exceeds the total, only a log is written and nothing is deducted, so
		// callers cannot tell from a return value that it failed.
		if (iYB > iYBNum + iOldYBNum) // 如果游戏币不足
		{
			Logger.Log("you should check yb count is enough first.");
			return;
		}
		
		// Old coins are spent first and the rest comes from new coins. For example, old 30 and new
		// 100 with a cost of 50 gives old 0 and new 80.
		if (iOldYBNum >= iYB) // 如果旧版游戏币足够，只需要减去旧版游戏币。
		{
			iOldYBNum -= iYB;
			return;
		}
		else
		{
			iYB -= iOldYBNum;
			iOldYBNum = 0;
			iYBNum -= iYB;
		}
	}

	/// <summary>
	/// 增加玩家游戏币
	/// 但是，需要进行健壮性检测。
	/// </summary>
	/// <param name="iYB"></param>
	public static void IncreaseYBCount(int iYB)
	{
		if (iYB < 0) // 小于零肯定是哪里调用错误
		{
			Logger.Log("iYB should not below than zero.");
			return;
		}
		// Only new coins increase; the old balance is never raised here. Negative amounts are
		// rejected so this cannot be used to deduct.
		iYBNum += iYB;
	}
};

//游戏规则信息
public class GameInfo
{	
	//////////////////////////////////////////////////////
	//场景规则信息
	public static int m_iPlayNum;		//玩法0->普通场 大于1->室内场
	/// <summary>
	/// Stored doubled; for example, 10 means 5 points.
	/// </summary>
	public static int m_iMinPoint;		//最小点数,实际点数要除以2
	public static int m_iMaxPoint;		//最大点数,实际点数要除以2
	public static int m_iBasePoint;		//桌子底分
	public static int m_iMinTime;		//最少局数
	public static int m_iMaxTime;		//最大局数
	//////////////////////////////////////////////////////
};
