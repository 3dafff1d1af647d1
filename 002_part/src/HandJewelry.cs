/*
 * Loads a hand-jewelry XML table once into a singleton's dictionary keyed by numeric id, then
 * answers lookups of asset path, descriptor and icon path by that id. InitConfig requests the file
 * asynchronously and OnConfigLoaded parses each child element of root. It derives each entry's
 * slot from bits of the id and prefixes the path with that slot's folder. Both success and failure
 * set the finished flag, while the error flag records failure. Until the callback runs the
 * dictionary is empty, so GetJewelryPath returns "" and GetJewelryItem returns null. Other bits of
 * the id decide whether it is valid and whether its icon lives in the boy or girl folder.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;

public class HandJewelry
{
    /// <summary>
    /// Values 0 to 3 index TYPE_PATH, and JT_MAX (4) is both that array's length and the "no valid
    /// slot" result of CalcJewelryTypeById. The aliases share those values, so for example Ring
    /// equals JT_NAIL (0).
    /// </summary>
    public enum JEWELRY_TYPE : int
    {
        JT_NAIL = 0,
        JT_FINGER,
        JT_TATTOO,
        JT_WRIST,
        JT_MAX,
        // the same slots as the hand and the table name them
        HJ_NAIL = JT_NAIL, HJ_RING = JT_FINGER, HJ_TATTOO = JT_TATTOO, HJ_WATCH = JT_WRIST, HJ_NONE = JT_MAX,
        Ring = JT_NAIL, Bracelet = JT_FINGER, Necklace = JT_TATTOO, Brooch = JT_WRIST,
    };
    public enum TATOO_MESH : int
    {
        TATOO = 0,
        MESH,
        INVALID,
    };

    public class HandJewelryDesc
    {
        public int id = 0;
        public string path = "";
        /// <summary>
        /// Stays INVALID (2) until parsed, and the parser accepts only 0 (TATOO) or 1 (MESH).
        /// </summary>
        public int tattooOrMesh = (int)TATOO_MESH.INVALID;
        /// <summary>
        /// Remains -1 when the extraInfo attribute is absent.
        /// </summary>
        public int extraInfo = -1;
    };

    /// <summary>
    /// Keyed by id, and the first entry wins when ids repeat.
    /// </summary>
    private Dictionary<int, HandJewelryDesc> m_dicJewelries = new Dictionary<int, HandJewelryDesc>();

    private bool m_bHasError = false;
    /// <summary>
    /// Set true on success and on every failure path, so it means the load finished rather than
    /// succeeded; HasError tells them apart.
    /// </summary>
    private bool m_bIsInited = false;

    #region singleton instance
    private static HandJewelry m_pSelf = null;
    /** 
    * @function 构造函数
    */
    private HandJewelry()
    {
        ;
    }

    public static HandJewelry Instance()
    {
        if (m_pSelf == null)
        {
            m_pSelf = new HandJewelry();
        }

        return m_pSelf;
    }
    #endregion

    /// <summary>
    /// Indexed by JEWELRY_TYPE value, so this order must match the enum.
    /// </summary>
    string[] TYPE_PATH = new string[(int)JEWELRY_TYPE.JT_MAX] { "nail", "finger", "tattoo", "wrist" };

    #region 配置文件
    /** 
    * @function 导入配置文件
    */
    public void InitConfig()
    {
        // This only skips once a load has completed, so a call made while one is pending requests
        // the file again.
        if (!m_bIsInited)
        {
            ResourceManager.Instance().LoadLobbyAssets("character/hand_jewelry.xml", null, OnConfigLoaded, 0, true);
        }
    }

    /** 
    * @function 导入配置文件
    */
    private bool OnConfigLoaded(IResource res, Parameter param)
    {
        // A missing file still marks loading as finished (with error), so code polling IsInited
        // stops waiting.
        if (res.m_bIsError)
        {
            m_bIsInited = true;
            m_bHasError = true;
            Logger.Log("load hand_jewelry config file failed, please check the file exist!");
            return true;
        }

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;

        try
        {
            string content = Encoding.UTF8.GetString(res.bytes);

            xmlDocument.LoadXml(content);

            XmlNode root = xmlDocument.SelectSingleNode("root");
            foreach (XmlElement node in root.SelectNodes("*"))
            {
                HandJewelryDesc desc = new HandJewelryDesc();
                string attrTmp;
                int i;
                //id
                attrTmp = node.GetAttribute("id");

                i = -1;
                // Accepts hex with a 0x or 0X prefix, or decimal, so "0x200105" and "2097413" give
                // the same id. A parse failure throws and is caught below, which abandons the rest
                // of the file.
                if (attrTmp.Length >= 2 && (attrTmp.Substring(0, 2) == "0x" || attrTmp.Substring(0, 2) == "0X"))
                    desc.id = int.Parse(attrTmp.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                else
                    desc.id = int.Parse(attrTmp);
                //path
                attrTmp = node.GetAttribute("path");
                // GetAttribute returns an empty string for a missing attribute, so the empty check
                // is the one that fires.
                if (null == attrTmp || attrTmp == "")
                    throw new Exception("path is essential.");
                else
                {
                    // Example: id 0x200105 passes the validity mask, and (0x0100 >> 8) = 1 gives
                    // JT_FINGER, so path becomes "character/hand/finger/" + path.
                    JEWELRY_TYPE jType = CalcJewelryTypeById(desc.id);
                    if (jType == JEWELRY_TYPE.JT_MAX)
                        throw new Exception("id is invalid, id=" + desc.id);
                    desc.path = "character/hand/" + TYPE_PATH[(int)jType] + "/" + attrTmp;
                }
               //type 
                attrTmp = node.GetAttribute("type");
                if (null == attrTmp || attrTmp == "" || !int.TryParse(attrTmp, out i) || i < 0 || i > 1)
                    throw new Exception("type is essential.");
                else
                    desc.tattooOrMesh = i;
                //extraInfo
                attrTmp = node.GetAttribute("extraInfo");
                if (null != attrTmp && attrTmp != "")
                {
                    if (!int.TryParse(attrTmp, out i))
                        throw new Exception("extraInfo is in a bad format.");
                    desc.extraInfo = i;
                }
				
				// A duplicate is only logged, and the earlier entry is kept.
				if (!m_dicJewelries.ContainsKey(desc.id))
				{
                	m_dicJewelries.Add(desc.id, desc);
				}
				else
				{
					Logger.Log("jewelry item id duplicated, id=" + desc.id);
				}
            }
        }
        catch (Exception ex)
        {
            // Entries added before the failing element stay in the dictionary even though HasError
            // now reports true.
            m_bIsInited = true;
            m_bHasError = true;
            Logger.Log("load hand_jewelry config file failed: " + ex.Message);
            return true;
        }

        m_bIsInited = true;
        return true;
    }

    /** 
    * @function 判断是否配置文件是否存在错误
    */
    public bool HasError()
    {
        return this.m_bHasError;
    }

    /** 
    * @function 判断是否配置文件是否导入完成
    */
    public bool IsInited()
    {
        return this.m_bIsInited;
    }
    #endregion

    #region 从id获取各种路径
    /** 
    * @function 使用id获得prefab路径
    */
    public string GetJewelryPath(int id)
    {
        if (m_dicJewelries.ContainsKey(id))
            return m_dicJewelries[id].path;
        return "";
    }

    /** 
    * @function 使用id获取图标的路径
    */
    public string GetJewelryIconPath(int id)
    {
        // constant.
        string sex = "girl/";
        if (JudgeIsBoy(id))
            sex = "boy/";

        // No dictionary lookup is made, so this works for unloaded ids too. Example: 0x210105 has
        // bit 0x10000 set, giving "character/hand_icon/girl/item0x210105"; X6 pads to six
        // uppercase hex digits.
        return "character/hand_icon/" + sex + "item0x" + id.ToString("X6");
    }
    #endregion

    #region id
    /** 
    * @function 根据id计算配饰类型
    */
    public static JEWELRY_TYPE CalcJewelryTypeById(int id)
    {
        if (!JudgeValidJewelryID(id))
        {
            return JEWELRY_TYPE.JT_MAX;
        }

        // Bits 8 to 15 hold the slot, and values 4 to 255 fall through to JT_MAX.
        int typeTmp = ((id & 0xFF00) >> 8);
        if (typeTmp >= (int)JEWELRY_TYPE.JT_MAX)
            return JEWELRY_TYPE.JT_MAX;
        return (JEWELRY_TYPE)typeTmp;
    }

    public static bool JudgeValidJewelryID(int id)
    {
        // The three bits 21 to 23 must read 001, and bits above 23 are ignored.
        return ((id & 0xE00000) == 0x200000) ? true : false;
    }
    #endregion

    #region property method
    /** 
    * @function 根据id获取配饰配置项
    */
    public HandJewelryDesc GetJewelryItem(int id)
    {
        // This returns the stored descriptor object itself, so changes a caller makes are seen by
        // later lookups.
        if (m_dicJewelries.ContainsKey(id))
            return m_dicJewelries[id];
        return null;
    }

    /** 
    * @function 判断id是男孩的还是女孩的
    */
    public static bool JudgeIsBoy(int id)
    {
        // When bit 16 is set the id counts as girl, and when it is clear the id counts as boy.
        if ((id & 0x00010000) > 0)
            return false;
        return true;
    }
    #endregion

}
