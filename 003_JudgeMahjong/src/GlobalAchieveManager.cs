/*
 * Keeps a fixed table of global achievements, fills in their text and rewards from an INI-style
 * resource, and names their flag counters from an XML resource. The constructor builds the table
 * and records the bit width of each cumulative counter. FillAchieveItem then starts both loads,
 * and both come back through OnConfLoaded, which tells them apart by the file name carried in the
 * Parameter. Once the XML is parsed, every dependent in the table is named through
 * GetAchieveFlagName. The game calls the counter methods at the end, which update base-class flags
 * until the achievement they feed is finished.
 */
using System;
using System.Collections.Generic;

public class GlobalAchieveManager : AchieveManagerBase
{
    /// <summary>
    /// Besides giving the load path, each file name is also put in the Parameter so that
    /// OnConfLoaded can tell which resource arrived.
    /// </summary>
    private const string GLOBAL_ACHIEVE_CONFIG = "global_achieve.conf";
    private const string GLOBAL_ACHIEVE_FLAG_CONFIG = "global_achieve_flag.xml";

    /// <summary>
    /// The static flags are process-wide, so each resource is requested or parsed at most once,
    /// however many instances exist.
    /// </summary>
    private static bool m_bFlagsInit = false;
    private static bool m_bConfigInit = false;

    protected AchieveItem[] g_achieveConfig = null;

    /// <summary>
    /// The outer key is a dependent's start bit offset. The inner key is an achievement id, and the
    /// inner key -1 holds the group's own name as a fallback.
    /// </summary>
    private static Dictionary<int, Dictionary<int, string>> m_dicFlagsName = null; // bitIndex, <id, name>
    /// <summary>
    /// Holds entries only for cumulative dependents, keyed by their start bit offset.
    /// </summary>
    private static Dictionary<int, int> m_dicFlagsBitCount = null; // start-bit, bit-count
    /// <summary>
    /// The static name dictionary is created by the first instance and shared by later ones, in
    /// step with the static init flags; the bit counts are refilled from each instance's table.
    /// </summary>
    public GlobalAchieveManager()
    {
        if (m_dicFlagsName == null)
            m_dicFlagsName = new Dictionary<int, Dictionary<int, string>>();
        m_dicFlagsBitCount = new Dictionary<int, int>();
        _initAchieveItem();

        m_iAchieveGameID = 0;
    }

    /// <summary>
    /// Offsets that no cumulative dependent registered return 0.
    /// </summary>
    public override int GetAchieveFlagsBits(int bitIndex)
    {
        if (m_dicFlagsBitCount.ContainsKey(bitIndex))
        {
            return m_dicFlagsBitCount[bitIndex];
        }

        return 0;
    }

    private void _initAchieveItem()
    {
        // Keeps an instance from rebuilding its table and so losing the text that the config load
        // already filled in.
        if (g_achieveConfig != null)
            return;
        g_achieveConfig = new AchieveItem[]
        {
			// --------------------basic--------------------------
			new AchieveItem(0, "0"),
			new AchieveItem(1, "#38-7-5"),
			new AchieveItem(2, "#38-7-10"),
			new AchieveItem(3, "#38-7-20"),
			new AchieveItem(4, "#38-7-30"),
			new AchieveItem(5, "#38-7-40"),
			new AchieveItem(6, "#38-7-50"),
			new AchieveItem(7, "#38-7-60"),

			// ----------more lottery---------------------------
			new AchieveItem(8, "#5-20-100"),
            new AchieveItem(9, "#5-20-500"),
            new AchieveItem(10, "#5-20-5000"),
            new AchieveItem(11, "#5-20-50000"),
            new AchieveItem(12, "#5-20-1000000"),
			
			// ---------------win street fighter------------------
			 new AchieveItem(19, "#25-13-1"),
            new AchieveItem(20, "#25-13-5"),
            new AchieveItem(21, "#25-13-50"),
            new AchieveItem(22, "#25-13-500"),
            new AchieveItem(23, "#25-13-5000"),
			
        };

        // When several cumulative dependents share a start offset, the first one in table order
        // sets the bit count and later ones are ignored.
        for( int i = 0; i < g_achieveConfig.Length; i++)
        {
            for( int j = 0; j < g_achieveConfig[i].listDependent.Count; j++)
            {
                if (g_achieveConfig[i].listDependent[j].IsCumulate())
                {
                    int bitOffset = g_achieveConfig[i].listDependent[j].GetStartBitOffset();
                    if (m_dicFlagsBitCount.ContainsKey(bitOffset) == false)
                    {
                        m_dicFlagsBitCount.Add(bitOffset, g_achieveConfig[i].listDependent[j].GetBitsOffsetCount());
                    }
                }
            }
        }
    }
    /// <summary>
    /// The table is filled in asynchronously, so its text fields stay empty until OnConfLoaded
    /// runs. m_bConfigInit is set before the load finishes, so a second call never issues a second
    /// request.
    /// </summary>
    public override void FillAchieveItem()
    {
        if (m_bConfigInit)
            return;
        m_bConfigInit = true;

        Parameter param = new Parameter();
        param.stringParam = GLOBAL_ACHIEVE_CONFIG;
        ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetCommonDlgPath(GLOBAL_ACHIEVE_CONFIG), param, OnConfLoaded, 0, true);

        if (m_bFlagsInit == false)
        {
            param = new Parameter();
            param.stringParam = GLOBAL_ACHIEVE_FLAG_CONFIG;
            ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetCommonDlgPath(GLOBAL_ACHIEVE_FLAG_CONFIG), param, OnConfLoaded, 0, true);
        }
    }

    public override AchieveItem[] GetAllAchieveItem()
    {
        return g_achieveConfig;
    }

    /// <summary>
    /// Returns true on every path, including a failed load. m_bCached is cleared before the error
    /// check, so it is cleared for failed resources too.
    /// </summary>
    private bool OnConfLoaded(IResource res, Parameter param) 
    {
        res.m_bCached = false;
        if (res.m_bIsError )
        {
            return true;
        }

        if ( param.stringParam == GLOBAL_ACHIEVE_CONFIG)
        {
            string text = System.Text.Encoding.UTF8.GetString(res.bytes);
            IniFileReader pIniReader = new IniFileReader();
            pIniReader.OpenString(text);

            // Each entry reads the section named by its decimal id, so entry 19 reads section
            // "19". Missing keys leave empty strings or 0.
            for (int i = 0; i < g_achieveConfig.Length; ++i)
            {
                g_achieveConfig[i].achieveName = pIniReader.GetValueString(g_achieveConfig[i].id.ToString(), "achieveName", string.Empty);
                g_achieveConfig[i].description = pIniReader.GetValueString(g_achieveConfig[i].id.ToString(), "description", string.Empty);
                g_achieveConfig[i].type = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "type", 0);

                g_achieveConfig[i].achievePoint = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "achievePoint", 0);
                g_achieveConfig[i].prizeName = pIniReader.GetValueString(g_achieveConfig[i].id.ToString(), "prizeName", string.Empty);
                g_achieveConfig[i].prizeDress = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeDress", 0);
                g_achieveConfig[i].prizeTool = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeTool", 0);
                g_achieveConfig[i].prizeToolCount = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeToolCount", 0);
                g_achieveConfig[i].prizeGold = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeGold", 0);
                g_achieveConfig[i].prizeSilver = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeSilver", 0);
                g_achieveConfig[i].prizeYuanbao = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeYuanbao", 0);
                g_achieveConfig[i].prizeExp = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeExp", 0);
                g_achieveConfig[i].prizeEnergy = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeEnergy", 0);
                g_achieveConfig[i].prizeEnergyLimit = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "prizeEnergyLimit", 0);
                // The INI key "order" is stored as display_order.
                g_achieveConfig[i].display_order = pIniReader.GetValueInt(g_achieveConfig[i].id.ToString(), "order", 0);
            

            }
        }
        else if (param.stringParam == GLOBAL_ACHIEVE_FLAG_CONFIG)
        {
            string text = System.Text.Encoding.UTF8.GetString(res.bytes);
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver set, the parser does not fetch external DTDs or entities that the
            // text refers to.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(text);
                // Expects root/global, with one child per flag group carrying id and name, and
                // each group's children carrying an achievement id and name. Any node that is
                // missing, not an element, or has a non-numeric id throws, and the catch below
                // logs it.
                System.Xml.XmlElement root = (System.Xml.XmlElement)doc.SelectSingleNode("root");
                System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)root.SelectSingleNode("global");

                for (int i = 0; i < xmlElement.ChildNodes.Count; i++)
                {
                    System.Xml.XmlElement flag = ((System.Xml.XmlElement)xmlElement.ChildNodes[i]);
                    int id = int.Parse(flag.GetAttribute("id"));
                    // A group id seen again reuses its inner dictionary, and only the first name
                    // given for it is kept under -1.
                    if (m_dicFlagsName.ContainsKey(id) == false)
                    {
                        m_dicFlagsName.Add(id, new Dictionary<int, string>());
                    }

                    if (m_dicFlagsName[id].ContainsKey(-1) == false)
                    {
                        m_dicFlagsName[id].Add(-1, flag.GetAttribute("name"));
                    }

                    for(int j = 0; j < flag.ChildNodes.Count; j++)
                    {
                        System.Xml.XmlElement flagsAssi = ((System.Xml.XmlElement)flag.ChildNodes[j]);
                        int achieveid = int.Parse(flagsAssi.GetAttribute("id"));
                        // Duplicate achievement ids inside a group keep the name that came first.
                        if (m_dicFlagsName[id].ContainsKey(achieveid) == false)
                        {
                            m_dicFlagsName[id].Add(achieveid, flagsAssi.GetAttribute("name"));
                        }
                    }
                }

                // Set only after the whole document has parsed, so a failed parse leaves it false
                // and leaves the dependents unnamed.
                m_bFlagsInit = true;
                _initAchieveFlagName();

            }
            catch (Exception ex)
            {
                Logger.Log("" + ex.Message);
            }
        }

        return true;
    }

    /// <summary>
    /// Runs only after m_dicFlagsName is filled. It names each dependent by its start offset and
    /// the id of the achievement that owns it.
    /// </summary>
    private void _initAchieveFlagName()
    {
        for (int i = 0; i < g_achieveConfig.Length; i++)
        {
            for (int j = 0; j < g_achieveConfig[i].listDependent.Count; j++)
            {
                g_achieveConfig[i].listDependent[j].SetName(GetAchieveFlagName(g_achieveConfig[i].listDependent[j].GetStartBitOffset(), g_achieveConfig[i].id));
            }
        }
    }

    /// <summary>
    /// The lookup tries the exact pair first, then the group fallback. For example, if group 5
    /// holds {-1:"A", 12:"B"}, then (5,12) gives "B", (5,9) gives "A", and an unknown group gives
    /// an empty string.
    /// </summary>
    public static string GetAchieveFlagName(int id, int achieveid)
    {
        if (m_dicFlagsName.ContainsKey(id))
        {
            if (m_dicFlagsName[id].ContainsKey(achieveid))
            {
                return m_dicFlagsName[id][achieveid];
            }
            else if (m_dicFlagsName[id].ContainsKey(-1))
            {
                return m_dicFlagsName[id][-1];
            }
        }
        return string.Empty;
    }


    /// <summary>
    /// Moves the stored counter to exactly i by applying the difference. With a stored value of 12,
    /// i=8 decreases it by 4, and i=15 increases it by 3.
    /// </summary>
    public void SetLevelNum(int i)
    {
        //#38-7-60 完成后不在统计最近闯关最大数 
        if (IsAchieveFinished(7))
            return;
        //当前存储值
        int currentCount = GetAchieveFlagsCount(38, 7);
        if (currentCount == i)
            return;
        if (currentCount > i) //减
        {
            DecreaseAchieveFlagsCount(38, 7, (currentCount - i));
        }
        else if (currentCount < i)   //增
        {
            IncreaseAchieveFlagsCount(38, 7, (i - currentCount));
        }
    }

    public void BeginNewGame()
    {
        // Each new game raises flag 0 through the base class.
        AddAchieveFlags(0);
    }

    public void AddGainYuanbaoCount(int i)
    {
        // 12 is the last entry in the table's lottery block, so counting stops once the top tier
        // is reached.
        if (IsAchieveFinished(12))
            return;
        IncreaseAchieveFlagsCount(5, 20, i);
    }

    public void AddWinTimes()
    {
        // 23 is the last entry in its block, and each win adds 1 until that entry is finished.
        if (IsAchieveFinished(23))
            return;
        IncreaseAchieveFlagsCount(25, 13, 1);
    }
}
