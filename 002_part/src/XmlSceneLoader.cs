/*
 * Builds a level from the scene XML document that ResourceManager holds. LoadSceneByName finds the
 * level node by name and turns each entry under "first" into a StaticObjectItem. The items are
 * grouped by resource path for loading, and every item is also kept for position lookups; the
 * resource paths under "later" are queued as background requests. Bundles load one path at a time:
 * _startLoading requests a single pending path, and OnResLoaded creates the objects for that path,
 * removes it and requests the next, so IsSceneLoadOK turns true once nothing is pending. Created
 * objects are indexed by show level, so SetShowLevel can toggle them. Background loading starts
 * only when the caller calls RequestNewBkGroundResource, which then chains itself one path at a
 * time.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using RRReaderWriter.Windows;

/// <summary>
/// One scene entry parsed from XML. ParseNode returns null when the node is null or when any part
/// fails to parse.
/// </summary>
public class StaticObjectItem
{
    public string name;
    public string tag;
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;
    public string path;
    public int showLevel;
    public bool bCached;
    
    /**
     *obj item format:
     * <item name="res11" tag="street1" resource="level_1/res/background1/street1.unity3d">
     <position x="0" y="510" z="0" />
     <rotation x="0" y="0" z="0" w="0" />
     <scale x="1" y="1" z="1" />
     </>
     */
    public static StaticObjectItem ParseNode(XmlNode objNode)
    {
        if (null == objNode)
            return null;

        StaticObjectItem o = new StaticObjectItem();

        try
        {
            XmlElement ele;
            ele = (XmlElement)objNode;

            o.name = ele.GetAttribute("name");
            o.tag = ele.GetAttribute("tag");
            o.path = ele.GetAttribute("resource");

            string strShowLevel = ele.GetAttribute("show_level");
            int iShowLevel;

            // A show_level that is missing or not an integer becomes 0.
            if (strShowLevel != "" && int.TryParse(strShowLevel, out iShowLevel))
            {
                o.showLevel = iShowLevel;
            }
            else
            {
                o.showLevel = 0;
            }

            string bCache = ele.GetAttribute("cache");

            // When cache is missing or is not a boolean literal that bool.TryParse accepts,
            // caching defaults to true.
            if (bCache == "" || ! bool.TryParse(bCache, out o.bCached))
            {
                o.bCached = true;
            }

            float x, y, z;
            XmlNodeList posNode = objNode.ChildNodes;
            // Every child must be an element with numeric x, y and z attributes. A missing
            // attribute reads as "", so float.Parse throws, and a non-element child fails the
            // cast; either way the whole item is null. A transform child that is absent keeps its
            // default zero value, which includes a zero scale.
            foreach (XmlNode node in posNode)
            {
                ele = (XmlElement)node;

                // Parsing with the invariant culture makes "0.5" read the same on any system
                // locale.
                x = float.Parse(ele.GetAttribute("x"), CultureInfo.InvariantCulture);
                y = float.Parse(ele.GetAttribute("y"), CultureInfo.InvariantCulture);
                z = float.Parse(ele.GetAttribute("z"), CultureInfo.InvariantCulture);

                if (ele.Name == "position")
                {
                    o.localPosition = new Vector3(x, y, z);
                }
                else if (ele.Name == "rotation")
                {
                    float w = float.Parse(ele.GetAttribute("w"), CultureInfo.InvariantCulture);
                    o.localRotation = new Quaternion(x, y, z, w);
                }
                else if (ele.Name == "scale")
                {
                    o.localScale = new Vector3(x, y, z);
                }
            }
        }
        catch (Exception e)
        {
			Debug.LogError(e.Message);
            return null;
        }

        return o;
    }
}

public class XmlSceneLoader
{
    /// <summary>
    /// Shows objects whose level is at or below iLevel and hides the rest; null entries, such as
    /// destroyed objects, are skipped. Example: with iLevel 1, levels 0 and 1 are shown and level 2
    /// is hidden.
    /// </summary>
    public void     SetShowLevel(int iLevel)
    {
		m_iShowLevel = iLevel;
        foreach (int level in m_allObjectsInShowLevel.Keys)
        {
            List<GameObject> list = m_allObjectsInShowLevel[level];
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                    StandardUtil.ShowGameObject(list[i], level <= m_iShowLevel);
            }
        }
    }
    private Dictionary<int, List<GameObject>> m_allObjectsInShowLevel = new Dictionary<int, List<GameObject>>();

	private int m_iShowLevel = 0;
	
    public XmlSceneLoader(string name)
    {
        m_bError = false;
        m_strSceneName = name;
        m_allObject     = new Dictionary<string, List<StaticObjectItem>>();
        m_bkgroundObject = new List<string>();
        m_allPos        = new List<StaticObjectItem>();
    }

    /// <summary>
    /// A linear search where the first item with the name wins. When it returns false, the ref
    /// arguments are left unchanged. Items with no resource can be found too.
    /// </summary>
    public bool GetObejctPos(string name, ref Vector3 pos, ref Quaternion quat, ref Vector3 scale)
    {
        foreach (StaticObjectItem item in m_allPos)
        {
            if (item.name == name)
            {
                pos = item.localPosition;
                quat = item.localRotation;
                scale = item.localScale;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A path that is no longer pending is ignored and marked not cached. A load error sets
    /// m_bError, but the path is still removed and the chain continues.
    /// </summary>
    public bool OnResLoaded(IResource res, Parameter param)
    {
        if (!m_allObject.ContainsKey(param.stringParam))
        {
            res.m_bCached = false;
            return true;
        }

        if (res.m_bIsError)
        {
            res.m_bCached = false;
            m_bError = true;
        }
        else
        {
            List<StaticObjectItem> listObj = m_allObject[param.stringParam];

            foreach (StaticObjectItem item in listObj)
            {
                // Items with an empty name get no instance; they only serve position lookups.
                if (item.name != null && item.name != "")
                {
                    // This is set on each pass, so the cache flag of the last named item for this
                    // bundle is the one that stays.
                    res.m_bCached = item.bCached;
                    try
                    {
                        // A failure on one item is logged and the remaining items still get
                        // instances.
                        GameObject scenObj = (GameObject)UnityEngine.Object.Instantiate(res.assetBundle.mainAsset);                    
                        scenObj.transform.localPosition = item.localPosition;
                        scenObj.transform.localRotation = item.localRotation;
                        scenObj.transform.localScale = item.localScale;
                        scenObj.name = item.name;
                        scenObj.tag = item.tag;
                        if (item.showLevel > m_iShowLevel)
                        {
                            StandardUtil.ShowGameObject(scenObj, false);
                        }

                        if (!m_allObjectsInShowLevel.ContainsKey(item.showLevel))
                        {
                            m_allObjectsInShowLevel.Add(item.showLevel, new List<GameObject>());
                        }
                        m_allObjectsInShowLevel[item.showLevel].Add(scenObj);
                    }
                    catch(Exception e)
                    {
                        Logger.Log(item.name + ": " + e.Message);
                    }
                }
            }
        }

        m_allObject[param.stringParam].Clear();
        m_allObject.Remove(param.stringParam);
        // Removing the path before requesting the next keeps the chain moving. When no paths
        // remain, IsSceneLoadOK becomes true.
        _startLoading();
        return true;
    }

    public void RequestNewBkGroundResource()
    {
        if (m_bkgroundObject.Count > 0)
        {
            Parameter param     = new Parameter();
            param.stringParam   = m_bkgroundObject[0];
            m_bkgroundObject.RemoveAt(0);

            // If LoadAssets returns a resource that is already loaded, the callback is called here
            // directly so the chain does not stall.
            IResource p = ResourceManager.Instance().LoadAssets(param.stringParam, param, OnBkGroundLoaded, 1);
            if (p.m_bIsLoaded)
            {
                OnBkGroundLoaded(p, param);
            }
        }
    }

    public bool OnBkGroundLoaded(IResource res, Parameter param)
    {
        // Removes every queued copy of this path, so a path listed twice is not requested again.
        // An error is only logged, and the next request follows in either case.
        RemoveBkGroundRequest(param.stringParam);

        if (res.m_bIsError)
        {
            Logger.Log("resource load error: " + res.m_strFileName);
        }

        Logger.Log(param.stringParam ?? "");

        RequestNewBkGroundResource();
        return true;
    }

    void RemoveBkGroundRequest(string path)
    {
        for (int i = m_bkgroundObject.Count - 1; i >= 0; --i)
        {
            if (m_bkgroundObject[i] == path)
                m_bkgroundObject.RemoveAt(i);
        }
    }

    public bool ParseAndLoad(XmlNode objNode)
    {
        StaticObjectItem item = StaticObjectItem.ParseNode(objNode);
        if (item == null)
        {
            return false;
        }

        // Items with an empty resource load nothing but are still kept for GetObejctPos. Items
        // that share a path share one load and each get their own instance.
        if (item.path != "")
        {
            if (! m_allObject.ContainsKey(item.path))
            {
                m_allObject[item.path] = new List<StaticObjectItem>();
            }

            m_allObject[item.path].Add(item);            
        }
        m_allPos.Add(item);

        return true;
    }

    // load the next pending .unity3d file
    void _startLoading()
    {
        if (m_allObject.Count > 0)
        {
            // Each call takes a single key and then breaks. Dictionary enumeration order is not
            // specified, so bundles do not have to load in XML order.
            foreach (string key in m_allObject.Keys)
            {
                Parameter p = new Parameter();
                p.stringParam = key;

                ResourceManager.Instance().LoadAssets(key, p, OnResLoaded, 0, true);
				break;
            }
        }
    }

    public void AddBackgroundObject(string path)
    {
        m_bkgroundObject.Add(path);
    }

    public bool IsSceneLoadOK()
    {
        if (m_allObject.Count == 0)
            return true;
        return false;
    }

    public bool HasError()
    {
        return m_bError;
    }

    public string GetSceneName()
    {
        return m_strSceneName;
    }
	
	/// <summary>
	/// Returns null only when the scene document is unavailable. An unknown name gives a loader
	/// with nothing pending, so IsSceneLoadOK is true at once. Only the first level node with a
	/// matching name is used.
	/// </summary>
	public static XmlSceneLoader LoadSceneByName(string strName)
	{
        XmlDocument doc = ResourceManager.Instance().GetSceneXmlDoc();
        if (doc == null)
			return null;
		
		XmlSceneLoader loader = new XmlSceneLoader(strName);
		
		foreach (XmlNode levelNode in doc.SelectSingleNode("root").ChildNodes)
        {
            string strLevelName = ((XmlElement)levelNode).GetAttribute("name");

            if (strLevelName == strName)
            {
                foreach (XmlNode sceneTypeNode in levelNode.ChildNodes)
                {
                    if (sceneTypeNode.Name == "first")
                    {
                        foreach (XmlNode objNode in sceneTypeNode.ChildNodes)
                        {
							if (! loader.ParseAndLoad(objNode))
							{
								continue;
							}
                        }
                    }
                    else if (sceneTypeNode.Name == "later")
                    {
                        foreach (XmlNode objNode in sceneTypeNode.ChildNodes)
                        {
                            XmlElement ele;
                            string path;
                            ele = (XmlElement)objNode;
                            // Only the resource attribute of a later entry is read; these entries
                            // get no transform data and no instances here.
                            path = ele.GetAttribute("resource");
                            loader.AddBackgroundObject(path);
                        }
                    }                
                }

                break;
            }
        }
		
		// Only the first bundle request starts here; each later one is started by OnResLoaded.
		loader._startLoading();
		
		return loader;
	}

    Dictionary<string, List<StaticObjectItem>> m_allObject;  // all file-require objects to render
    List<string> m_bkgroundObject;                          // all file-require back-ground objects
    List<StaticObjectItem> m_allPos;                            // all objects(with name & position info)
    string m_strSceneName;
    bool m_bError;
}
