/*
 * Dresses the children of the scene object named "audience_all" with randomly chosen frame
 * animations. LoadConfig gathers the child transforms and requests anim.xml. OnConfigLoaded turns
 * its entries into AudAnimInfo records. LoadAudAnimInfos then requests one texture per record, and
 * OnAudAnimInfosLoaded fills each one in and sets m_bAnimLoaded once every request has answered.
 * SetAudTextures attaches a PlaneAnim to each child. Nothing here chains these steps, so the
 * caller must wait on m_bConfigLoaded, m_bAnimLoaded or m_bError before going on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class AudAnimInfo
{
	public string resource = string.Empty;
	public int width;
    public int height;
    public int frames;
	public float interval = 0.1f;
	public bool valid = false;
	public Texture texture;
	
	/// <summary>
	/// Reads one animation entry. A missing or non-numeric attribute makes int.Parse or float.Parse
	/// throw, and a node that is not an element fails the cast, so such a node is logged and gives
	/// null instead of a half-filled record. The interval is parsed with the invariant culture, so
	/// "0.1" reads the same under any locale.
	/// </summary>
	public static AudAnimInfo ParseNode(XmlNode objNode)
	{
		if(objNode == null)
			return null;
		AudAnimInfo info = new AudAnimInfo();
		try
		{
			XmlElement element = (XmlElement)objNode;
			info.resource = element.GetAttribute("resource");
			info.width = int.Parse(element.GetAttribute("width"));
			info.height = int.Parse(element.GetAttribute("height"));
			info.frames = int.Parse(element.GetAttribute("frames"));
			info.interval = float.Parse(element.GetAttribute("interval"), CultureInfo.InvariantCulture);
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.Message);
			return null;
		}
		return info;
	}
}
public class AudienceManager
{
	private Transform[] audTrans;
	private List<AudAnimInfo> audAnimInfos = new List<AudAnimInfo>();
	
	public bool m_bError = false;
	public bool m_bConfigLoaded = false;
	public bool m_bAnimLoaded = false;
	/// <summary>
	/// _totalAnim is the number of texture callbacks to wait for; _loadedAnim counts callbacks as
	/// they arrive, failed ones included.
	/// </summary>
	private int _totalAnim = 0;
	private int _loadedAnim = 0;
	
	public void LoadConfig()
	{
		GameObject go = GameObject.Find("audience_all");
		if(go == null)
		{
			Debug.LogError("(error) Can't find the \"Audience_All\".");
			m_bError = true;
			return ;
		}
		audTrans = go.transform.GetComponentsInChildren<Transform>();
		if(audTrans.Length == 0)
		{
			Debug.LogError("(error) Audience_All has no child.");
			m_bError = true;
			return ;
		}
		//download anim.xml right now.
		ResourceManager.Instance().LoadAssets("mj_lobby/config/anim.xml", null, OnConfigLoaded, 2);
	}
	
	public bool OnConfigLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		if(res.m_bIsError)
		{
			Debug.LogError("(error) Download anim.xml error.");
			m_bError = true;
			return true;
		}
		XmlDocument doc = new XmlDocument();
		string str = System.Text.Encoding.UTF8.GetString(res.bytes);
		doc.LoadXml(str);
		// Only the first child under root is read as the animation set.
		XmlNode set = doc.SelectSingleNode("root").ChildNodes[0];

		_totalAnim = set.ChildNodes.Count;
		Logger.Log("AnimSet number: " + _totalAnim);

		foreach(XmlNode node in set.ChildNodes)
		{
			AudAnimInfo info = AudAnimInfo.ParseNode(node);
			// Failed parses are skipped, and _totalAnim counts only the entries kept.
			if(info != null)
				audAnimInfos.Add(info);
		}
		_totalAnim = audAnimInfos.Count;
		m_bConfigLoaded = true;
		if(_totalAnim == 0)
		{
			Debug.LogError("(error) anim.xml has no anmiation.");
			m_bError = true;
		}
		return true;
	}
	
	public void LoadAudAnimInfos()
	{
		for(int i = 0; i < audAnimInfos.Count; i++)
		{
			Parameter param = new Parameter();
			param.stringParam = audAnimInfos[i].resource;
			ResourceManager.Instance().LoadAssets(audAnimInfos[i].resource, param, OnAudAnimInfosLoaded, 2, true);
			Logger.Log("download " + audAnimInfos[i].resource);
		}
	}

	public bool OnAudAnimInfosLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		Logger.Log("OnAudAnimInfosLoaded.");
		if(!res.m_bIsError)
		{
			Texture texture = (Texture)res.assetBundle.mainAsset;
			// Callbacks are matched to records by the resource string passed in param. If two
			// records name the same resource, only the first is ever filled, so the other stays
			// invalid and is removed below.
			for(int i = 0; i < audAnimInfos.Count; i++)
			{
				if(audAnimInfos[i].resource.CompareTo(param.stringParam) == 0)
				{
					audAnimInfos[i].texture = texture;
					audAnimInfos[i].valid = true;
					break;
				}
			}
		}
		_loadedAnim++;
		if(_loadedAnim >= _totalAnim)
		{
			//remove invalid anim info
			audAnimInfos.RemoveAll(info => !info.valid);
			m_bAnimLoaded = true;
			if(audAnimInfos.Count == 0)
			{
				Debug.LogError("(error) I have no valid animation.");
			}
		}
		return true;
	}
	
	public void SetAudTextures()
	{
		Logger.Log("SetAudTextures.");
		if(audTrans.Length == 0 || audAnimInfos.Count == 0)
		{
			return ;
		}	
		for(int i = 0 ; i < audTrans.Length ; i++)
		{
			// GetComponentsInChildren also returns the parent's own Transform, which is skipped
			// here by its name before the renaming below.
			if(audTrans[i].gameObject.name == "audience_all")
				continue;
			// Random.Range with ints excludes the upper bound: with 3 records, rd is 0, 1 or 2.
			int rd = Random.Range(0, audAnimInfos.Count);
			audTrans[i].gameObject.name = "Audience_" + i.ToString();
			PlaneAnim f = audTrans[i].gameObject.AddComponent<PlaneAnim>();
			f.interval = audAnimInfos[rd].interval;
			f.texture = audAnimInfos[rd].texture;
			f.width = audAnimInfos[rd].width;
			f.height = audAnimInfos[rd].height;
			f.frames = audAnimInfos[rd].frames;
			audTrans[i].gameObject.renderer.material.shader = Shader.Find("Transparent/Cutout/Diffuse");
		}
	}

    public bool HasError()
    {
        return m_bError;
    }
}
