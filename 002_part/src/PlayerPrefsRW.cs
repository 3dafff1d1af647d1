/*
 * Stores client settings and user data as key-value pairs, choosing the backend by platform. On
 * WindowsWebPlayer it uses Unity PlayerPrefs, except for the "File" settings (quality level and
 * volumes), which live in g_dicConfig. ParseConfig fills g_dicConfig from a semicolon-separated
 * string, and Save sends it back through AssetUpdate.SendConfigSave. On every other platform all
 * values go through RegRW. Each key is "GC_" plus a name; the plain helpers also append
 * AppInfo.iUserID to make a per-user key, while the "Common" helpers do not. On the web player,
 * File getters find nothing until ParseConfig succeeds, and Save sends no config before that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Text;

public class PlayerPrefsRW
{
    #region 和diconnectlog存储相关，此部分内容为公用内容，不考虑ID相关和config配置相关
    /// <summary>
    /// Returns 0 when the count key is absent. The key is a common one without the user id, so the
    /// value does not change when AppInfo.iUserID does.
    /// </summary>
    public static int GetDisconnectLogCount()
    {
        int count = 0;
        if (!_getCommonInt("LB_DIS_COUNT", ref count))
        {
            count = 0;
        }
        return count;
    }
    public static void SetDisconnectLogCount(int count)
    {
        _setCommonInt("LB_DIS_COUNT", count);
    }
    /// <summary>
    /// Items are addressed as "LB_DIS_ITEM" plus the index, so index 3 reads key "GC_LB_DIS_ITEM3".
    /// The count is kept separately by SetDisconnectLogCount, and callers must keep the two in
    /// step. When the item is missing, url is left unchanged and false is returned.
    /// </summary>
    public static bool GetDisconnectLog(int index, ref string url)
    {
        return _getCommonString("LB_DIS_ITEM" + index, ref url);
    }
    public static void SetDisconnectLog(int index, string url)
    {
        _setCommonString("LB_DIS_ITEM" + index, url);
    }
    /// <summary>
    /// Removing an item changes neither the stored count nor the numbering of later items.
    /// </summary>
    public static void RemoveDisconnectLog(int index)
    {
        _clrCommonValue("LB_DIS_ITEM" + index);
    }
    #endregion

    /// <summary>
    /// Every key gets this prefix before it reaches PlayerPrefs, RegRW or g_dicConfig, so "USERID"
    /// is stored as "GC_USERID".
    /// </summary>
    private static string Prefix = "GC_";

    #region 配置信息存储相关
    /// <summary>
    /// Set by ParseConfig. While it is false on the web player, _saveConfigFile sends nothing and
    /// IsInited reports false.
    /// </summary>
    private static bool m_bConfigInited=false;
    /// <summary>
    /// Holds the File settings on the web player. Keys already carry the prefix, as in
    /// "GC_Quality_Level", and values are kept as strings. It is filled by ParseConfig and by
    /// _setCommonIntFile and _setCommonFloatFile.
    /// </summary>
    private static Dictionary<string, string> g_dicConfig = new Dictionary<string, string>();

	/// <summary>
	/// 解析配置文件，结果保存在全局变量g_dicConfig
	/// </summary>
	/// <param name="configStr"></param>
	/// <returns></returns>
	public static bool ParseConfig(string configStr)
	{
		// Only the web player parses the string. Other platforms mark the config as ready at once
		// and leave g_dicConfig alone, because their File settings go to RegRW.
		if (Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			// The dictionary is cleared first. If parsing then fails, the method returns false,
			// the dictionary holds only the pairs read before the bad piece, and m_bConfigInited
			// stays false.
			g_dicConfig.Clear ();
			m_bConfigInited = false;

			// The input is "key=value;" pairs. For example,
			// "GC_Quality_Level=3;GC_MusicVolume=50.000000;" yields two entries, and the empty
			// piece after the trailing ';' is skipped once trimmed.
			string[] lines = configStr.Split(new char[]{';'});
			for(int i=0; i<lines.Length; ++i)
			{
				lines[i] = lines[i].Trim();
				if(lines[i]=="")
					continue;
				// A piece with no '=' aborts the whole parse. So does a value that contains '=',
				// because it splits into more than two parts.
				string[] items = lines[i].Split(new char[]{'='});
				if(items.Length!=2)
				{
					Debug.LogError("config read failed, string="+lines[i]);
					return m_bConfigInited;
				}
				items[0] = items[0].Trim();
				items[1] = items[1].Trim();
				// A repeated key aborts the parse instead of overwriting, and the log shows both
				// values.
				if(g_dicConfig.ContainsKey(items[0]))
				{
					Debug.LogError("config read failed, key="+items[0]+" value1="+g_dicConfig[items[0]]+" value2="+items[1]);
					return m_bConfigInited;
				}			
				g_dicConfig[items[0]]=items[1];
			}
			m_bConfigInited=true;
		}
		else
		{
			m_bConfigInited=true;
		}
		return m_bConfigInited;
	}

	/// <summary>
	/// 通知AssetUpdate写入配置文件
	/// </summary>
	private static void _saveConfigFile()
	{
		// Nothing is sent until ParseConfig has succeeded. Until then, File settings written on
		// the web player stay in memory only.
		if(m_bConfigInited==false)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			// Builds the same "key=value;" form that ParseConfig reads, so {GC_Quality_Level: "3"}
			// becomes "GC_Quality_Level=3;". Pair order follows the dictionary's key enumeration.
			string strParam="";
			List<string> keys=new List<string>(g_dicConfig.Keys);
			foreach(string key in keys)
			{
				strParam+=key+"="+g_dicConfig[key]+";";
			}
			// Reached only through Save on the web player.
			AssetUpdate.SendConfigSave(strParam);
		}
		else
		{
			return;
		}
	}

    /// <summary>
    /// Returns true on every platform other than the web player, whatever ParseConfig did.
    /// </summary>
    public static bool IsInited()
    {
        return m_bConfigInited || (Application.platform != RuntimePlatform.WindowsWebPlayer);
    }
    #endregion

    #region 用户相关
    /// <summary>
    /// Reads the fields in turn and stops at the first missing key, returning false. Fields read
    /// before that have already been written into node, so a false result can leave node partly
    /// updated. All keys are common and match the ones SetUserNodeInfo writes. The byte and sbyte
    /// overloads of _getCommonInt cast the stored int, so a field of such a type keeps only its low
    /// 8 bits.
    /// </summary>
    public static bool GetUserNodeInfo(ref PlayerNodeDef node)
    {
        if (!_getCommonInt("USERID",            ref node.iUserID)) return false;
        if (!_getCommonString("USERNAME",       ref node.szUserName)) return false;
        if (!_getCommonString("3DGAME_NAME",    ref node.szNickName)) return false;
        if (!_getCommonInt("TITLENAMEID",		ref node.iTitleNameID)) return false;
        if (!_getCommonInt("SEXTYPE",           ref node.cSexType)) return false;
        if (!_getCommonInt("VIPTYPE",           ref node.cVipType)) return false;
        if (!_getCommonInt("EXP",               ref node.iExpValue)) return false;
        if (!_getCommonInt("FACE",              ref node.iFaceDressID)) return false;
        if (!_getCommonInt("HAIR",              ref node.iHairDressID)) return false;
		if (!_getCommonInt("COAT",              ref node.iCoatDressID)) return false;
        if (!_getCommonInt("TROUSERS",          ref node.iTrousersDressID)) return false;
        if (!_getCommonInt("SHOES",             ref node.iShoesDressID)) return false;
        if (!_getCommonInt("JEWELRY",           ref node.iJewelryDressID)) return false;
		if (!_getCommonInt("SUIT",              ref node.iSuitDressID)) return false;
        if (!_getCommonInt("SKIN",              ref node.iSkinDressID)) return false;
        if (!_getCommonInt("COMPETEAMOUNT",     ref node.iCompeteAmount)) return false;
        if (!_getCommonInt("BUFFA0",            ref node.iBuffA0)) return false;
        if (!_getCommonInt("BUFFA1",            ref node.iBuffA1)) return false;
        if (!_getCommonInt("BUFFA2",            ref node.iBuffA2)) return false;
        if (!_getCommonInt("BUFFB0",            ref node.iBuffB0)) return false;
        if (!_getCommonInt("BUFFB1",            ref node.iBuffB1)) return false;
        if (!_getCommonInt("BUFFB2",            ref node.iBuffB2)) return false;
        if (!_getCommonInt("FIRSTMONEY",        ref node.iFirstMoney)) return false;
        if (!_getCommonInt("SECONDMONEY",       ref node.iSecondMoney)) return false;
        if (!_getCommonInt("ACHIEVEPOINT",      ref node.iAchievePoint)) return false;
        if (!_getCommonString("ACHIEVENAME",    ref node.szAchieveName)) return false;
        return true;
    }
	
	/// <summary>
	/// Writes every key that GetUserNodeInfo needs. A later read succeeds only after all of them
	/// exist, for example after one full call here.
	/// </summary>
	public static void SetUserNodeInfo(PlayerNodeDef node)
    {
        _setCommonInt("USERID",             node.iUserID);
        _setCommonString("USERNAME",        node.szUserName);
        _setCommonString("3DGAME_NAME",     node.szNickName);
        _setCommonInt("TITLENAMEID",		node.iTitleNameID);
        _setCommonInt("SEXTYPE",            node.cSexType);
        _setCommonInt("VIPTYPE",            node.cVipType);
        _setCommonInt("EXP",                node.iExpValue);
        _setCommonInt("FACE",               node.iFaceDressID);
        _setCommonInt("HAIR",               node.iHairDressID);
        _setCommonInt("COAT",               node.iCoatDressID);
        _setCommonInt("TROUSERS",           node.iTrousersDressID);
        _setCommonInt("SHOES",              node.iShoesDressID);                
        _setCommonInt("JEWELRY",            node.iJewelryDressID);
		_setCommonInt("SUIT",               node.iSuitDressID);
        _setCommonInt("SKIN",               node.iSkinDressID);
        _setCommonInt("COMPETEAMOUNT",      node.iCompeteAmount);
        _setCommonInt("BUFFA0",             node.iBuffA0);
        _setCommonInt("BUFFA1",             node.iBuffA1);
        _setCommonInt("BUFFA2",             node.iBuffA2);
        _setCommonInt("BUFFB0",             node.iBuffB0);
        _setCommonInt("BUFFB1",             node.iBuffB1);
        _setCommonInt("BUFFB2",             node.iBuffB2);
        _setCommonInt("FIRSTMONEY",         node.iFirstMoney);
        _setCommonInt("SECONDMONEY",        node.iSecondMoney);
        _setCommonInt("ACHIEVEPOINT",       node.iAchievePoint);
        _setCommonString("ACHIEVENAME",     node.szAchieveName);
    }
	#endregion

	#region 服务器类型
    
	/// <summary>
	/// Uses a per-user key. The stored entry depends on AppInfo.iUserID at call time, so a read
	/// after the user id changes looks at a different key.
	/// </summary>
	public static void SetArenaServerType(int iServerType)
    {
        _setInt("ARENA_SERVER_TYPE", iServerType);
    }
    /// <summary>
    /// Returns defaultValue when the current user's key is missing.
    /// </summary>
    public static int GetArenaServerType(int defaultValue)
    {
        int ret = 0;
        if (!_getInt("ARENA_SERVER_TYPE", ref ret)) ret = defaultValue;
        return ret;
    }

    public static void SetArenaSignupSvrID(int iServerID)
    {
        _setInt("ARENA_SIGNUP_SVRID", iServerID);
    }
    /// <summary>
    /// Returns 0 when the key is missing.
    /// </summary>
    public static int GetArenaSignupSvrID()
    {
        int ret = 0;
        if (!_getInt("ARENA_SIGNUP_SVRID", ref ret)) ret = 0;
        return ret;
    }
    #endregion

    #region Current Money Changing Rate
    /// <summary>
    /// The rates use common keys, and each getter falls back to the caller's default when its key
    /// is absent.
    /// </summary>
    public static void SetSendMoneyRate(int iSendRate)
    {
        _setCommonInt("SEND_MONEY_RATE", iSendRate);
    }
    public static int GetSendMoneyRate(int defaultValue)
    {
        int ret = 0;
        if (!_getCommonInt("SEND_MONEY_RATE", ref ret)) ret = defaultValue;
        return ret;
    }
    public static void SetRecvMoneyRate(int iRecvRate)
    {
        _setCommonInt("RECV_MONEY_RATE", iRecvRate);
    }
    public static int GetRecvMoneyRate(int defaultValue)
    {
        int ret = 0;
        if (!_getCommonInt("RECV_MONEY_RATE", ref ret)) ret = defaultValue;
        return ret;
    }
    #endregion

    #region 用户成就相关
    /// <summary>
    /// Reads 25 per-user values under keys such as "ACHIEVEID7_0_" through "ACHIEVEID7_24_" for
    /// gameid 7. If any one is missing, the result is null rather than a partly filled array.
    /// </summary>
    public static uint[] GetUserAchieveInfo(int gameid)
    {
        uint[] achieve = new uint[25];
        for (int i = 0; i < 25; ++i)
        {
            if (!_getUInt("ACHIEVEID" + gameid + "_" + i + "_", ref achieve[i])) return null;
        }
        return achieve;
    }

    /// <summary>
    /// A null array, an array whose length is not 25, or a negative gameid is logged, and nothing
    /// is written.
    /// </summary>
    public static void SetUserAchieveInfo(int gameid, uint[] achieve)
    {
        if (achieve == null || achieve.Length != 25 || gameid < 0)
        {
            Logger.Log("wrong parameter?");
            return;
        }
        for (int i = 0; i < 25; ++i)
        {
            // Values are stored as int and read back by _getUInt. The casts keep the bits, so
            // 4294967295 is stored as -1 and read back as 4294967295.
            _setInt("ACHIEVEID" + gameid + "_" + i + "_", (int)achieve[i]);
        }
    }
    #endregion

    #region 服务器ID

    /// <summary>
    /// When the key is missing, id is left unchanged and false is returned.
    /// </summary>
    public static bool GetServerID(ref int id)
    {
        return _getCommonInt("SERVERID", ref id);
    }
    public static void SetServerID(int id)
    {
        // A negative id is dropped silently, so the previously stored value remains.
        if (id < 0) return;
        _setCommonInt("SERVERID", id);
    }
    #endregion

    #region 房间类型ID

    public static bool GetRoomTypeID(ref int id)
    {
        return _getCommonInt("ROOMTYPEID", ref id);
    }
    public static void SetRoomTypeID(int id)
    {
        // Like SetServerID, a negative value is ignored and the old value is kept.
        if (id < 0) return;
        _setCommonInt("ROOMTYPEID", id);
    }
    #endregion

    #region USERTOKEN
    public static bool GetUserToken(ref string result)
    {
        return _getCommonString("USERTOKEN", ref result);
    }

    public static void SetUserToken(string token)
    {
        // A null token is ignored. On the web player, _setCommonString shows the token as "***" in
        // its log line.
        if (token == null) return;
        _setCommonString("USERTOKEN", token);
    }
    #endregion
    #region SERVERTIMER
    public static bool GetServerTimer(ref uint tim)
    {
        // The timer is stored as int bits by _setCommonUInt and reinterpreted as uint here.
        return _getCommonUInt("ST", ref tim);
    }

    public static void SetServerTimer(uint tim)
    {
        _setCommonUInt("ST", tim);
    }
    #endregion

    #region 新的玉璧数量
    /// <summary>
    /// The counters in the regions below use per-user keys. Each setter ignores negative values and
    /// keeps the previous stored one, and each getter leaves its argument unchanged when the key is
    /// missing.
    /// </summary>
    public static bool GetNewYBCount(ref int id)
    {
        return _getInt("NEWYBCOUNT", ref id);
    }
    public static void SetNewYBCount(int id)
    {
        if (id < 0) return;
        _setInt("NEWYBCOUNT", id);
    }
    #endregion

    #region 旧的玉璧数量
    public static void SetOldYBCount(int id)
    {
        if (id < 0) return;
        _setInt("OLDYBCOUNT", id);
    }
    public static bool GetOldYBCount(ref int id)
    {
        return _getInt("OLDYBCOUNT", ref id);
    }
    #endregion

    #region 铜钱数量
    public static bool GetGCMoney(ref int id)
    {
        return _getInt("GCMONEY", ref id);
    }
    public static void SetGCMoney(int id)
    {
        if (id < 0) return;
        _setInt("GCMONEY", id);
    }
    #endregion

    #region 比赛币数量
    public static bool GetBKMoney(ref int id)
    {
        return _getInt("BKMONEY", ref id);
    }
    public static void SetBKMoney(int id)
    {
        if (id < 0) return;
        _setInt("BKMONEY", id);
    }
    #endregion

    #region 奖券数量
    public static bool GetTicket(ref int id)
    {
        return _getInt("TICKET", ref id);
    }
    public static void SetTicket(int id)
    {
        if (id < 0) return;
        _setInt("TICKET", id);
    }
    #endregion

    #region 体力数值
    public static bool GetEnergyValue(ref int id)
    {
        return _getInt("ENERGYVALUE", ref id);
    }
    public static void SetEnergyValue(int id)
    {
        if (id < 0) return;
        _setInt("ENERGYVALUE", id);
    }
    #endregion

    #region 道具列表
    public static void SetToolItems(List<RadiusMsg.ItemInfoDef> list)
    {
        if (list == null) return;

        // Writes the count first, then three keys per item: item 0 goes to "TK0_", "TC0_" and
        // "TS0_". A shorter list leaves the higher-index keys of an earlier, longer list in place,
        // but GetToolItems reads only up to the stored count.
        _setInt("TOOLCOUNTS", list.Count);
        for (int i = 0; i < list.Count; ++i)
        {
            _setInt("TK" + i + "_", list[i].iItemID);
            _setInt("TC" + i + "_", list[i].iItemNum);
            _setInt("TS" + i + "_", list[i].iItemStatus);
        }
    }
    public static bool GetToolItems(ref List<RadiusMsg.ItemInfoDef> list)
    {
        int counts = 0;
        // Returns false when the count is missing or list is null, and in both cases the list is
        // left unchanged.
        if (!_getInt("TOOLCOUNTS", ref counts)) return false;
        if (list == null) return false;

        // The list is cleared before reading. A missing item key partway through returns false
        // with only the earlier items in the list.
        list.Clear();
        for (int i = 0; i < counts; ++i)
        {
            RadiusMsg.ItemInfoDef toolItem = new RadiusMsg.ItemInfoDef();
            if (!_getInt("TK" + i + "_", ref toolItem.iItemID)) return false;
            if (!_getInt("TC" + i + "_", ref toolItem.iItemNum)) return false;
            if (!_getInt("TS" + i + "_", ref toolItem.iItemStatus)) return false;
            list.Add(toolItem);
        }
        return true;
    }
    #endregion

    #region Proxy
    // 代理类型
    public static void SetProxyType(int i)
    {
        _setCommonInt("PT_", i);
    }
    public static int GetProxyType()
    {
        int i = 0;
        // Returns 0 when no proxy type is stored.
        if (_getCommonInt("PT_", ref i)) return i;
        return 0;
    }
    public static void ClearProxyType()
    {
        _clrCommonValue("PT_");
    }

    // 代理IP
    public static void SetProxyIP(string ip)
    {
        _setCommonString("PIP_", ip);
    }
    public static string GetProxyIP()
    {
        string ip = "";
        // Returns an empty string when the key is absent.
        if (_getCommonString("PIP_", ref ip)) return ip;
        return "";
    }
    public static void ClearProxyIP()
    {
        _clrCommonValue("PIP_");
    }

    // 代理端口
    public static void SetProxyPort(int port)
    {
        _setCommonInt("PPO_", port);
    }
    public static int GetProxyPort()
    {
        int i = 0;
        // Returns 0 when no port is stored.
        if (_getCommonInt("PPO_", ref i)) return i;
        return 0;
    }
    public static void ClearProxyPort()
    {
        _clrCommonValue("PPO_");
    }

    // 代理用户名
    public static void SetProxyUserName(string name)
    {
        _setCommonString("PUN_", name);
    }
    public static string GetProxyUserName()
    {
        string name = "";
        if (_getCommonString("PUN_", ref name)) return name;
        return "";
    }
    public static void ClearProxyUserName()
    {
        _clrCommonValue("PUN_");
    }

    // 代理密码
    public static void SetProxyPassword(string passwd)
    {
        // On the web player, the write log shows "***" instead of the password. The stored value
        // itself is not altered.
        _setCommonString("PUP_", passwd);
    }
    public static string GetProxyPassword()
    {
        string passwd = "";
        if (_getCommonString("PUP_", ref passwd)) return passwd;
        return "";
    }
    public static void ClearProxyPassword()
    {
        _clrCommonValue("PUP_");
    }
    #endregion

    #region clear userconfig
    public static void ClearUserConfig()
    {
        // -1 marks that no quality level was stored, so a level is restored only if one had been
        // written before.
        int quality = -1;
        if(IsQualityLevelWrited())
            quality = GetQualityLevelFromSetting();
        // These loads write 50 when a volume is missing. After clearing, both volumes are
        // therefore stored even if they were not before.
        float music=LoadMusicVolume();
        float effect=LoadEffectVolume();

        // DeleteAll clears Unity PlayerPrefs only. Values kept by RegRW or in g_dicConfig are not
        // affected by this call.
        PlayerPrefs.DeleteAll();

        if(quality >= 0)
            SetQualityLevel(quality);
        SetMusicVolume(music);
        SetEffectVolume(effect);
    }
    #endregion

    #region config file
    public static void SetSignServerCount(int count)    // 设置报名服务器的数量
    {
        // The count is a common key, and it is kept apart from the SIGNUP_ITEM entries, which
        // callers must keep in step with it.
        _setCommonInt("SIGNUP_COUNT", count);
    }
    public static int GetSignupServerCount()            // 获取报名服务器的数量
    {
        int count = 0;
        if (_getCommonInt("SIGNUP_COUNT", ref count)) return count;
        return 0;
    }
    public static void SetSignupItem(int index,int gameid,int roomid,int signupid,uint signupip,int signupport,int starttime,int duringtime)   // 设置数组中对应项的值
    {
        // Packs seven numbers into one space-separated string, so 1, 2, 3, 100, 8000, 0, 60
        // becomes "1 2 3 100 8000 0 60".
        _setCommonString("SIGNUP_ITEM" + index, gameid + " " + roomid + " " + signupid + " " + signupip + " " + signupport + " " + starttime + " " + duringtime);
    }
    public static bool GetSignupItem(int index, ref int gameid, ref int roomid, ref int signupid, ref uint signupip, ref int signupport, ref int starttime, ref int duringtime)                   // 获取数组中对应项的值
    {
        string result = "";
        if (!_getCommonString("SIGNUP_ITEM" + index, ref result)) return false;
        
        // Needs exactly seven parts. A missing key, a wrong part count or an unparsable part
        // returns false.
        string[] strs = result.Split(' ');
        if (strs.Length != 7) return false;
        // TryParse assigns the out values in order and sets the failing one to 0. After a false
        // result, earlier outs hold parsed values and later outs are unchanged.
        if (!Int32.TryParse(strs[0], out gameid)) return false;
        if (!Int32.TryParse(strs[1], out roomid)) return false;
        if (!Int32.TryParse(strs[2], out signupid)) return false;
        if (!UInt32.TryParse(strs[3], out signupip)) return false;
        if (!Int32.TryParse(strs[4], out signupport)) return false;
        if (!Int32.TryParse(strs[5], out starttime)) return false;
        if (!Int32.TryParse(strs[6], out duringtime)) return false;

        return true;
    }


    #endregion

    #region 需要再次登录游戏服务器的标志
    public static void SetAgainLoginFlag()
    {
        // Stores 1 under a per-user key. GetAgainLoginFlag is true only for exactly 1, and
        // ClearAgainLoginFlag removes the key.
        _setInt("AGAINLOGIN", 1);
    }
    public static void ClearAgainLoginFlag()
    {
        _clrValue("AGAINLOGIN");
    }
    public static bool GetAgainLoginFlag()
    {
        int iFlag = 0;
        if (!_getInt("AGAINLOGIN", ref iFlag) || iFlag != 1) return false;
        return true;
    }
    #endregion

    #region 穿装向导标志
    public static void SetDressGuilderFlag()
    {
        // Works the same way as the login flag: set stores 1, clear deletes the per-user key, and
        // only a stored 1 reads as true.
        _setInt("DRESSGUILDER", 1);
    }
    public static void ClearDressGuilderFlag()
    {
        _clrValue("DRESSGUILDER");
    }
    public static bool GetDressGuilderFlag()
    {
        int iFlag = 0;
        if (!_getInt("DRESSGUILDER", ref iFlag) || iFlag != 1) return false;
        return true;
    }
    #endregion

    #region FullScreen
    public static bool GetFullScreen()
    {
        int iFullScreen = 0;
        // A missing key reads as false, and only a stored 1 counts as true.
        if (!_getCommonInt("FULLSCREEN", ref iFullScreen)) return false;
        return (iFullScreen == 1);
    }

    public static void SetFullScreen(bool fullscreen)
    {
        _setCommonInt("FULLSCREEN", fullscreen?1:0);
    }
    #endregion

    #region Setting
    public static void SetQualityLevel( int i )
    {
        // Values above 4 are clamped to 4 before being applied and saved; negative values pass
        // through unchanged.
        if(i>4)
            i=4;
        QualitySettings.SetQualityLevel(i);
        // Goes through the File path. On the web player the value lands in g_dicConfig and reaches
        // storage only when Save sends the config.
        _setCommonIntFile("Quality_Level", i);
    }

    public static void SetMusicVolume( float volume )
    {
        _setCommonFloatFile("MusicVolume", volume);
    }

    public static float LoadMusicVolume()
    {
        float volume=50;
        // A missing or unparsable value is replaced by the default: 50 is written and returned.
        // LoadEffectVolume works the same way.
        if(!_getCommonFloatFile("MusicVolume", ref volume))
        {
            SetMusicVolume(50.0f);
            return 50.0f;
        }
        return volume;
    }

    public static void SetEffectVolume( float volume )
    {
        _setCommonFloatFile("EffectVolume", volume);
    }

    public static float LoadEffectVolume()
    {
        float volume = 50;
        if (!_getCommonFloatFile("EffectVolume", ref volume))
        {
            SetEffectVolume(50.0f);
            return 50.0f;
        }
        return volume;
    }
    public static bool IsQualityLevelWrited()
    {
        int i=0;
        // Checks presence only. On the web player, an entry that does not parse as an integer also
        // counts as not written.
        return _getCommonIntFile("Quality_Level", ref i);
    }
    public static int LoadQualityLevel()
    {
		int i = 0;
		// A missing level becomes 2, and a level above 4 is clamped to 4. The result is applied to
		// QualitySettings, whereas GetQualityLevelFromSetting only returns it.
		if (!_getCommonIntFile("Quality_Level", ref i))
			i = 2;
		
		if (i > 4)
			i = 4;
        QualitySettings.SetQualityLevel(i);
        return i;
    }
    public static int GetQualityLevelFromSetting()
    {
        int i = 0;
        if (!_getCommonIntFile("Quality_Level", ref i))
			i = 2;
		
		if (i > 4)
			i = 4;

        return i;
    }
    #endregion

    public static void _setString(string keyName, string result)
    {
        // Writes a per-user key, prefix + name + AppInfo.iUserID, so "GCMONEY" for user 1234
        // becomes "GC_GCMONEY1234". The write-log line shows the key without the user id.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                // Any existing key is deleted before the new value is set. A PlayerPrefsException
                // is caught and logged, so the caller sees no failure. The _setInt and _setFloat
                // methods below follow the same steps.
                if (PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) PlayerPrefs.DeleteKey(Prefix + keyName + AppInfo.iUserID);
                PlayerPrefs.SetString(Prefix + keyName + AppInfo.iUserID, result);
                Logger.Log("write_config key=" + Prefix + keyName + ", result=" + result);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + result + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetString(Prefix + keyName + AppInfo.iUserID, result);
        }
    }

    public static void _setInt(string keyName, int result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                if (PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) PlayerPrefs.DeleteKey(Prefix + keyName + AppInfo.iUserID);
                PlayerPrefs.SetInt(Prefix + keyName + AppInfo.iUserID, result);
                Logger.Log("write_config key=" + Prefix + keyName + ", result=" + result);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + result + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetInt(Prefix + keyName + AppInfo.iUserID, result);
        }
    }
    public static void _setFloat(string keyName, float result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                if (PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) PlayerPrefs.DeleteKey(Prefix + keyName + AppInfo.iUserID);
                PlayerPrefs.SetFloat(Prefix + keyName + AppInfo.iUserID, result);
                Logger.Log("write_config key=" + Prefix + keyName + ", result=" + result);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + result + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetFloat(Prefix + keyName + AppInfo.iUserID, result);
        }
    }

    public static bool _getString(string keyName, ref string result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            // When the key is absent, false is returned and result is left unchanged. Every getter
            // below follows this rule.
            if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = PlayerPrefs.GetString(Prefix + keyName + AppInfo.iUserID);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            // RegRW hands back a native string pointer. PtrToStringAnsi copies it into a managed
            // string before the pointer goes to RegRW_Free, so this order must stay.
            IntPtr pRet = RegRW.RegRW_GetString(Prefix + keyName + AppInfo.iUserID);
            result = Marshal.PtrToStringAnsi(pRet);
            RegRW.RegRW_Free(pRet);
            return true;
        }
    }

    public static bool _getInt(string keyName, ref int result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = PlayerPrefs.GetInt(Prefix + keyName + AppInfo.iUserID);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            // HasKey is checked first, so the 0 fallback passed to RegRW_GetInt is never what a
            // true result reports for a missing key.
            result = RegRW.RegRW_GetInt(Prefix + keyName + AppInfo.iUserID, 0);
            return true;
        }
    }
    public static bool _getInt(string keyName, ref byte result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            // The byte cast keeps the low 8 bits, so a stored 300 reads as 44.
            result = (byte)PlayerPrefs.GetInt(Prefix + keyName + AppInfo.iUserID);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = (byte)RegRW.RegRW_GetInt(Prefix + keyName + AppInfo.iUserID, 0);
            return true;
        }
    }
    public static bool _getInt(string keyName, ref sbyte result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            // The sbyte cast keeps the low 8 bits as signed, so a stored 200 reads as -56.
            result = (sbyte)PlayerPrefs.GetInt(Prefix + keyName + AppInfo.iUserID);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = (sbyte)RegRW.RegRW_GetInt(Prefix + keyName + AppInfo.iUserID, 0);
            return true;
        }
    }
    public static bool _getUInt(string keyName, ref uint result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            // The cast reinterprets the int's bits, so a stored -1 reads as 4294967295.
            result = (uint)PlayerPrefs.GetInt(Prefix + keyName + AppInfo.iUserID);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = (uint)RegRW.RegRW_GetInt(Prefix + keyName + AppInfo.iUserID, 0);
            return true;
        }
    }

    public static bool _getFloat(string keyName, ref float result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = PlayerPrefs.GetFloat(Prefix + keyName + AppInfo.iUserID);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return false;
            result = RegRW.RegRW_GetFloat(Prefix + keyName + AppInfo.iUserID, 0);
            return true;
        }
    }

    public static void _clrValue(string keyName)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                // A per-user key is deleted only when present. A missing key is a silent no-op.
                if (!PlayerPrefs.HasKey(Prefix + keyName + AppInfo.iUserID)) return;
                PlayerPrefs.DeleteKey(Prefix + keyName + AppInfo.iUserID);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("clear key=" + keyName + ": " + e.Message);
            }
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName + AppInfo.iUserID)) return;
            RegRW.RegRW_DeleteKey(Prefix + keyName + AppInfo.iUserID);
        }
    }

    public static void _clrCommonValue(string keyName)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                // Same as _clrValue but for a common key, with no user id suffix.
                if (!PlayerPrefs.HasKey(Prefix + keyName)) return;
                PlayerPrefs.DeleteKey(Prefix + keyName);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("clear key=" + keyName + ": " + e.Message);
            }
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return;
            RegRW.RegRW_DeleteKey(Prefix + keyName);
        }
    }

    public static void Save()
    {
        // Does something only on the web player. It flushes PlayerPrefs and then sends g_dicConfig
        // through _saveConfigFile, which does nothing until ParseConfig has succeeded.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            PlayerPrefs.Save();
            _saveConfigFile();
        }
    }
    public static void _setCommonString(string keyName, string result)
    {
        // Only the log lines are masked: values for "PUP_" and "USERTOKEN" are logged as "***",
        // while the stored value is written as given.
        string logValue = (keyName == "PUP_" || keyName == "USERTOKEN") ? "***" : result;
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                if (PlayerPrefs.HasKey(Prefix + keyName)) PlayerPrefs.DeleteKey(Prefix + keyName);
                PlayerPrefs.SetString(Prefix + keyName, result);
                Logger.Log("write_config key=" + Prefix + keyName + ", result=" + logValue);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + logValue + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetString(Prefix + keyName, result);
        }
    }

    public static void _setCommonUInt(string keyName, uint result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                if (PlayerPrefs.HasKey(Prefix + keyName)) PlayerPrefs.DeleteKey(Prefix + keyName);
                // The uint is stored through an int cast with the same bits, so _getCommonUInt
                // restores it exactly.
                PlayerPrefs.SetInt(Prefix + keyName, (int)result);
                Logger.Log("write_config key=" + Prefix + keyName + ", result=" + result);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + result + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetInt(Prefix + keyName, (int)result);
        }
    }

    public static void _setCommonInt(string keyName, int result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                if (PlayerPrefs.HasKey(Prefix + keyName)) PlayerPrefs.DeleteKey(Prefix + keyName);
                PlayerPrefs.SetInt(Prefix + keyName, result);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + result + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetInt(Prefix + keyName, result);
        }
        // Unlike the other writers, this log line runs on every platform, including after a caught
        // exception.
        Logger.Log("write_config key=" + Prefix + keyName + ", result=" + result);
    }
    public static void _setCommonIntFile(string keyName, int result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            // On the web player the value goes into g_dicConfig rather than PlayerPrefs and is
            // persisted later by Save. On other platforms it uses the same RegRW key that
            // _setCommonInt would use for the same name.
            g_dicConfig[Prefix + keyName] = result.ToString();
        }
        else
        {
            RegRW.RegRW_SetInt(Prefix + keyName, result);
        }
        Logger.Log("write_config_file key=" + Prefix + keyName + ", result=" + result);
    }

    public static void _setCommonFloat(string keyName, float result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            try
            {
                if (PlayerPrefs.HasKey(Prefix + keyName)) PlayerPrefs.DeleteKey(Prefix + keyName);
                PlayerPrefs.SetFloat(Prefix + keyName, result);
                Logger.Log("write_config key=" + Prefix + keyName + ", result=" + result);
            }
            catch (PlayerPrefsException e)
            {
                Logger.Log("write key=" + keyName + ", result=" + result + ": " + e.Message);
            }
        }
        else
        {
            RegRW.RegRW_SetFloat(Prefix + keyName, result);
        }
    }
    public static void _setCommonFloatFile(string keyName, float result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            // "F6" keeps six decimals, so 50 becomes "50.000000", which float.TryParse in
            // _getCommonFloatFile reads back.
            g_dicConfig[Prefix + keyName] = result.ToString("F6");
        }
        else
        {
            RegRW.RegRW_SetFloat(Prefix + keyName, result);
        }
        Logger.Log("write_config_file key=" + Prefix + keyName + ", result=" + result);
    }

    public static bool _getCommonString(string keyName, ref string result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName)) return false;
            result = PlayerPrefs.GetString(Prefix + keyName);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            IntPtr pRet = RegRW.RegRW_GetString(Prefix + keyName);
            result = Marshal.PtrToStringAnsi(pRet);
            RegRW.RegRW_Free(pRet);
            return true;
        }
    }

    public static bool _getCommonIntFile(string keyName, ref int result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            // The web player reads only g_dicConfig. A missing entry, or one that is not an
            // integer, returns false and leaves result unchanged.
            if (g_dicConfig.ContainsKey(Prefix + keyName))
            {
                int tmp = 0;
                if (Int32.TryParse(g_dicConfig[Prefix + keyName], out tmp))
                {
                    result = tmp;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = RegRW.RegRW_GetInt(Prefix + keyName, 0);
            return true;
        }
    }

    public static bool _getCommonInt(string keyName, ref int result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName)) return false;
            result = PlayerPrefs.GetInt(Prefix + keyName);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = RegRW.RegRW_GetInt(Prefix + keyName, 0);
            return true;
        }
    }
    public static bool _getCommonInt(string keyName, ref byte result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName)) return false;
            result = (byte)PlayerPrefs.GetInt(Prefix + keyName);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = (byte)RegRW.RegRW_GetInt(Prefix + keyName, 0);
            return true;
        }
    }
    public static bool _getCommonInt(string keyName, ref sbyte result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName)) return false;
            result = (sbyte)PlayerPrefs.GetInt(Prefix + keyName);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = (sbyte)RegRW.RegRW_GetInt(Prefix + keyName, 0);
            return true;
        }
    }
    public static bool _getCommonUInt(string keyName, ref uint result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName)) return false;
            result = (uint)PlayerPrefs.GetInt(Prefix + keyName);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = (uint)RegRW.RegRW_GetInt(Prefix + keyName, 0);
            return true;
        }
    }
    public static bool _getCommonFloat(string keyName, ref float result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (!PlayerPrefs.HasKey(Prefix + keyName)) return false;
            result = (float)PlayerPrefs.GetFloat(Prefix + keyName);
            return true;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = RegRW.RegRW_GetFloat(Prefix + keyName, 0);
            return true;
        }
    }

    public static bool _getCommonFloatFile(string keyName, ref float result)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            // The float counterpart of _getCommonIntFile: only g_dicConfig is read, and a missing
            // or unparsable entry returns false with result unchanged.
            if (g_dicConfig.ContainsKey(Prefix + keyName))
            {
                float tmp = 0;
                if (float.TryParse(g_dicConfig[Prefix + keyName], out tmp))
                {
                    result = tmp;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
        else
        {
            if (!RegRW.RegRW_HasKey(Prefix + keyName)) return false;
            result = RegRW.RegRW_GetFloat(Prefix + keyName, 0);
            return true;
        }
    }
}
