/// <summary>
/// Builds resource paths by joining strings: g_strBasePath, a stage folder, a subfolder and a file
/// name. The static fields are the only state, and each method only joins strings, so changing a
/// field changes every path built after it. g_strBasePath starts empty, so the paths stay relative
/// until it is assigned.
/// </summary>
public class PathConfig
{
    public static string g_strBasePath = string.Empty;   //程序的基本目录,此目录包含三个文件夹分别是local_menu,Menu_Level,Level1 etc   所有以后的路径全部相对地址，绝对地址在这里定义

    public static string g_strLevelMJPath = "Level0/";						//Level_0的存储目录
	public static string g_strMJGuanPath = "Level1/";								//Level_1的存储目录
	
	public static string GetHandPath(bool boy, bool left, int aniIndex)
	{
		string str = null;
        string strName = null;

        // Unlike the other getters, this path leaves out g_strBasePath; boy=true, left=false,
        // aniIndex=0 gives "character/mjhand/BoyHand/BRHand1".
        if (boy)
        {
            strName = "B";
            str = "character/mjhand/BoyHand/";
        }
        else
        {
            strName = "G";
            str = "character/mjhand/GirlHand/";
        }

        if (left)
        {
            strName += "LHand";
        }
        else
        {
            strName += "RHand";
        }

        // aniIndex counts from zero, while the number in the name counts from one.
        strName += (aniIndex + 1);

        return str+strName;
    }

    static public string GetEffectPath(string name)
	{
        return g_strBasePath + g_strLevelMJPath + "effect/" + name;		//Level0
    }

    static public string GetCommonDlgSkinPath()
    {
        return g_strBasePath + "common_dlg/common_dlg_skin";
    }

    static public string GetCommonDlgPath(string file)
    {
        return g_strBasePath + "common_dlg/" + file;
    }

    static public string GetToolIconPathByID(int id)
    {
        // The id is written as six uppercase hex digits: id 255 gives "tool0x0000FF".
        return g_strBasePath + "common_dlg/tools_icon/tool0x"+id.ToString("X6");
    }

    /// <summary>
    /// Builds the same name as GetHandPath but without the folder: boy=false, left=true, aniIndex=2
    /// gives "GLHand3".
    /// </summary>
    static public string MakeHandResourceName(bool boy, bool left, int aniIndex)
	{
		string strName = null;

        if (boy)
        {
            strName = "B";
        }
        else
        {
            strName = "G";
        }

        if (left)
        {
            strName += "LHand";
        }
        else
        {
            strName += "RHand";
        }

        strName += (aniIndex + 1);

        return strName;
    }

    static public string GetLevel0RttPath(string str)					//Level_0_Rtt:
	{
        return g_strBasePath + g_strLevelMJPath + "config/" + str;	
    }
	
	static public string GetMJPrefabPath()					//Level_0_ConstObject
	{
        return g_strBasePath + g_strLevelMJPath + "constobject/MJPrefab";	
    }

    static public string GetLevel0ConstPath(string str)					//Level_0_ConstObject:
	{
        return g_strBasePath + g_strLevelMJPath + "constobject/"+str;	
    }

    static public string GetCharacterDir()							//character:
	{
        return g_strBasePath +  "character/";		
    }

    static public string GetLevelLoaderTipsPath(string file)			//level_loader:
	{
        return g_strBasePath +  "level_loader/" + file;			
    }

    static public string GetLevel1RttPath(string str)					//Level_1_Rtt:
	{
        // Produces the same string as GetLevel1ConfigPath.
        return g_strBasePath + g_strMJGuanPath + "config/" + str;	
    }

    static public string GetLevel1ConfigPath(string str)					
    {
        return g_strBasePath + g_strMJGuanPath + "config/" + str;
    }

    static public string GetLevel1ConstPath(string str)					//Level_1_ConstObject:
	{
        return g_strBasePath + g_strMJGuanPath + "constobject/" + str;	
    }

    static public string GetSoundPath(string name)						//sound:
    {
        return g_strBasePath + "sound/" + name;		
	}

    static public string GetEffectSoundPath(string name)
    {
        return g_strBasePath + "esound/" + name;		
	}

    static public string GetFacePath(string name)
    {
        return g_strBasePath + g_strLevelMJPath + "faceconfig/" + name;
    }
}
