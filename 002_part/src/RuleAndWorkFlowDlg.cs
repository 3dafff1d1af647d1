/*
 * Singleton IMGUI dialog that shows the rule pages or workflow pages of one config entry. Start
 * first loads rule.xml, parsing it into entries keyed by configID, and then loads the base dialog
 * skin. IsInited becomes true once both have arrived or either has failed. ShowRule and
 * ShowWorkFlow pick an entry, reset the page, and load that entry's content skin once per
 * configID, showing a loading tip until the skin for the current entry arrives. OnGUI then draws
 * the mask, the background, the close button, the current page under the content skin, and the
 * page counter.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class RuleAndWorkFlowDlg : MonoBehaviour
{
	/// <summary>
	/// One config entry. A page is drawn with the style whose name is the prefix followed by the
	/// zero-based page number.
	/// </summary>
	protected class RuleAndWorkFlowInfo
	{
		public int 		configID;
		public string	ruleSkinPath;
		public string	rulePrefix;
		public int 		rulePages;
		public string	workflowSkinPath;
		public string	workflowPrefix;
		public int		workflowPages;
		/// <summary>
		/// This constructor leaves both skin paths null.
		/// </summary>
		public RuleAndWorkFlowInfo(int id, string rules, int rulep, string works, int workp)
		{
			configID = id;
			rulePrefix = rules;
			rulePages = rulep;
			workflowPrefix = works;
			workflowPages = workp;
		}
		public RuleAndWorkFlowInfo()
		{
			configID = -1;
			rulePrefix = "";
			rulePages = 0;
			workflowPrefix = "";
			workflowPages = 0;
			ruleSkinPath = "";
			workflowSkinPath = "";
		}
	}
	
    /// <summary>
    /// Set by the first Awake; a later instance only logs an error and does not replace it.
    /// </summary>
    protected static RuleAndWorkFlowDlg m_pSelf = null;

	protected bool			m_bShow = false;
	
	protected GUISkin		m_pSkin = null;
	protected GUISkin 		m_pCurRuleSkin = null;
    protected GUISkin 		m_pCurWorkflowSkin = null;

    protected XmlDocument	m_docConfig = null;

    protected bool	m_bShowRule = false;
    protected bool m_bShowMask = false;	// 显示蒙版

    protected bool m_bHasError = false;

    protected Rect		m_rcMainBack = new Rect();
    protected Rect 		m_rcTitle = new Rect(0, 0, 242, 36);

   	/// <summary>
   	/// Zero-based page number, shown to the user as m_iCurPage + 1.
   	/// </summary>
   	protected int 		m_iCurPage = 0;
   	protected bool		m_bShowLoadingTips = false;
   	protected FontRender 	m_fontRender = null;
   	protected Rect		m_rcLoadingTips = new Rect(0, 0, 400, 40);

    /// <summary>
    /// Defaults to 99; a negative value passed to SetDepth restores this default.
    /// </summary>
    protected int m_iDepth = 99;

	protected Dictionary<int, RuleAndWorkFlowInfo> m_dicAllRules = new Dictionary<int, RuleAndWorkFlowInfo>();
	
	protected Dictionary<int, GUISkin> m_dicRuleSkin = new Dictionary<int, GUISkin>();
	protected Dictionary<int, GUISkin> m_dicWorkflowSkin = new Dictionary<int, GUISkin>();

	protected RuleAndWorkFlowInfo	m_curRule = null;

    void Awake()
    {
        if (m_pSelf == null)
        {
            m_pSelf = this;
        }
        else
        {
            Debug.LogError("(log) RuleAndWorkFlowDlg inited multi times.");
        }
    }

    public static RuleAndWorkFlowDlg Instance()// 單件類
    {
        return m_pSelf;
    }

	// Use this for initialization
	void Start ()
	{
        OnStart();
        _loadDlgBackUI();
        
	}

    protected virtual void _loadDlgBackUI()
    {
        ResourceManager.Instance().LoadLobbyAssets("common_dlg/common_rule", null, OnSkinLoaded);
    }
    
    public virtual void OnStart()
    {

        m_fontRender = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 18, FontStyle.Bold, TextAnchor.MiddleCenter, Color.yellow);
        
        // Centres a 561x548 panel and lifts it 30 px, e.g. on a 1280x720 screen:
        // x=(1280-561)/2=359 and y=(720-548)/2-30=56.
        m_rcMainBack = new Rect((Screen.width - 561) / 2, (Screen.height - 548) / 2 - 30, 561, 548);
        m_rcTitle.y = 5;
        m_rcTitle.x = (m_rcMainBack.width - m_rcTitle.width) / 2;
        
        // The title and tip rectangles are relative to the panel because they are drawn inside its
        // GUI group.
        m_rcLoadingTips.y = (m_rcMainBack.height - m_rcLoadingTips.height) / 2;
        m_rcLoadingTips.x = (m_rcMainBack.width - m_rcLoadingTips.width) / 2;
        
        ResourceManager.Instance().LoadLobbyAssets("level1/config/rule.xml", null, OnConfigLoaded);
    }

	protected bool OnConfigLoaded(IResource res, Parameter param)	// 回调函数
	{
		res.m_bCached = false;
		if (res.m_bIsError)
		{
			m_bHasError = true;
			Logger.Log("加载规则和流程的配置文件失败!");
			return true;
		}

		try
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(System.Text.Encoding.Default.GetString(res.bytes));
			
			// The root element must be named "root"; every child element becomes an entry,
			// whatever its tag name.
			XmlNode root = doc.SelectSingleNode("root");
			if (root == null)
				throw new System.Exception("找不到root 结点");
			
			foreach(XmlElement ruleXml in root.SelectNodes("*"))
			{
				RuleAndWorkFlowInfo ruleItem = new RuleAndWorkFlowInfo();
				
				// int.Parse throws on a missing or non-numeric attribute. The catch below then
				// sets the error flag and leaves m_docConfig null, while entries already added
				// stay in the dictionary.
				ruleItem.configID = int.Parse(ruleXml.GetAttribute("configID"));
				ruleItem.ruleSkinPath = ruleXml.GetAttribute("ruleSkin");
				ruleItem.rulePrefix = ruleXml.GetAttribute("rulePrefix");
				ruleItem.rulePages = int.Parse(ruleXml.GetAttribute("rulePages"));
				
				ruleItem.workflowSkinPath = ruleXml.GetAttribute("workflowSkin");
				ruleItem.workflowPrefix = ruleXml.GetAttribute("workflowPrefix");
				ruleItem.workflowPages = int.Parse(ruleXml.GetAttribute("workflowPages"));
				
				// With duplicate configIDs the first entry wins and later ones are only logged.
				if (m_dicAllRules.ContainsKey(ruleItem.configID))
				{
					Logger.Log("rule_workflow config file: configID=" + ruleItem.configID + " exist already!");
				}
				else
				{
					m_dicAllRules.Add(ruleItem.configID, ruleItem);
				}
			}
			
			// Set only after the whole file has parsed, because IsInited treats a non-null
			// document as a finished config load.
			m_docConfig = doc;
		}
		catch(System.Exception e)
		{
			Logger.Log("实例化规则和流程的配置文件失败: " + e.Message);
			m_bHasError = true;
			return true;
		}

		return true;
	}

	protected bool OnSkinLoaded(IResource res, Parameter param)	// 回调函数
	{
		res.m_bCached = false;
		if (res.m_bIsError)
		{
            m_bHasError = true;
			Logger.Log("加载规则和流程的皮肤失败!");
			return true;
		}
		
		try
		{
			m_pSkin = (GUISkin)Object.Instantiate(res.assetBundle.mainAsset);
		}
		catch(System.Exception e)
		{
			Logger.Log("实例化规则和流程的皮肤失败: " + e.Message);
            m_bHasError = true;
			return true;
		}
		
		return true;
	}

    public bool IsInited()
    {
        // True once both loads succeeded or after any load error; HasError tells the two cases
        // apart.
        return ((m_pSkin != null && m_docConfig!=null) || m_bHasError);
    }

	public bool	HasError()
	{
		return m_bHasError;
	}

    public void SetShowMask(bool show_mask)
    {
        m_bShowMask = show_mask;
    }

    public void SetDepth(int depth)
    {
        if (depth < 0)
            m_iDepth = 99;
        else
            m_iDepth = depth;
    }

	public void OnGUI()
	{
		// Nothing is drawn until the dialog is shown and the base skin has loaded.
		if (!m_bShow || m_pSkin == null) return;

        Logger.Log("show rule: " + m_iDepth);

        GUI.skin = m_pSkin;
        GUI.depth = m_iDepth;

        // 画蒙版
        _drawMaskDown();

        // 画背景
        _beginDrawDlgBack();

        // 画关闭按钮
        if (_drawCloseBtn())
        {
            Hide();
        }

		if (m_bShowRule)
		{
            // The content skin is swapped in only for the page image and then restored, so the
            // page counter and loading tip keep using the base skin.
            if (m_pCurRuleSkin != null)
            {
                GUISkin tempSkin = GUI.skin;
                GUI.skin = m_pCurRuleSkin;
                _drawRullContent();
                GUI.skin = tempSkin;
            }
			
			if (m_curRule != null)
			{
				_drawPageCount(m_curRule.rulePages);
			}
		}
		else
		{
			if (m_pCurWorkflowSkin!=null)
			{
                GUISkin tempSkin = GUI.skin;
                GUI.skin = m_pCurWorkflowSkin;
				_drawWorkFlowContent();
                GUI.skin = tempSkin;
			}
			
			if (m_curRule != null)
			{
				_drawPageCount(m_curRule.workflowPages);
			}
		}

		_drawLoadingTips();

		_endDrawDlgBack();

        // 画蒙版
        _drawMaskUp();
	}

	public virtual void _drawLoadingTips()
	{
		if (m_bShowLoadingTips)
		{
			GUI.Label(m_rcLoadingTips, "", "RULEDLG_MASK");
			FontRender.DrawText(m_rcLoadingTips, "资源加载中, 请稍等...", m_fontRender);
		}
	}

    public virtual void _beginDrawDlgBack()
    {
        GUI.BeginGroup(m_rcMainBack, "", "RULEDLG_BACK");
        if (m_bShowRule)
        {
            // The title style name carries the configID, e.g. configID 5 gives "RULEDLG_TITLE_5"
            // here or "FLOWDLG_TITLE_5" for workflows.
            GUI.Label(m_rcTitle, "", "RULEDLG_TITLE_" + m_curRule.configID);
        }
        else
        {
            GUI.Label(m_rcTitle, "", "FLOWDLG_TITLE_" + m_curRule.configID);
        }
    }
    
    public virtual void _endDrawDlgBack()
    {
        GUI.EndGroup();
    }

    public virtual bool _drawCloseBtn()
    {
        // A 23x22 button placed 18 px in from the panel's right edge, in group coordinates.
        if (GUI.Button(StandardUtil.MakeRect(m_rcMainBack.width - 23 - 18, 12, 23, 22), "", "RULE_BTN_CLOSE"))
        {
            return true;
        }
        return false;
    }

	public virtual void _drawPageCount(int total_count)
	{
		// 底部背景
		Rect rcPageTex = new Rect((m_rcMainBack.width - 148)/2, m_rcMainBack.height - 32 - 30, 148, 32);
		GUI.BeginGroup(rcPageTex, "");
		
		// 显示当前页数
		StandardUtil.DrawNumWithSingleStyleName(m_iCurPage + 1, StandardUtil.MakeRect(29, 0, 36, rcPageTex.height), "RULE_PAGE_NUM", 1, -1);
		
		// 显示分割符
		GUI.Label(StandardUtil.MakeRect(65, 3, 18, 25), "", "RULE_PAGE_SPLASH");

		// 显示总页数
		StandardUtil.DrawNumWithSingleStyleName(total_count, StandardUtil.MakeRect(83, 0, 36, rcPageTex.height), "RULE_PAGE_NUM", -1, -1);

		// 上一页
		GUI.enabled = (m_iCurPage == 0)? false : true;
		if (GUI.Button(StandardUtil.MakeRect(0, 0, 29, 32), "", "RULE_LAST_PAGE"))
		{
			--m_iCurPage;
		}

		// 下一页
		GUI.enabled = (m_iCurPage == total_count - 1) ? false : true;
		if (GUI.Button(StandardUtil.MakeRect(rcPageTex.width - 29, 0, 29, 32), "", "RULE_NEXT_PAGE"))
		{
			++m_iCurPage;
		}
		// Re-enables the GUI so controls drawn after the counter stay clickable.
		GUI.enabled = true;

		GUI.EndGroup();
	}
	
	public virtual void _drawWorkFlowContent()
	{
		if (m_curRule == null) return;
        
        // For example, prefix P on page 2 looks up style "P2". If the current skin has no such
        // style, FindStyle yields null and nothing is drawn.
        GUIStyle workStyle = GUI.skin.FindStyle(m_curRule.workflowPrefix + m_iCurPage);
        if (workStyle == null)
            return;

		// The image is centred in the panel at the size of the style's normal background texture.
		Rect rcWorkFlowTex = new Rect((m_rcMainBack.width - workStyle.normal.background.width) / 2,
			(m_rcMainBack.height - workStyle.normal.background.height) / 2,
            workStyle.normal.background.width, workStyle.normal.background.height);
		
		GUI.Label(rcWorkFlowTex, "", workStyle);
	}
	
	public virtual void _drawRullContent()
	{
		if (m_curRule == null) return;
        
        GUIStyle ruleStyle = GUI.skin.FindStyle(m_curRule.rulePrefix + m_iCurPage);
        if (ruleStyle == null)
            return;

		Rect rcRuleTex = new Rect((m_rcMainBack.width - ruleStyle.normal.background.width) / 2,
			(m_rcMainBack.height - ruleStyle.normal.background.height) / 2,
            ruleStyle.normal.background.width, ruleStyle.normal.background.height);
		
		GUI.Label(rcRuleTex, "", ruleStyle);
	}
	
	// 显示比赛规则, 需要比赛规则的configID
	public void ShowRule(int configID)
	{
		if (!m_dicAllRules.ContainsKey(configID))
		{
			Logger.Log("找不到configID="+configID+"的比赛规则!");
			return;
		}
		
		m_curRule = m_dicAllRules[configID];
		
		// The first request for a configID starts a load and shows the loading tip. Later requests
		// reuse the cached skin, which is null if its load failed, and in that case no page
		// content is drawn.
		if (!m_dicRuleSkin.ContainsKey(configID))
		{
			_lock();

			Parameter param = new Parameter();
			// A single callback serves both kinds, so the kind and configID travel in the
			// parameter.
			param.boolParam1 = true; // 规则
			param.intParam1 = configID;
			ResourceManager.Instance().LoadLobbyAssets("common_dlg/rule_workflow/" + m_curRule.ruleSkinPath, param, OnContentSkinLoaded);
		}
		else
		{
			m_pCurRuleSkin = m_dicRuleSkin[configID];
			_unlock();
		}
		
		// The dialog opens at once, even while the skin is loading, and always starts on the first
		// page.
		m_bShow = true;
		m_bShowRule = true;
		m_iCurPage = 0;
	}

	// 显示比赛流程, 需要比赛流程的configID
	public void ShowWorkFlow(int configID)
	{
		if (!m_dicAllRules.ContainsKey(configID))
		{
			Logger.Log("找不到configID="+configID+"的比赛流程!");
			return;
		}
		
		m_curRule = m_dicAllRules[configID];
		
		if (!m_dicWorkflowSkin.ContainsKey(configID))
		{
			_lock();

			Parameter param = new Parameter();
			param.boolParam1 = false; // 流程
			param.intParam1 = configID;
			ResourceManager.Instance().LoadLobbyAssets("common_dlg/rule_workflow/" + m_curRule.workflowSkinPath, param, OnContentSkinLoaded);
		}
		else
		{
			m_pCurWorkflowSkin = m_dicWorkflowSkin[configID];
			_unlock();
		}
		
		m_bShow = true;
		m_bShowRule = false;
		m_iCurPage = 0;
	}

	protected void _lock()
	{
		m_bShowLoadingTips = true;
	}

	protected void _unlock()
	{
		m_bShowLoadingTips = false;
	}

	/// <summary>
	/// Instantiates and caches a content skin under its configID. The skin is applied, and the
	/// loading tip cleared, only if the dialog still shows that configID; a late answer for another
	/// entry is just cached. On failure a null entry is stored so Show does not request it again,
	/// and a message box appears if that entry is current.
	/// </summary>
	protected bool OnContentSkinLoaded(IResource res, Parameter param)	// 回调函数
	{
		try
		{
			if (res.m_bIsError)
				throw new System.Exception("file may not exist.");

			if (param.boolParam1) // 规则
			{
				// A non-null skin already cached for this configID means this response is
				// redundant.
				if (m_dicRuleSkin.ContainsKey(param.intParam1) && m_dicRuleSkin[param.intParam1] != null)
				{
					// 已经加载完
					return true;
				}
					
				GUISkin pnew = (GUISkin)Object.Instantiate(res.assetBundle.mainAsset);
				m_dicRuleSkin.Add(param.intParam1, pnew);
					
				if (m_curRule != null && m_curRule.configID == param.intParam1)
				{
					m_pCurRuleSkin = pnew;
					_unlock();
				}
			}
			else	// 流程
			{
				if (m_dicWorkflowSkin.ContainsKey(param.intParam1) && m_dicWorkflowSkin[param.intParam1] != null)
					return true;
				
				GUISkin pnew = (GUISkin)Object.Instantiate(res.assetBundle.mainAsset);
				m_dicWorkflowSkin.Add(param.intParam1, pnew);
				
				if (m_curRule != null && m_curRule.configID == param.intParam1)
				{
					m_pCurWorkflowSkin = pnew;
					_unlock();
				}
			}
			return true;
		}
		catch(System.Exception e)
		{
			Logger.Log("load skin failed, id=" + param.intParam1 + " rule=" + param.boolParam1 + " " + e.Message);

			if (param.boolParam1) // 规则
			{
				// The null placeholder marks this configID as already attempted.
				if (!m_dicRuleSkin.ContainsKey(param.intParam1))
				{
					m_dicRuleSkin.Add(param.intParam1, null);
				}

				if (m_curRule != null && m_curRule.configID == param.intParam1)
				{
					MessageBox.Instance().Show("很抱歉, 加载规则资源失败!", MessageBox.NullCallBack);
				}
			}
			else
			{
				if (!m_dicWorkflowSkin.ContainsKey(param.intParam1))
				{
					m_dicWorkflowSkin.Add(param.intParam1, null);
				}

				if (m_curRule != null && m_curRule.configID == param.intParam1)
				{
					MessageBox.Instance().Show("很抱歉, 加载流程资源失败!", MessageBox.NullCallBack);
				}
			}

			return true;
		}
	}

	public bool IsVisible() 
	{
		return m_bShow;
	}

	public bool IsShowRule() 
	{
		return (m_curRule != null && m_bShow && m_bShowRule);
	}

	public bool IsShowWorkflow() 
	{
		return (m_curRule != null && m_bShow && !m_bShowRule);
	}

	public void Hide()
	{
		m_bShow = false;
		OnClose();
	}

    /// <summary>
    /// Called by Hide after m_bShow is cleared; subclasses override it to react to closing.
    /// </summary>
    public virtual void OnClose()// 虚函数 （需子类实现）
    {
    }

    protected void _drawMaskDown()
    {
        if (m_bShowMask)
        {
            // A full-screen mask label drawn beneath the dialog.
            GUI.Label(StandardUtil.MakeRect(0, 0, Screen.width, Screen.height), "", "RULEDLG_MASK");
        }
    }

    protected void _drawMaskUp()
    {
        if (m_bShowMask)
        {
            // A style-less full-screen button drawn after the dialog catches clicks that the
            // dialog's own controls did not handle.
            GUI.Button(StandardUtil.MakeRect(0, 0, Screen.width, Screen.height), "", new GUIStyle());
        }
    }

}
