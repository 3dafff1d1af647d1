/*
 * Maps project asset paths to asset bundle paths and keeps a serializable list of file entries
 * with version numbers. The private helper drops the first two path segments and, unless the file
 * has a config extension, swaps its extension for assetbundle. The public helpers prefix that
 * result. ModifyFileSubfix rewrites each listed entry to a full URL in place, so
 * GetVersionByFileName must then be given names in that URL form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PrefabConfig : ScriptableObject {
    public List<FileInfo> m_info = new List<FileInfo>();
    public static string[] EXT_OF_CONFIG = new string[] { ".xml", ".conf", ".bak" };
    public static string AssetbundlePath = "data/assetbundles/";

    /// <summary>
    /// Case-sensitive suffix test; the path must be strictly longer than the extension, so ".xml"
    /// by itself is not a config file.
    /// </summary>
    public static bool IsConfigFile(string strPath)
    {
        foreach (string ext in EXT_OF_CONFIG)
        {
            if (strPath.Length <= ext.Length)
                continue;
            if (strPath.Substring(strPath.Length - ext.Length, ext.Length) == ext)
                return true;
        }
        return false;
    }
  
	public static string AssetPathToBundlePath(string asset)
	{
		return AssetbundlePath + AssetPathToBundlePathWithoutTopLevel(asset);
	}

    public static string AssetPathToBundleBakPath(string asset)
    {
        return "_bak_" + AssetbundlePath + AssetPathToBundlePathWithoutTopLevel(asset);
    }

	/// <summary>
	/// Example: "Assets/Res/ui/main.prefab" keeps "ui/main.prefab" and becomes
	/// "ui/main.assetbundle"; "Assets/Res/cfg/a.xml" comes back unchanged as "cfg/a.xml".
	/// </summary>
	private static string AssetPathToBundlePathWithoutTopLevel(string asset)
    {
	    string strPath = "";
		string[] strSplitStrings = asset.Split('/');
		// With fewer than three segments the path stays empty, so outside the Windows editor the
		// method returns null below.
		if(strSplitStrings.Length<3){
			Logger.Log("error path:"+asset);
			if(Application.platform==RuntimePlatform.WindowsEditor){
				Exception e = new Exception("error path:"+asset);
				throw e;
			}
		}else{
			for(int i=2; i<strSplitStrings.Length; ++i){
				strPath += strSplitStrings[i];
				if(i!=strSplitStrings.Length-1)
					strPath += "/";
			}
        }

        int pos = strPath.LastIndexOf(".");
        if (pos == -1)
            return null;

        if (IsConfigFile(strPath))
            return strPath;

		return strPath.Substring(0, pos+1) + "assetbundle";
    }

    public void ModifyFileSubfix()
    {
		for (int i = 0; i < m_info.Count; ++i)
        {
			// Backslashes are turned into slashes before the top two levels are cut at '/'; an
			// entry that yields no bundle path is left as it is.
			string bundlePath = AssetPathToBundlePathWithoutTopLevel(m_info[i].file.Replace("\\","/"));
			if (bundlePath != null)
				m_info[i].file = ResourceManager.AssetGameBundleURL + bundlePath;
        }

    }

    /// <summary>
    /// Linear scan returning the first matching entry's version, or -1 when no entry matches.
    /// </summary>
    public int GetVersionByFileName(string path)
    {
        for (int i = 0; i < m_info.Count; ++i)
        {
            if (m_info[i].file == path)
                return m_info[i].version;
        }
        return -1;

    }
}
[Serializable]
public class FileInfo
{
    public string file;
    public int version;
}
[Serializable]
public class FileInfoExt : FileInfo
{
	public string md5;
}
