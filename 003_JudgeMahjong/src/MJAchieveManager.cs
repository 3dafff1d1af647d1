/*
 * Tracks the mahjong-stage achievements. It builds one static table of AchieveItem entries, fills
 * their names, texts and prizes from an INI-style config file, and names their flag dependents
 * from an XML file. The constructor builds the table and the bit-count map, FillAchieveItem then
 * requests both files, and OnConfLoaded tells the two loads apart by the file name stored in the
 * Parameter. Game code reports events through the Add, Set and Clear methods, which raise a single
 * flag, add to a counter kept in flag bits, or count in instance fields. The tables and load flags
 * are static and shared by every instance, so each file is requested at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// 麻将关成就系统
/// </summary>

public class MJAchieveManager : AchieveManagerBase
{
    /// <summary>
    /// Used both to build the asset path and as the tag that OnConfLoaded compares against, so the
    /// two file-name fields must keep different values.
    /// </summary>
    private string MJ_ACHIEVE_CONFIG = "mj_achieve.conf";
    private string MJ_ACHIEVE_FLAG_CONFIG = "mj_achieve_flag.xml";

    //是否已经设置过组件参考项的值
    private static bool m_bFlagsInit = false;
    //是否已经把数据文件加载进来
    private static bool m_bConfigInit = false;
    /// <summary>
    /// 所有的成就
    /// </summary>
    protected static AchieveItem[] g_achieveConfig;

    /// <summary>
    /// 用于获取 mask value 的非累计项 的bit数量
    /// </summary>
    static private Dictionary<int, int> m_dicFlagsBitCount;

    //出四张相同的牌
    int m_iPlaySameCard = 0;
    //碰牌后面四张相同的牌 
    int m_iGetSameCard = 0;
    //吃牌四次
    int m_iChiCard = 0;
    //取消吃牌五次
    int m_iCancelChiCard = 0;
    //三次让别人碰
    int m_iLetOtherPeng = 0;
    //碰牌四次
    int m_iContinuePeng = 0;
    //取消碰牌四次
    int m_iCancelPeng = 0;
    //三次让别人吃
    int m_iLetOtherChi = 0;
    //三次让别人杠
    int m_iLetOtherGang = 0;

    /// <summary>
    /// 所有成就的名称
    /// </summary>
    static Dictionary<int, Dictionary<int, string>> m_dicFlagsName = null;

    /// <summary>
    /// The static name and bit-count dictionaries are created by the first instance and shared by
    /// later ones, in step with the static load flags.
    /// </summary>
    public MJAchieveManager()
    {
        if (m_dicFlagsName == null)
            m_dicFlagsName = new Dictionary<int, Dictionary<int, string>>();
        if (m_dicFlagsBitCount == null)
            m_dicFlagsBitCount = new Dictionary<int, int>();

        // Must come after the dictionaries above are created, because building the table fills
        // m_dicFlagsBitCount.
        _initAchieveItem();

        m_iAchieveGameID = 10;
    }

    //返回所有成就信息
    public override AchieveItem[] GetAllAchieveItem()
    {
        // Returns the shared static array itself, so any change a caller makes is seen by every
        // instance.
        return g_achieveConfig;
    }

    //返回非累计类多bit项 的 bit 占用数
    public override int GetAchieveFlagsBits(int bitIndex)
    {
        // Offsets that were never registered give 0.
        if (m_dicFlagsBitCount.ContainsKey(bitIndex))
        {
            return m_dicFlagsBitCount[bitIndex];
        }

        return 0;
    }

    //加载成就配置文件 同时更新所有的dependent 以及 scoreitem，来自于配置文件
    //麻将关实现是两个配置文件
    public override void FillAchieveItem()
    {
        // The flag is set before loading, so a failed load is not retried by this method.
        if (m_bConfigInit) return; //只加载一次
        m_bConfigInit = true; 

        Parameter pa = new Parameter();
        pa.stringParam = MJ_ACHIEVE_CONFIG;

        // OnConfLoaded writes into g_achieveConfig, which the constructor has already built.
        ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetCommonDlgPath(MJ_ACHIEVE_CONFIG), pa, OnConfLoaded, 0, true);

        // Requested only if no earlier XML parse has succeeded.
        if (!m_bFlagsInit)
        {
            pa = new Parameter();
            pa.stringParam = MJ_ACHIEVE_FLAG_CONFIG;
            ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetCommonDlgPath(MJ_ACHIEVE_FLAG_CONFIG), pa, OnConfLoaded, 0, true);
        }
    }

    /// <summary>
    /// 根据实际成就来和配置文件命中，此方法在界面运行中调用
    /// </summary>
    /// <returns></returns>
    public static string GetAchieveFlagName(int id, int achieveid)
    {
        // Looks up the group by bit offset, then the achievement id inside it, then the group
        // default under -1; it returns an empty string when the group is missing. Example: if
        // group 156 has children for ids 61 and 62, a call with achieveid 63 returns group 156's
        // own name.
        if (m_dicFlagsName.ContainsKey(id))
        {
            if (m_dicFlagsName[id].ContainsKey(achieveid))
                return m_dicFlagsName[id][achieveid];
            if (m_dicFlagsName[id].ContainsKey(-1))
                return m_dicFlagsName[id][-1];
        }

        return string.Empty;
    }

    bool OnConfLoaded(IResource res, Parameter param)
    {
        // Cleared on every load, including failed ones.
        res.m_bCached = false;
        // On error nothing is filled in; for the flag file, m_bFlagsInit stays false.
        if (res.m_bIsError)
        {
            return true;
        }

        if (param.stringParam == MJ_ACHIEVE_CONFIG)
        {
            //加载成就文件
            byte[] data = res.bytes;
            string strConfig = System.Text.Encoding.UTF8.GetString(data);

            IniFileReader rCfg = new IniFileReader();
            rCfg.OpenString(strConfig);

            // Each item reads the section named by its id, such as "61"; missing keys give an
            // empty string or 0, and the "order" key feeds display_order.
            for (int i = 0; i < g_achieveConfig.Length; i++)
            {
                g_achieveConfig[i].achieveName = rCfg.GetValueString(g_achieveConfig[i].id.ToString(), "achieveName", string.Empty);
                g_achieveConfig[i].description = rCfg.GetValueString(g_achieveConfig[i].id.ToString(), "description", string.Empty);
                g_achieveConfig[i].type = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "type", 0);
                g_achieveConfig[i].achievePoint = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "achievePoint", 0);

                g_achieveConfig[i].prizeName = rCfg.GetValueString(g_achieveConfig[i].id.ToString(), "prizeName", string.Empty);
                g_achieveConfig[i].prizeDress = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeDress", 0);
                g_achieveConfig[i].prizeTool = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeTool", 0);
                g_achieveConfig[i].prizeToolCount = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeToolCount", 0);

                g_achieveConfig[i].prizeGold = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeGold", 0);
                g_achieveConfig[i].prizeSilver = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeSilver", 0);
                g_achieveConfig[i].prizeYuanbao = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeYuanbao", 0);
                g_achieveConfig[i].prizeExp = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeExp", 0);
                g_achieveConfig[i].prizeEnergy = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeEnergy", 0);
                g_achieveConfig[i].prizeEnergyLimit = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeEnergyLimit", 0);

                g_achieveConfig[i].display_order = rCfg.GetValueInt(g_achieveConfig[i].id.ToString(), "order", 0);
            }

        }
        else if (param.stringParam == MJ_ACHIEVE_FLAG_CONFIG)
        {
            byte[] data = res.bytes;
            string strConfig = System.Text.Encoding.UTF8.GetString(data);

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(strConfig);

                // Expects root, then mj, then group elements that each carry id and name, and
                // inside each group, elements that carry id and name.
                XmlElement r = (XmlElement)doc.SelectSingleNode("root");
                XmlElement flags = (XmlElement)r.SelectSingleNode("mj");

                foreach (XmlElement gid in flags.SelectNodes("*"))
                {
                    // int.Parse throws on a missing or non-numeric id; the catch below then logs
                    // the error, keeps the entries added so far and leaves m_bFlagsInit false.
                    int id = int.Parse(gid.GetAttribute("id"));
                    if (!m_dicFlagsName.ContainsKey(id))
                        m_dicFlagsName.Add(id, new Dictionary<int, string>());

                    //先做默认项
                    if (!m_dicFlagsName[id].ContainsKey(-1))
                        m_dicFlagsName[id].Add(-1, gid.GetAttribute("name"));

                    foreach (XmlElement idd in gid.SelectNodes("*"))
                    {
                        int iid = int.Parse(idd.GetAttribute("id"));

                        if (!m_dicFlagsName[id].ContainsKey(iid))
                            m_dicFlagsName[id].Add(iid, idd.GetAttribute("name"));
                    }
                }

                // Set only when the whole document has been read.
                m_bFlagsInit = true;

                // Names are pushed into the dependents now that the dictionary is complete.
                _initAchieveFlagName();
            }
            catch (System.Exception ex)
            {
                Logger.Log(string.Empty + ex.Message);
            }
        }

        return true;
    }

    void _initAchieveFlagName()
    {
        // Each dependent is named by its own start bit offset together with its achievement's id;
        // it gets an empty string when no entry matches.
        for (int i = 0; i < g_achieveConfig.Length; i++)
        {
            for (int j = 0; j < g_achieveConfig[i].listDependent.Count; j++)
            {
                g_achieveConfig[i].listDependent[j].SetName(GetAchieveFlagName(g_achieveConfig[i].listDependent[j].GetStartBitOffset(), g_achieveConfig[i].id));
            }
        }
    }

    void _initAchieveItem()
    {
        // The table is static, so later instances reuse the first one's items and any values
        // already loaded into them.
        if (g_achieveConfig != null)
        {
            return;
        }

        //成就总数一定要正确，当前成就数量
        g_achieveConfig = new AchieveItem[]{
            new AchieveItem(0,"151"),
            new AchieveItem(1,"152"),
            new AchieveItem(2,"153"),
            new AchieveItem(3,"154"),
            new AchieveItem(4,"155"),

            new AchieveItem(5,"34"),
            new AchieveItem(6,"35"),
            new AchieveItem(7,"36"),
            new AchieveItem(109,"37"),
            new AchieveItem(8,"28"),
            new AchieveItem(9,"29"),
            new AchieveItem(10,"30"),
            new AchieveItem(11,"32"),
            new AchieveItem(12,"33"),
            new AchieveItem(13,"19"),
            new AchieveItem(14,"20"),
            new AchieveItem(15,"21"),
            new AchieveItem(16,"22"),
            new AchieveItem(17,"23"),
            new AchieveItem(18,"24"),
            new AchieveItem(19,"25"),
            new AchieveItem(20,"26"),
            new AchieveItem(21,"27"),
            new AchieveItem(22,"16"),
            new AchieveItem(23,"17"),
            new AchieveItem(24,"18"),
            new AchieveItem(25,"14"),
            new AchieveItem(26,"15"),
            new AchieveItem(27,"8"),
            new AchieveItem(28,"9"),
            new AchieveItem(29,"10"),
            new AchieveItem(30,"11"),
            new AchieveItem(31,"12"),
            new AchieveItem(32,"13"),
            new AchieveItem(33,"1"),
            new AchieveItem(34,"2"),
            new AchieveItem(35,"3"),
            new AchieveItem(36,"4"),
            new AchieveItem(37,"5"),
            new AchieveItem(38,"6"),
            new AchieveItem(39,"7"),

            new AchieveItem(40,"69-81"),
            new AchieveItem(41,"59-68"),
            new AchieveItem(42,"55-58"),
            new AchieveItem(43,"48-54"),
            new AchieveItem(44,"39-47"),
            new AchieveItem(45,"34-38"),
            new AchieveItem(46,"28-33"),
            new AchieveItem(47,"19-27"),
            new AchieveItem(48,"16-18"),
            new AchieveItem(49,"14-15"),
            new AchieveItem(50,"8-13"),
            new AchieveItem(51,"1-7"),
            new AchieveItem(52,"1-81"),
            new AchieveItem(53,"83-91"),
            new AchieveItem(54,"117-125"),
            new AchieveItem(55,"92-100"),
            new AchieveItem(56,"126-134"),
            new AchieveItem(57,"101-109"),
            new AchieveItem(58,"135-143"),
            new AchieveItem(59,"110-116"),
            new AchieveItem(60,"144-150"),

            new AchieveItem(61,"#156-14-10"),
            new AchieveItem(62,"#156-14-50"),
            new AchieveItem(63,"#156-14-100"),
            new AchieveItem(64,"#156-14-500"),
            new AchieveItem(65,"#156-14-1000"),
            new AchieveItem(66,"#156-14-10000"),

            new AchieveItem(67,"#170-13-5"),
            new AchieveItem(68,"#170-13-25"),
            new AchieveItem(69,"#170-13-50"),
            new AchieveItem(70,"#170-13-300"),
            new AchieveItem(71,"#170-13-800"),
            new AchieveItem(72,"#170-13-8000"),

            new AchieveItem(73,"#183-20-10"),
            new AchieveItem(74,"#183-20-100"),
            new AchieveItem(75,"#183-20-1000"),
            new AchieveItem(76,"#183-20-10000"),
            new AchieveItem(77,"#183-20-100000"),
            new AchieveItem(78,"#183-20-1000000"),

            new AchieveItem(79,"#203-14-10"),
            new AchieveItem(80,"#203-14-50"),
            new AchieveItem(81,"#203-14-500"),
            new AchieveItem(82,"#203-14-1000"),
            new AchieveItem(83,"#203-14-10000"),

            new AchieveItem(84,"#217-6-5"),
            new AchieveItem(85,"#217-6-10"),
            new AchieveItem(86,"#217-6-15"),
            new AchieveItem(87,"#217-6-20"),
            new AchieveItem(88,"#217-6-50"),
            new AchieveItem(89,"223"),
            new AchieveItem(90,"224"),
            new AchieveItem(91,"225"),

            new AchieveItem(92,"228"),
            new AchieveItem(93,"230"),
            new AchieveItem(94,"232"),
            new AchieveItem(95,"235"),
            new AchieveItem(96,"237"),
            new AchieveItem(97,"239"),
            new AchieveItem(98,"241"),
            new AchieveItem(99,"243"),
            new AchieveItem(100,"245"),

            new AchieveItem(101,"#246-2-3"),
            new AchieveItem(103,"248"),
            new AchieveItem(104,"249"),
            new AchieveItem(105,"250"),
            new AchieveItem(106,"251"),
            new AchieveItem(107,"252"),
            new AchieveItem(108,"253"),
        };

        //填充帮助数组
        for (int i = 0; i < g_achieveConfig.Length; i++)
        {
            // Records the bit width of each cumulative dependent once, keyed by start offset, for
            // GetAchieveFlagsBits.
            for (int j = 0; j < g_achieveConfig[i].listDependent.Count; j++)
            {
                if (g_achieveConfig[i].listDependent[j].IsCumulate())
                {
                    int start = g_achieveConfig[i].listDependent[j].GetStartBitOffset();
                    if (!m_dicFlagsBitCount.ContainsKey(start))
                    {
                        m_dicFlagsBitCount.Add(start, g_achieveConfig[i].listDependent[j].GetBitsOffsetCount());
                    }
                }
            }
        }
    }

    /// <summary>
    /// ===============特殊成就项======
    /// </summary>
    //累计胡牌
    //胡牌累计（胡牌总次数）
    public void AddHuPaiCount(int i)
    {
        // Item 66 is the last of items 61–66, whose spec strings share the 156-14 prefix used
        // below; once it is finished, the count is no longer increased.
        if (IsAchieveFinished(66))
            return;

        //156中的bit (14-19)存储次数
        IncreaseAchieveFlagsCount(156, 14, i);
    }

    //自摸五次、25次、50次、300次、800次、8000次 
    public void AddZimoCount(int i)
    {
        // Item 72 is the last of items 67–72, which share the 170-13 prefix.
        if (IsAchieveFinished(72))
            return;

        //170中的bit (13-18)存储次数
        IncreaseAchieveFlagsCount(170, 13, i);
    }

    //玩十把，玩100把,玩1000把,玩10000把,玩100000把,玩1000000把
    //累积玩牌
    public void AddGameCount(int i)
    {
        // Item 78 is the last of items 73–78, which share the 183-20 prefix.
        if (IsAchieveFinished(78))
            return;

        //183中的bit (20-26)存储次数
        IncreaseAchieveFlagsCount(183, 20, i);


    }

    //主动参赛
    public void AddCompeteCount(int i)
    {
        // Item 83 is the last of items 79–83, which share the 203-14 prefix.
        if (IsAchieveFinished(83))
            return;

        //203中的bit (14-19)存储次数
        IncreaseAchieveFlagsCount(203, 14, i);
    }

    //连续放炮 permanent
    public void AddContinueFPCount(int i)
    {
        if (IsAchieveFinished(88))
            return;

        // Flag 217, starting at bit 6, matches the spec strings of items 84–88, which share this
        // counter.
        IncreaseAchieveFlagsCount(217, 6, i);
    }

    //获胜 清空  permanent
    public void ClearContinueFPCount()
    {
        // Unlike ClearLiujuCount, this clear runs even after the last tier is finished.
        ClearAchieveFlagsCount(217, 6);
    }

    //听牌后放弃胡（包括自摸） permanent
    public void GiveupHuAndZimo()
    {
        // A one-shot flag with no counting; the single-flag methods below work the same way.
        AddAchieveFlags(223);
    }

    //连续拿风牌10次 permanent
    public void ContinueGetWindCard()
    {
        AddAchieveFlags(224);
    }

    //出四张相同的牌
    public void AddPlaySameCardCount(int i)
    {
        m_iPlaySameCard++;
        // The test is for equality, so the flag is raised once per run of calls: the fifth call
        // raises it, and the sixth and later calls do nothing until the counter is cleared.
        if (m_iPlaySameCard == 5)
        {
            AddAchieveFlags(225);
        }
    }

    //获胜 清空  permanent
    public void ClearPlaySameCardCount()
    {
        m_iPlaySameCard = 0;
    }

    //获得四张相同的牌(碰牌后面四张相同的牌)
    public void AddGetSameCardCount(int i)
    {
        m_iGetSameCard++;
        // Example: after the third call the counter is 3 and nothing happens; the fourth call
        // makes it 4 and raises flag 228.
        if (m_iGetSameCard == 4)
        {
            AddAchieveFlags(228);
        }
    }

    //获胜 清空  permanent
    public void ClearGetSameCardCount()
    {
        m_iGetSameCard = 0;
    }

    //连续四次吃牌
    public void AddChiCardCount(int i)
    {
        m_iChiCard++;
        // Works the same way as the counters above: it fires only on the call that reaches 4.
        if (m_iChiCard == 4)
        {
            AddAchieveFlags(230);
        }
    }

    //获胜 清空  permanent
    public void ClearChiCardCount()
    {
        m_iChiCard = 0;
    }

    //取消5次吃牌
    public void AddCancelChiCardCount(int i)
    {
        m_iCancelChiCard++;
        if (m_iCancelChiCard == 5)
        {
            AddAchieveFlags(232);
        }
    }

    //获胜 清空  permanent
    public void ClearCancelChiCardCount()
    {
        m_iCancelChiCard = 0;
    }


    //三次让别人碰牌
    public void AddLetOtherPengCount(int i)
    {
        m_iLetOtherPeng++;
        if (m_iLetOtherPeng == 4)
        {
            AddAchieveFlags(235);
        }
    }

    //获胜 清空  permanent
    public void ClearLetOtherPengCount()
    {
        m_iLetOtherPeng = 0;
    }


    //碰牌四次
    public void AddContinuePengCount(int i)
    {
        m_iContinuePeng++;
        if (m_iContinuePeng == 4)
        {
            AddAchieveFlags(237);
        }
    }

    //获胜 清空  permanent
    public void ClearContinuePengCount()
    {
        m_iContinuePeng = 0;
    }


    //取消碰牌四次
    public void AddCancelPengCount(int i)
    {
        m_iCancelPeng++;
        if (m_iCancelPeng == 4)
        {
            AddAchieveFlags(239);
        }
    }

    //获胜 清空  permanent
    public void ClearCancelPengCount()
    {
        m_iCancelPeng = 0;
    }


    //三次让别人吃牌
    public void AddLetOtherChiCount(int i)
    {
        m_iLetOtherChi++;
        if (m_iLetOtherChi == 4)
        {
            AddAchieveFlags(241);
        }
    }

    //获胜 清空  permanent
    public void ClearLetOtherChiCount()
    {
        m_iLetOtherChi = 0;
    }


    //三次让别人杠牌
    public void AddLetOtherGangCount(int i)
    {
        m_iLetOtherGang++;
        if (m_iLetOtherGang == 4)
        {
            AddAchieveFlags(243);
        }
    }

    //获胜 清空  permanent
    public void ClearLetOtherGangCount()
    {
        m_iLetOtherGang = 0;
    }


    //一局除了东南西北中发白，没有本门的其他字牌
    public void Set18Cards()
    {
        AddAchieveFlags(245);
    }


    //连续3局流局
    public void AddLiujuCount(int i)
    {
        // Once item 101 is finished, both adding to and clearing this counter are skipped, so the
        // stored count stays as it is.
        if (IsAchieveFinished(101))
            return;

        IncreaseAchieveFlagsCount(246, 2, i);
    }

    //清除流局记录
    public void ClearLiujuCount()
    {
        if (IsAchieveFinished(101))
            return;

        ClearAchieveFlagsCount(246, 2);
    }

    //听牌后放弃自摸胡牌
    public void SetGiveupZimoAndHu()
    {
        AddAchieveFlags(248);
    }

    //听牌后放弃自摸放炮
    public void SetGiveupZimoAndFP()
    {
        AddAchieveFlags(249);
    }

    //1万打出后放炮
    public void Play1WanAndFP()
    {
        AddAchieveFlags(250);
    }

    //听牌并胡牌
    public void SetTingAndHu()
    {
        AddAchieveFlags(251);
    }

    //听牌并放炮
    public void SetTingAndFP()
    {
        AddAchieveFlags(252);
    }

    //听6万和8万
    public void SetTingSixAndEight()
    {
        AddAchieveFlags(253);
    }

    //重置某些临时变量
    public void ClearAllTmpValue()
    {
        // Resets all nine per-instance counters at once, as the separate Clear methods do one at a
        // time.
        m_iPlaySameCard = 0;
        m_iGetSameCard = 0;

        //吃牌四次
        m_iChiCard = 0;
        //取消吃牌五次
        m_iCancelChiCard = 0;
        //三次让别人碰
        m_iLetOtherPeng = 0;
        //碰牌四次
        m_iContinuePeng = 0;
        //取消碰牌四次
        m_iCancelPeng = 0;
        //三次让别人吃
        m_iLetOtherChi = 0;
        //三次让别人杠
        m_iLetOtherGang = 0;
    }
}
