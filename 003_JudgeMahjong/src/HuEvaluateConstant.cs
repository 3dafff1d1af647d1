/// <summary>
/// Declares integer constants for achievement tracking in a mahjong game, plus a wind-direction
/// enum and a small hand record struct. Achievements are split into global and mahjong groups, each
/// with an INFO enum and a FLAG enum whose members are described as bit offsets. Several names
/// recur across enums with different values, so members are not interchangeable between enums. Some
/// enums number their members without gaps, while others leave unnamed values. Some mahjong blocks
/// name only a start and an _END member and reserve the values between them.
/// </summary>
public enum GLOBAL_ACHIEVEINFO_BIT_OFFSET
{
    JOIN_FIRST_GAME			= 0,		// 参加游戏
	
	/// <summary>
	/// Level milestones take offsets 1 through 7 in rising order, so LEVEL_30, the fourth
	/// milestone, sits at 4.
	/// </summary>
	LEVEL_5					= 1,		// 达到5级
	LEVEL_10				= 2,		// 达到10级
	LEVEL_20				= 3,		// 达到20级
	LEVEL_30				= 4,		// 达到30级
	LEVEL_40				= 5,		// 达到40级
	LEVEL_50				= 6,		// 达到50级
	LEVEL_60				= 7,		// 达到60级
	
	/// <summary>
	/// Yuanbao thresholds occupy 8 through 12 and silver-coin holdings 13 through 18, each run
	/// ordered from smallest to largest amount.
	/// </summary>
	GAIN_YUANBAO_100		= 8,		// 获得100元宝
	GAIN_YUANBAO_500		= 9,		// 获得500元宝
    GAIN_YUANBAO_5000		= 10,		// 获得5000元宝
	GAIN_YUANBAO_50000		= 11,		// 获得50000元宝
	GAIN_YUANBAO_1000000	= 12,		// 获得一百万元宝
	
	OWN_50000_GOLD			= 13,		// 拥有五万银币
	OWN_500000_GOLD			= 14,		// 拥有五十万银币
	OWN_2000000_GOLD		= 15,		// 拥有二百万银币
	OWN_5000000_GOLD		= 16,		// 拥有五百万银币
	OWN_50000000_GOLD		= 17,		// 拥有五千万银币
    OWN_100000000_GOLD		= 18,		// 拥有一亿银币

	/// <summary>
	/// Win-count milestones end the enum at 23, so all 24 offsets from 0 to 23 are named with no
	/// gaps.
	/// </summary>
	WIN_TIMES_1				= 19,		// 第一次获胜
	WIN_TIMES_5				= 20,		// 胜利5次
	WIN_TIMES_50			= 21,		// 胜利50次
	WIN_TIMES_500			= 22,		// 胜利500次
	WIN_TIMES_5000			= 23,		// 胜利5000次
}


/// <summary>
/// 成就系统bit在flags区的偏移
/// </summary>
public enum GLOBAL_ACHIEVEFLAG_BIT_OFFSET
{
    /// <summary>
    /// Members are not in numeric order; sorted, the offsets run 0, 5, 25, 38, and the values
    /// between them have no name.
    /// </summary>
    JOIN_FIRST_GAME			= 0,		// 参加游戏
    LEVEL_FLAG				= 38,		// 等级成就,值为当前等级
    GAIN_YUANBAO_COUNT		= 5,		// 目前拥有元宝数
    WIN_TIMES               = 25,      // 游戏胜利的次数
}

/// <summary>
/// 成就ID
/// </summary>
public enum ACHIEVE_GAME_ID
{
    /// <summary>
    /// Values 2 through 9 are unnamed, so only 0, 1 and 10 map to named members; casting any other
    /// int still compiles and yields an unnamed value.
    /// </summary>
    GAME_TOTAL              = 0,		// 全局成就
	GAME_PROMOTION          = 1,        // 推广奖励
	GAME_3DMJ				= 10,		// 3D麻将
}

/// <summary>
/// FD_INVALID is 0, which is also default(FENG_DIR), so an unassigned field or a new array element
/// reads as invalid rather than as a wind.
/// </summary>
public enum FENG_DIR
{
    FD_INVALID              = 0,
    /// <summary>
    /// The four winds are consecutive from 1 to 4, so subtracting FD_EAST gives 0 to 3; for
    /// example, FD_WEST - FD_EAST is 2.
    /// </summary>
    FD_EAST                 = 1,        // 东
    FD_SOUTH                = 2,        // 南
    FD_WEST                 = 3,        // 西
    FD_NORTH                = 4,        // 北
    /// <summary>
    /// FD_HOST sits after the winds at 5, so a range check for 1 to 4 excludes it.
    /// </summary>
    FD_HOST                 = 5,
}

/// <summary>
/// As a struct, assigning or passing HandInfo copies all four fields; its default value has
/// playerindex 0, isBoy false, aniIndex 0 and param null.
/// </summary>
public struct HandInfo
{
    public int playerindex;
    public bool isBoy;
    public int aniIndex;
    public string param;
}

/// <summary>
/// Offset 0 has no member; named offsets start at 1 and run without gaps up to 82, where the
/// per-tile blocks begin.
/// </summary>
public enum MJACHIEVEFLAG_BIT_OFFSET
{
    DA_SI_XI                = 1,
    DA_SAN_YUAN             = 2,
    LV_YI_SE                = 3,
    JIU_LIAN_BAO_DENG       = 4,
    SI_GANG                 = 5,
    LIAN_QI_DUI             = 6,
    SHI_SAN_YAO             = 7,
    QING_YAO_JIU            = 8,
    XIAO_SI_XI              = 9,
    XIAO_SAN_YUAN           = 10,
    ZI_YI_SE                = 11,
    SI_AN_KE                = 12,
    YI_SE_SHUANG_LONG_HUI   = 13,
    YI_SE_SI_TONG_SHUN      = 14,
    YI_SE_SI_JIE_GAO        = 15,
    YI_SE_SI_BU_GAO         = 16,
    SAN_GANG                = 17,
    HUN_YAO_JIU             = 18,
    QI_DUI                  = 19,
    QI_XING_BU_KAO          = 20,
    QUAN_SHUANG_KE          = 21,
    QING_YI_SE              = 22,
    YI_SE_SAN_TONG_SHUN     = 23,
    YI_SE_SAN_JIE_GAO       = 24,
    QUAN_DA                 = 25,
    QUAN_ZHONG              = 26,
    QUAN_XIAO               = 27,
    QING_LONG               = 28,
    SAN_SE_SHUANG_LONG_HUI  = 29,
    YI_SE_SAN_BU_GAO        = 30,
    QUAN_DAI_WU             = 31,
    SAN_TONG_KE             = 32,
    SAN_AN_KE               = 33,
    QUAN_BU_KAO             = 34,
    ZU_HE_LONG              = 35,
    DA_YU_WU                = 36,
    XIAO_YU_WU              = 37,
    SAN_FENG_KE             = 38,
    HUA_LONG                = 39,
    TUI_BU_DAO              = 40,
    SAN_SE_SAN_TONG_SHUN    = 41,
    SAN_SE_SAN_JIE_GAO      = 42,
    WU_FAN_HE               = 43,
    MIAO_SHOU_HUI_CHUN      = 44,
    HAI_DI_LAO_YUE          = 45,
    GANG_SHANG_KAI_HUA      = 46,
    QIANG_GANG_HE           = 47,
    PENG_PENG_HE            = 48,
    HUN_YI_SE               = 49,
    SAN_SE_SAN_BU_GAO       = 50,
    WU_MENG_QI              = 51,
    QUAN_QIU_REN            = 52,
    SHUANG_AN_GANG          = 53,
    SHUANG_JIAN_KE          = 54,
    QUAN_DAI_YAO            = 55,
    BU_QIU_REN              = 56,
    SHUANG_MING_GANG        = 57,
    HE_JUE_ZHANG            = 58,
    JIAN_KE                 = 59,
    QUAN_FENG_KE            = 60,
    MENG_FENG_KE            = 61,
    MENG_QIAN_QING          = 62,
    PING_HE                 = 63,
    SI_GUI_YI               = 64,
    SHUANG_TONG_KE          = 65,
    SHUANG_AN_KE            = 66,
    AN_GANG                 = 67,
    DUAN_YAO                = 68,
    YI_BAN_GAO              = 69,
    XI_XIANG_FENG           = 70,
    LIAN_LIU                = 71,
    LAO_SAO_FU              = 72,
    YAO_JIU_KE              = 73,
    MING_GANG               = 74,
    QUE_YI_MENG             = 75,
    WU_ZI                   = 76,
    BIAN_ZHANG              = 77,
    KAN_ZHANG               = 78,
    DAN_DIAO_JIANG          = 79,
    ZI_MO                   = 80,
    HUA_FAN                 = 81,
    TING_PAI                = 82,
    /// <summary>
    /// Each suit block names only its first and last offset. HUPAI_TONG_1 at 83 through
    /// HUPAI_TONG_9 at 91 spans nine values, so rank k maps to 83 + k − 1; rank 5 is 87. The honour
    /// block from 110 to 116 spans seven values.
    /// </summary>
    HUPAI_TONG_1            = 83,
    HUPAI_TONG_9            = 91,
    HUPAI_SUO_1             = 92,
    HUPAI_SUO_9             = 100,
    HUPAI_WAN_1             = 101,
    HUPAI_WAN_9             = 109,
    HUPAI_ZIPAI_1           = 110,
    HUPAI_ZIPAI_7           = 116,
    /// <summary>
    /// Every ZIMO_ member is its HUPAI_ counterpart plus 34. For example, HUPAI_SUO_1 at 92 pairs
    /// with ZIMO_SUO_1 at 126, so adding 34 shifts any tile offset from the first group to the
    /// second.
    /// </summary>
    ZIMO_TONG_1             = 117,
    ZIMO_TONG_9             = 125,
    ZIMO_SUO_1              = 126,
    ZIMO_SUO_9              = 134,
    ZIMO_WAN_1              = 135,
    ZIMO_WAN_9              = 143,
    ZIMO_ZIPAI_1            = 144,
    ZIMP_ZIPAI_7            = 150,
    /// <summary>
    /// LIU_JU is 151 here but 0 in MJACHIEVEINFO_BIT_OFFSET, so the same name must be taken from
    /// the enum that matches the data it indexes.
    /// </summary>
    LIU_JU                  = 151,      // 流局
    HUAPAI_2                = 152,      // 花牌数量为2张
    HUAPAI_4                = 153,      // 花牌数量为4张
    HUAPAI_6                = 154,      // 花牌数量为6张
    HUAPAI_8                = 155,      // 花牌数量为8张
    /// <summary>
    /// Start and _END pairs bound inclusive runs of offsets: 156 to 169 holds 14 values, 170 to 182
    /// holds 13, 183 to 202 holds 20 and 203 to 216 holds 14.
    /// </summary>
    MJ_HU_COUNT             = 156,      // 胡牌数
    MJ_HU_COUNT_END         = 169,      // 胡牌数
    MJ_ZIMO_COUNT           = 170,      // 自摸数
    MJ_ZIMO_COUNT_END       = 182,      // 自摸数
    MJ_PLAY_COUNT           = 183,      // 游戏局数
    MJ_PLAY_COUNT_END       = 202,      // 游戏局数
    MJ_COMPETE_COUNT        = 203,      // 赢得筹码
    MJ_COMPETE_COUNT_END    = 216,      // 赢得筹码
    /// <summary>
    /// After 217, offsets 218 to 222 have no name, and later gaps follow, such as 226 and 227 after
    /// DA_YI_YANG_DE_PAI; those values exist only as plain ints.
    /// </summary>
    BU_FANG_PAO             = 217,      // 不放炮

    QI_HU_ZIMO              = 223,      // 弃胡自摸
    MO_DONG_NAN_XI_BEI      = 224,      // 摸东南西北
    DA_YI_YANG_DE_PAI       = 225,      // 打一样的牌
    MO_YI_YANG_DE_PAI       = 228,      // 摸一样的牌
    LIAN_XU_CHI_PAI         = 230,      // 连续吃牌
    QU_XIAO_CHI_PAI         = 232,      // 取消吃牌
    GEI_BIE_REN_PENG        = 235,      // 给别人碰牌
    LIAN_XU_PENG_PAI        = 237,      // 连续碰牌
    QU_XIAO_PENG_PAI        = 239,      // 取消碰牌
    GEI_BIE_REN_CHI         = 241,      // 给别人吃牌
    GEI_BIE_REN_GANG        = 243,      // 给别人杠牌
    SHI_BA_ZHANG_PAI        = 245,      // 十八张牌不改
    LIAN_XU_LIU_JU          = 246,      // 连续流局
    QI_ZIMO_HU              = 248,      // 弃自摸胡
    QI_ZIMO_FANG_PAO        = 249,      // 弃自摸放炮
    YI_WAN_FANG_PAO         = 250,      // 一万放炮
    TING_PAI_FANG_PAO       = 251,      // 听牌放炮
    TING_PAI_GEI_REN_PAO    = 252,      // 听牌给人跑
    TING_LIU_TONG_BA_WAN    = 253,      // 听六筒八万

    /// <summary>
    /// TOTAL_COUNT is one past the highest named offset, 253, so used as a length it covers 0
    /// through 253, unnamed gaps included.
    /// </summary>
    TOTAL_COUNT             = 254,      // 成就总数
}

/// <summary>
/// Unlike MJACHIEVEFLAG_BIT_OFFSET, this enum is numbered without gaps from 0 to 109.
/// </summary>
public enum MJACHIEVEINFO_BIT_OFFSET
{
    LIU_JU                  = 0,        // 流局
    HUAPAI_2                = 1,        // 花牌数量为2张
    HUAPAI_4                = 2,        // 花牌数量为4张
    HUAPAI_6                = 3,        // 花牌数量为6张
    HUAPAI_8                = 4,        // 花牌数量为8张

    /// <summary>
    /// Offsets 5 to 39 cover hand patterns that also appear in MJACHIEVEFLAG_BIT_OFFSET under the
    /// same or similar names but at other values; for example, SAN_GANG is 23 here and 17 there.
    /// </summary>
    QUAN_BU_KAO             = 5,        // 12位麻将全不靠
    ZU_HE_LONG              = 6,        // 杭州麻将组合龙
    DA_YU_WU                = 7,        // 湖北麻将7位数字上8下5
    QIN_LONG                = 8,        // 12位麻将青龙
    SAN_SE_SUAN_LONG_HUI    = 9,        // 13位麻将三色双龙会
    YI_SE_SAN_BU_GAO        = 10,       // 13位麻将一色三步高
    SAN_TONG_KE             = 11,       // 血战麻将三同刻
    SAN_AN_KE               = 12,       // 血战麻将三暗刻
    QI_DUI                  = 13,       // 血战麻将七对
    QI_XING_BU_KAO          = 14,       // 血战麻将七星不靠
    QUAN_SUAN_KE            = 15,       // 血战麻将全双刻
    QIN_YI_SE               = 16,       // 血战麻将清一色
    YI_SE_SAN_TONG_SUN      = 17,       // 血战麻将一色三同顺
    YI_SE_SAN_JIE_GAO       = 18,       // 血战麻将一色三节高
    QUAN_DA                 = 19,       // 血战麻将全大
    QUAN_ZHONG              = 20,       // 血战麻将全中
    QUAN_XIAO               = 21,       // 血战麻将全小
    YI_SE_SI_BU_GAO         = 22,       // 血战麻将一色四步高
    SAN_GANG                = 23,       // 血战麻将三杠
    HUN_JIU_YAO             = 24,       // 血战麻将混幺九
    YI_SE_SI_TONG_SUN       = 25,       // 血战麻将一色四同顺
    YI_SE_SI_JIE_GAO        = 26,       // 血战麻将一色四节高
    QIN_YAO_JIU             = 27,       // 血战麻将清幺九
    XIAO_SI_XI              = 28,       // 血战麻将小四喜
    XIAO_SAN_YUAN           = 29,       // 血战麻将小三元
    ZI_YI_SE                = 30,       // 血战麻将字一色
    SI_AN_KE                = 31,       // 血战麻将四暗刻
    YI_SE_SUAN_LONG_HUI     = 32,       // 血战麻将一色双龙会
    DA_SI_XI                = 33,       // 血战麻将大四喜
    DA_SAN_YUAN             = 34,       // 血战麻将大三元
    LV_YI_SE                = 35,       // 血战麻将绿一色
    JIU_LIAN_BAO_DENG       = 36,       // 血战麻将九连宝灯
    SI_GANG                 = 37,       // 血战麻将四杠
    LIAN_QI_DUI             = 38,       // 血战麻将连七对
    SI_SAN_YAO              = 39,       // 血战麻将十三幺
    /// <summary>
    /// The twelve payout multipliers map to consecutive offsets 40 to 51, but the multipliers
    /// themselves are irregular. The offset is 40 plus the multiplier's zero-based position in the
    /// list 1, 2, 4, 6, 8, 12, 16, 24, 32, 48, 64, 88, so multiplier 12, at position 5, gives 45.
    /// </summary>
    ALL_CARD_TYPE_IN_BET1   = 40,       // 组成赔付倍数为1的牌
    ALL_CARD_TYPE_IN_BET2   = 41,       // 组成赔付倍数为2的牌
    ALL_CARD_TYPE_IN_BET4   = 42,       // 组成赔付倍数为4的牌
    ALL_CARD_TYPE_IN_BET6   = 43,       // 组成赔付倍数为6的牌
    ALL_CARD_TYPE_IN_BET8   = 44,       // 组成赔付倍数为8的牌
    ALL_CARD_TYPE_IN_BET12  = 45,       // 组成赔付倍数为12的牌
    ALL_CARD_TYPE_IN_BET16  = 46,       // 组成赔付倍数为16的牌
    ALL_CARD_TYPE_IN_BET24  = 47,       // 组成赔付倍数为24的牌
    ALL_CARD_TYPE_IN_BET32  = 48,       // 组成赔付倍数为32的牌
    ALL_CARD_TYPE_IN_BET48  = 49,       // 组成赔付倍数为48的牌
    ALL_CARD_TYPE_IN_BET64  = 50,       // 组成赔付倍数为64的牌
    ALL_CARD_TYPE_IN_BET88  = 51,       // 组成赔付倍数为88的牌

    ALL_CARD_TYPE           = 52,       // 累计牌型数

    /// <summary>
    /// From 53 to 60 the members come in pairs: a base offset followed by its _ZIMO variant at base
    /// plus one, such as 55 and 56.
    /// </summary>
    YI_TONG_TIAN_XIA        = 53,       // 一统天下
    YI_TONG_TIAN_XIA_ZIMO   = 54,       // 单张壁胡自摸

    SUO_XIANG_PI_MI         = 55,       // 缩像琵琶
    SUO_XIANG_PI_MI_ZIMO    = 56,       // 缩像琵琶自摸

    WAN_FO_CAO_ZHONG        = 57,       // 万佛朝宗
    WAN_FO_CAO_ZHONG_ZIMO   = 58,       // 万佛朝宗自摸

    QI_ZHI_PAI              = 59,
    QI_ZHI_PAI_ZIMO         = 60,

    CHU_CHU_MAO_LU          = 61,       // 初出茅庐
    XIAO_SI_FENG_MANG       = 62,       // 小四封芒
    SHENG_MING_QUE_QI       = 63,       // 生命确奇
    YONG_GUAN_SAN_JUN       = 64,       // 勇冠三军
    WEI_ZHENG_QUE_TAN       = 65,       // 威镇雀堂
    DENG_FENG_ZHAO_JI       = 66,       // 登风造集
    CAO_MU_ZHI_WEI          = 67,       // 草木之微
    CHI_MING_ZHONG_WAI      = 68,       // 吃明中外
    DA_MING_DING_DING       = 69,       // 大明丁丁
    GONG_CHENG_MING_SUI     = 70,       // 功成名遂
    JU_SI_WEN_MING          = 71,       // 居思闻名
    GONG_BIAO_QIN_SI        = 72,       // 恭标钦寺
    /// <summary>
    /// Play-count milestones step by powers of ten, so the offset is 72 plus the count's exponent:
    /// 10 gives 73 and 1000000 gives 78.
    /// </summary>
    PLAY_GAME_10            = 73,
    PLAY_GAME_100           = 74,
    PLAY_GAME_1000          = 75,
    PLAY_GAME_10000         = 76,
    PLAY_GAME_100000        = 77,
    PLAY_GAME_1000000       = 78,
    MA_JIONG_XIAO_SHEN      = 79,       // 麻将小神
    QUE_TAN_LAO_SHOU        = 80,       // 雀坛老手
    MA_JIONG_DA_REN         = 81,       // 麻将大人
    GAME_FA_SHAO_YOU        = 82,       // 发梢庙友
    GU_HUI_JI_WAN_JIA       = 83,       // 古稀寄丸嘉
    WO_BU_SHI_ER_PAO        = 84,
    XIANG_WO_FANG_PAO       = 85,
    SHUO_BU_FANG_PAO        = 86,
    FENG_JIE                = 87,       // 风节
    XING_CHUN_GE            = 88,       // 幸纯格
    ZI_LI_GENG_SHEN         = 89,       // 自立更生
    FENG_XI_YANG            = 90,       // 风悉洋
    GENG_PI_CHONG           = 91,       // 耕疲冲
    FU_YIN_JI               = 92,       // 孚引济
    CHI_BAO_LE              = 93,       // 吃饱了
    WEI_KOU_BU_HAO          = 94,
    PENG_PENG_CHE           = 95,
    ZAI_PENG_JIU_SUI        = 96,
    BU_PENG_BU_PENG         = 97,
    GAI_CHI_BAO_LE_BA       = 98,
    HE_WO_GANG_SHANG_LE     = 99,       // 和我杠上了
    SHI_BA_LUO_HAN          = 100,      // 十八罗汉
    LIU_LANG_HAI_ZI         = 101,
    DI_WU_ZHANG_PAI         = 102,
    HUANG_ZHU_GE_GE         = 103,
    AI_DE_FENG_XIAN         = 104,
    BU_PA_WAN_YI            = 105,

    XIN_YOU_LING_XI         = 106,      // 心有灵犀
	SHAN_JIE_REN_YI         = 107,      // 善结人意
	YAN_GUAN_LIU_TONG		= 108,		// 言观六同
	/// <summary>
	/// XIAO_YU_WU is the last member at 109, far from DA_YU_WU at 7, so the next free value for a
	/// new member is 110.
	/// </summary>
	XIAO_YU_WU				= 109,		// 8上5下的小于五
}
