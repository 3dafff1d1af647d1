/*
 * Keeps a bag of tool items with a fixed number of cells and draws it as an animated Unity IMGUI
 * dialog. Each entry is held twice: in a list that sets draw order and in a dictionary keyed by id
 * for lookups, and the add and remove paths update both. OnStart works out the open and closed
 * rectangles and asks for the tool.xml catalogue; OnConfigLoaded fills m_allToolsConfig and
 * attaches catalogue data to entries added before it arrived. Show starts a scale animation that
 * Update advances each frame through _setProgress. Render draws the icon grid, the cell counter
 * and a close button, then a hover tip whose layout depends on the hovered item's id.
 */
using UnityEngine;
using System;
using System.Security;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class PackDlg : MJGuanCommonDlg {
	/// <summary>
	/// Progress units per second: at 6.0 a full open or close from 0 to 1 takes about a sixth of a
	/// second.
	/// </summary>
	private const float SCALE_SPEED = 6.0f;
    /// <summary>
    /// Cell capacity, laid out by _drawPackIcons as 3 rows of 6; entries past index 17 are not
    /// drawn, and GetPackLeftSpace and the page counter count against it.
    /// </summary>
    private const int MAX_TOOL_COUNT = 18;

    /// <summary>
    /// Sign gives the animation direction: 1 opening, -1 closing, 0 idle; Update resets it to 0
    /// when progress hits an end.
    /// </summary>
    private int m_iScaleMode = 0;
    /// <summary>
    /// Base year for the tip of item 0x00400000, which shows validity for the following year and
    /// the year after that.
    /// </summary>
    private int m_iYear = 2011;

    /// <summary>
    /// Counts set from outside and shown only in the 0x00400000 tip, the old one against the nearer
    /// validity year.
    /// </summary>
    private int m_iNewYBCount = 0;
    private int m_iOldYBCount = 0;

    /// <summary>
    /// 0 means the dialog sits at m_rcMainBackMin, 1 means it fills m_rcMainBackMax; values between
    /// blend the two.
    /// </summary>
    private float m_fProgress = 0;

    /// <summary>
    /// Current dialog rectangle, recomputed by _setProgress from the two end rectangles below.
    /// </summary>
    private Rect m_rcMainBack = new Rect();
    private Rect m_rcMainBackMax = new Rect();
    private Rect m_rcMainBackMin = new Rect();

    private int m_iShowType = 0;

    /// <summary>
    /// Same BasketItem objects as m_toolsInPackDic; the dictionary keeps at most one entry per id,
    /// so the list has no duplicate ids either.
    /// </summary>
    private List<BasketItem> m_toolsInPack = null;
    private Dictionary<int, BasketItem> m_toolsInPackDic = null;
    /// <summary>
    /// Catalogue from tool.xml keyed by parsed id; empty until OnConfigLoaded succeeds.
    /// </summary>
    private Dictionary<int, MarketItem> m_allToolsConfig = null;

    private Vector2 m_ptDiamondPos = new Vector2();
    /// <summary>
    /// Empty style so the icon button draws nothing itself but still takes clicks and carries the
    /// tooltip.
    /// </summary>
    private GUIStyle NULL_STYLE = new GUIStyle();

    private FontRender m_fontPackTips = null;
    
	private static PackDlg m_pSelf;
	public PackDlg(BaseClientLogic mainLogic, BaseMainUI gui) : base(mainLogic,gui) {
		// Only the first instance is stored; later ones still build their own collections, but
		// Instance() keeps returning the first.
		if(m_pSelf == null){
			m_pSelf = this;
		}else{
			Logger.Log("PackDlg can not initialise multi times");
		}
        m_toolsInPack = new List<BasketItem>();
        m_allToolsConfig = new Dictionary<int,MarketItem>();
        m_toolsInPackDic = new Dictionary<int, BasketItem>();
        
        // Shared font for all tooltip text drawn in _drawToolTips.
        m_fontPackTips = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 13, FontStyle.Normal, TextAnchor.UpperLeft, Color.white, true, TextClipping.Overflow);
	}

	public void SetNowYear(int year)
	{
		m_iYear = year;
	}

	public static PackDlg Instance(){
		return m_pSelf;
	}

    public int FirstMoney
    {
        get{
            return m_pMainLogic.GetFirstMoney();
        }
    }

    public void SetNewYBCount(int yb){
        m_iNewYBCount = yb;
    }

    public void SetOldYBCount(int yb)
    {
        m_iOldYBCount = yb;
    }

    public override void OnStart()
    {
        // Centres a 411x275 box, shifted up; on a 1024x768 screen x = 613/2 = 306 and y = 240 - 20
        // = 220.
        m_rcMainBackMax = new Rect((Screen.width - 411) / 2, (Screen.height - 288) / 2 - 20, 411, 275);
        // Zero-size rectangle at the right screen edge, 120 px above the bottom, so the dialog
        // grows out of that point when opening.
        m_rcMainBackMin = new Rect(Screen.width, Screen.height - 120, 0, 0);
        m_rcMainBack = m_rcMainBackMin;

        // OnConfigLoaded runs when the file is ready; entries added before then have no catalogue
        // data.
        ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetCommonDlgPath("tool.xml"), null, OnConfigLoaded, 0, true);
    }

    private bool OnConfigLoaded(IResource res, Parameter param)
    {
        res.m_bCached = false;
        // On a load error the catalogue stays empty; entries keep a null Item and _drawToolTips
        // shows no tip for them.
        if (res.m_bIsError)
        {
            Logger.Log("load faild: " + res.m_strFullPath);
            return true;
        }
        
        try
        {
            XmlDocument doc = new XmlDocument();
            String text = System.Text.Encoding.UTF8.GetString(res.bytes);
            doc.LoadXml(text);
            XmlNode root = doc.SelectSingleNode("root");
            // Each child element of root is one catalogue item, read from its attributes.
            foreach (XmlElement item in root.SelectNodes("*"))
            {
                MarketItem marketItem = new MarketItem();

                marketItem.name = item.GetAttribute("name");
                marketItem.name = marketItem.name.Trim();

                String psstr = item.GetAttribute("price");
                // GetAttribute gives an empty string for a missing attribute, so int.Parse throws
                // here; the catch below then stops parsing, keeping only the items already added.
                marketItem.price = int.Parse(psstr);

                marketItem.pricetype = int.Parse(item.GetAttribute("pricetype"));
                marketItem.usage = item.GetAttribute("usage");
                marketItem.describe = item.GetAttribute("description");

                marketItem.level_limit = int.Parse(item.GetAttribute("level"));
                marketItem.game_limit = item.GetAttribute("game");
                marketItem.describe = marketItem.describe.Trim();

                string idStr = item.GetAttribute("id");
                // Accepts decimal ids or hex with a 0x or 0X prefix: "0x400002" parses to 4194306
                // and "15" to 15; the length check keeps Substring from throwing on a
                // one-character id.
                if (idStr.Length < 2 || (idStr.Substring(0,2) != "0x" && idStr.Substring(0,2) != "0X")){
                    marketItem.id = int.Parse(idStr);
                }
                else{
                    marketItem.id = int.Parse(idStr.Substring(2), NumberStyles.HexNumber);
                }

                // On duplicate ids the first element in the file wins.
                if (!m_allToolsConfig.ContainsKey(marketItem.id)){
                    m_allToolsConfig.Add(marketItem.id, marketItem);
                }
            }

            // Attaches catalogue data to entries that AddToolItem created before the catalogue
            // loaded.
            for (int i = 0; i < m_toolsInPack.Count; i++){
                if(m_toolsInPack[i].Item == null && m_allToolsConfig.ContainsKey(m_toolsInPack[i].ID))
                    m_toolsInPack[i].Item = m_allToolsConfig[m_toolsInPack[i].ID];
            }
        }
        catch (Exception e)
        {
            Logger.Log("" + e.Message);
            return true;
        }
        return true;
    }

    // 包裹是否满
    public int GetPackLeftSpace()
    {
        // Negative when the list holds more than MAX_TOOL_COUNT entries.
        return MAX_TOOL_COUNT - m_toolsInPack.Count;
    }

    public void SetToolItem(int id, int count)
    {
        // Removes and then re-adds, so the entry ends with exactly count; with count <= 0 the
        // entry is not re-added unless its id is one of the ids AddToolItem lets in at zero.
        RemoveToolItem(id);
        AddToolItem(id, count);
    }

    // 移除包裹物件
    public void RemoveToolItem(int id)
    {
        // Removes from both collections; the list scan can stop at the first match because ids are
        // unique.
        if (m_toolsInPackDic.ContainsKey(id))
        {
            m_toolsInPackDic.Remove(id);
            for (int i = 0; i < m_toolsInPack.Count; i++)
            {
                if (m_toolsInPack[i].ID == id)
                {
                    m_toolsInPack.RemoveAt(i);
                    break;
                }
            }
        }
    }

    // 设置物件当前状态
    public void SetToolItemStatus(int id, int status)
    {
        // Ids not in the bag are ignored; for item 0x00400003 the status picks which fixed line
        // its tip shows.
        if (m_toolsInPackDic.ContainsKey(id))
            m_toolsInPackDic[id].Status = status;
    }

    public void AddToolItem(int id, int count)
    {
        // The id is passed through ItemManager.SetToolItemFlag before any lookup, so dictionary
        // keys are that method's result.
        id = ItemManager.SetToolItemFlag(id);
        if (m_toolsInPackDic.ContainsKey(id))
        {
            // count is a change, not a total; a negative value takes items away.
            m_toolsInPackDic[id].Count += count;
            if (m_toolsInPackDic[id].Count <= 0)
            {
                // These four ids keep their entry at zero or below; any other id is removed once
                // its count drops to 0 or less.
                if (id != 0x00400002 && id != 0x00400003 && id != 0x00400004 && id != 0x00400007)
                {
                    m_toolsInPackDic.Remove(id);

                    for (int i = 0; i < m_toolsInPack.Count; i++)
                    {
                        if (m_toolsInPack[i].ID == id)
                        {
                            m_toolsInPack.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        else if (count > 0 || id == 4194306 || id == 4194307 || id == 4194308 || id == 4194311)
        {
            // 4194306 is 0x00400002, so this id leaves without creating an entry.
            if (id == 4194306) return;

            BasketItem item = null;
            // Without a catalogue entry the item is created from the id alone; the loop in
            // OnConfigLoaded attaches catalogue data later.
            if (m_allToolsConfig.ContainsKey(id))
            {
                item = new BasketItem(m_allToolsConfig[id], count, 0);
            }
            else
            {
                item = new BasketItem(id, count, 0);
            }

            if (id == 0x00400000) // 大喇叭特殊显示，高亮显示
            {
                // Inserting at index 0 places it in the first grid cell and moves every other
                // entry one cell on.
                m_toolsInPack.Insert(0, item);
            }
            else
            {
                m_toolsInPack.Add(item);
            }
            // Safe to Add here because this branch runs only when the key is absent.
            m_toolsInPackDic.Add(id, item);
        }
    }

    public override void Update()
    {
        if (m_iScaleMode < 0)
        {
            // Closing: m_bShow is cleared only once progress drops below 0, so the dialog keeps
            // drawing while it shrinks.
            m_fProgress -= UnityEngine.Time.deltaTime * SCALE_SPEED;
            if (m_fProgress < 0)
            {
                m_iScaleMode = 0;
                m_fProgress = 0;
                m_bShow = false;
            }
            // With deltaTime 0.05 each frame removes 0.3: 1 goes to 0.7, 0.4, 0.1, then -0.2,
            // which is clamped to 0 and the dialog hides.
            _setProgress(m_fProgress);
        }
        else if (m_iScaleMode > 0)
        {
            m_fProgress += UnityEngine.Time.deltaTime * SCALE_SPEED;
            if (m_fProgress > 1)
            {
                m_iScaleMode = 0;
                m_fProgress = 1;
            }
            _setProgress(m_fProgress);
        }
    }

    private void _setProgress(float f)
    {
        m_fProgress = f;
        // Blends each edge linearly; on 1024x768 at f = 0.5 the left edge is 306*0.5 + 1024*0.5 =
        // 665.
        m_rcMainBack = Rect.MinMaxRect(
            m_rcMainBackMax.x * m_fProgress + m_rcMainBackMin.x * (1 - m_fProgress),
            m_rcMainBackMax.y * m_fProgress + m_rcMainBackMin.y * (1 - m_fProgress),
            m_rcMainBackMax.xMax * m_fProgress + m_rcMainBackMin.xMax * (1 - m_fProgress),
            m_rcMainBackMax.yMax * m_fProgress + m_rcMainBackMin.yMax * (1 - m_fProgress));
    }

    public override void Show(bool bShow)
    {
        // Repeated calls with the same state are ignored, so an animation is not restarted.
        if (m_bShow == bShow)
        {
            return;
        }

        if (bShow) {
            m_bShow = true;
            m_iScaleMode = 1;
            if (!m_toolsInPackDic.ContainsKey(4194306)) {
                AddToolItem(0x400002, 0);
            }
        } else {
            m_iScaleMode = -1;
        }
    }

    public override void Render() {
        if (!IsInitialed() || HasError()){
            return;
        }

        if (!m_bShow) { return; }

        // The shared dialog skin is swapped in for this draw and the previous skin is restored at
        // the end.
        GUISkin backup = GUI.skin;
        GUI.skin = MJGuanCommonDlg.g_commonSkin;

        GUI.Label(m_rcMainBack, "", "PACK_BACK");
        // Inside the group, rectangles are relative to the dialog's top-left corner.
        GUI.BeginGroup(m_rcMainBack, "");

        _drawShowTypeButtons(m_iShowType);

        GUI.BeginGroup(StandardUtil.MakeRect(23, 52, 357, 177), "");
        _drawPackIcons();
        GUI.EndGroup();

        _drawMoney();
        _drawPages();

        // Sits 5 px inside the top-right corner; clicking starts the close animation rather than
        // hiding at once.
        if (GUI.Button(StandardUtil.MakeRect(m_rcMainBack.width - 5 - 27, 5, 23, 22), "", "COMMON_BTN_CLOSE")){
            Show(false);
        }

        GUI.EndGroup();

        // Drawn after the group closes so the tip uses screen coordinates and is not clipped to
        // the dialog.
        _drawToolTips();

        GUI.skin = backup;
    }

    private void _drawShowTypeButtons(int showType)
    {
    }

    private void _drawPackIcons()
    {
        for (int i = 0; i < m_toolsInPack.Count; i++)
        {
            if (i >= MAX_TOOL_COUNT) break;
            // Six columns at a 60 px pitch; index 7 lands in column 1, row 1, at (60, 60).
            _drawSingleIcon(StandardUtil.MakeRect(0 + 60 * (i % 6), 0 + 60 * (i / 6), 58, 58), m_toolsInPack[i]);
        }
    }

    private void _drawSingleIcon(Rect rect, BasketItem item)
    {
        if (item == null) return;

        // The icon is centred in its cell; if no texture is found nothing is drawn, so the cell
        // gets no button, tooltip or count.
        Texture icon = ItemManager.Instance().GetIconByDressID(item.ID);
        if (icon != null)
        {
            GUI.DrawTexture(StandardUtil.MakeRect(rect.x + (rect.width - icon.width) / 2, rect.y + (rect.height - icon.height) / 2, icon.width, icon.height), icon);
            // The tooltip text is the item id as a string; _drawToolTips parses it back to find
            // the entry.
            if (GUI.Button(rect, new GUIContent(String.Empty, item.ID.ToString()), NULL_STYLE))
            {
                OnClickIcon(item);
            }

            if (item.Count > 0 || item.ID == 0x00400002 || item.ID == 0x00400003 || item.ID == 0x00400004 || item.ID == 0x00400007)
            {
                // Large counts are shown in units of ten thousand with a unit label: 2,345,678 is
                // drawn as 234.
                if (item.Count >= 1000000)
                {
					StandardUtil.DrawNumWithStyleName(item.Count/10000, StandardUtil.MakeRect(rect.x, rect.y + rect.height - 13, rect.width - 11, 11), "POWERNUM", 1);
                    GUI.Label(StandardUtil.MakeRect(rect.x + rect.width - 11, rect.y + rect.height - 13, 11, 11), "", "POWERNUM_UNITS");
                }
                else
                {
                    // The always-kept ids can have counts of zero or less; those are drawn as 0.
                    StandardUtil.DrawNumWithStyleName(item.Count>0 ? item.Count : 0, StandardUtil.MakeRect(rect.x, rect.y + rect.height - 13, rect.width - 2, 11), "POWERNUM", 1);
                }             
                
            }

            if (item.ID == 0x00400002)
            {
                m_ptDiamondPos.x = rect.x + (rect.width - 56) / 2;
                m_ptDiamondPos.y = rect.y + (rect.height - 56) / 2;
            }
        }
    }

    //点击包裹
    private void OnClickIcon(BasketItem item)
    {
        if (m_toolsInPackDic.ContainsKey(item.ID))
        {
            if (item.ID == 0x00400002)
            {
            }
        }
    }

    private void _drawToolTips()
    {
        // GUI.tooltip holds the hovered control's tooltip; clearing it after reading stops the
        // same text being reused. Text that does not parse as an int is ignored.
        if (GUI.tooltip != null)
        {
            string tooltip = GUI.tooltip;
            GUI.tooltip = null;
            int key;
            if (Int32.TryParse(tooltip, out key))
            {
                if (m_toolsInPackDic.ContainsKey(key) && m_toolsInPackDic[key].Item != null)
                {
                    BasketItem item = m_toolsInPackDic[key];
                    if (item.ID == 0x00400000)
                    {
                        // Puts the tip 15 px right of and below the cursor; Input.mousePosition
                        // counts y from the bottom while GUI counts from the top, hence
                        // Screen.height minus y.
                        GUI.BeginGroup(StandardUtil.MakeRect(Input.mousePosition.x + 15, Screen.height - Input.mousePosition.y + 15, 270, 85), "", "PACK_TIPS_BACK2");
                        // item.Item is null for items that were not in the catalogue; those items
                        // show no tip.
                        FontRender.DrawText(StandardUtil.MakeRect(69, 6, 133, 19), item.Item.name, m_fontPackTips);
                        // The measured width lets the validity text start 2 px after the count,
                        // however many digits it has.
                        Vector2 size = FontRender.CalcSize(m_iOldYBCount + "枚", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(69, 23, size.x, size.y), m_iOldYBCount + "枚", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(69 + size.x + 2, 23, 153, 14), " 有效时间: " + (m_iYear + 1) + "/1/1", m_fontPackTips);
                        size = FontRender.CalcSize(m_iNewYBCount + "枚", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(69, 40, size.x, size.y), m_iNewYBCount + "枚", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(69 + size.x + 2, 40, 153, 14), " 有效时间: " + (m_iYear + 2) + "/1/1", m_fontPackTips);

                        FontRender.DrawText(StandardUtil.MakeRect(69, 64, 175, 19), item.Item.describe, m_fontPackTips);
                        GUI.EndGroup();
                    }
                    else if (item.ID == 0x00400006)
                    {
                        GUI.BeginGroup(StandardUtil.MakeRect(Input.mousePosition.x + 15, Screen.height - Input.mousePosition.y + 15, 270, 85), "", "PACK_TIPS_BACK2");
                        FontRender.DrawText(StandardUtil.MakeRect(69, 6, 133, 19), item.Item.name, m_fontPackTips);
                        Vector2 size = FontRender.CalcSize(item.Count + "", m_fontPackTips);
						FontRender.DrawText(StandardUtil.MakeRect(69, 23, size.x, size.y), item.Count + "", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(69, 64, 175, 19), item.Item.describe, m_fontPackTips);
                        GUI.EndGroup();
                    }
                    else if (item.ID == 0x00400002 || item.ID == 0x00400005 || item.ID == 0x00400008)
                    {
                        GUI.BeginGroup(StandardUtil.MakeRect(Input.mousePosition.x + 15, Screen.height - Input.mousePosition.y + 15, 248, 88), "", "PACK_TIPS_BACK3");
                        FontRender.DrawText(StandardUtil.MakeRect(69, 8, 133, 19), item.Item.name, m_fontPackTips);
                        Vector2 size = FontRender.CalcSize(item.Count + "", m_fontPackTips);
						FontRender.DrawText(StandardUtil.MakeRect(69, 25, size.x, size.y), item.Count + "", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(72, 42, 170, 14), item.Item.usage, m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(72, 58, 170, 30), item.Item.describe, m_fontPackTips);
                        GUI.EndGroup();
                    }
                    else if (item.ID == 0x00400004)
                    {
                        GUI.BeginGroup(StandardUtil.MakeRect(Input.mousePosition.x + 15, Screen.height - Input.mousePosition.y + 15, 248, 88), "", "PACK_TIPS_BACK3");
                        FontRender.DrawText(StandardUtil.MakeRect(69, 8, 133, 19), item.Item.name, m_fontPackTips);
                        Vector2 size = FontRender.CalcSize(item.Count + "", m_fontPackTips);
						FontRender.DrawText(StandardUtil.MakeRect(69, 25, size.x, size.y), item.Count + "", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(72, 42, 170, 14), item.Item.usage, m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(72, 58, 170, 30), item.Item.describe, m_fontPackTips);
                        GUI.EndGroup();
                    }
                    else if (item.ID == 0x00400003 || item.ID == 0x00400007)
                    {
                        GUI.BeginGroup(StandardUtil.MakeRect(Input.mousePosition.x + 15, Screen.height - Input.mousePosition.y + 15, 248, 88), "", "PACK_TIPS_BACK3");
                        FontRender.DrawText(StandardUtil.MakeRect(69, 8, 133, 19), item.Item.name, m_fontPackTips);
                        Vector2 size = FontRender.CalcSize(item.Count + "", m_fontPackTips);
						FontRender.DrawText(StandardUtil.MakeRect(69, 25, size.x, size.y), item.Count + "", m_fontPackTips);
                        if (item.ID == 0x00400003)
                        {
                            if (item.Status == 0)
                            {
                                // For this id the status picks one of two fixed lines in place of
                                // the catalogue usage text.
                                FontRender.DrawText(StandardUtil.MakeRect(72, 42, 170, 14), "1000点以上可转换为美刀。", m_fontPackTips);
                            }
                            else
                            {
                                FontRender.DrawText(StandardUtil.MakeRect(72, 42, 170, 14), "2000点以上可转换为美刀。", m_fontPackTips);
                            }
                            FontRender.DrawText(StandardUtil.MakeRect(72, 58, 170, 30), item.Item.describe, m_fontPackTips);
                        }
                        else
                        {
                            FontRender.DrawText(StandardUtil.MakeRect(72, 42, 170, 14), item.Item.usage, m_fontPackTips);
                            FontRender.DrawText(StandardUtil.MakeRect(72, 58, 170, 30), item.Item.describe, m_fontPackTips);
                        }
                        GUI.EndGroup();
                    }
                    else
                    {
                        // Default tip for all other ids: name, level limit, description, then the
                        // price or a fixed line when price is zero or below.
                        GUI.BeginGroup(StandardUtil.MakeRect(Input.mousePosition.x + 15, Screen.height - Input.mousePosition.y + 15, 209, 93), "", "PACK_TIPS_BACK");
                        FontRender.DrawText(StandardUtil.MakeRect(73, 5, 133, 19), item.Item.name, m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(73, 21, 133, 19), item.Item.level_limit + " 级", m_fontPackTips);
                        FontRender.DrawText(StandardUtil.MakeRect(73, 39, 133, 35), item.Item.describe, m_fontPackTips);
                        if (item.Item.price > 0)
                            FontRender.DrawText(StandardUtil.MakeRect(73, 72, 133, 19), item.Item.price + " 金豆", m_fontPackTips);
                        else
                            FontRender.DrawText(StandardUtil.MakeRect(73, 72, 133, 19), "不可出售", m_fontPackTips);
                        GUI.EndGroup();
                    }
                }
            }
        }
    }

    private void _drawMoney()
    {
    }

    private void _drawPages()
    {
        // Shows used cells over capacity, such as 5 and 18 either side of a divider.
        StandardUtil.DrawNumWithSingleStyleName(m_toolsInPack.Count, StandardUtil.MakeRect(331, 247, 18, 12), "PACK_CELL_NUM", 1, -1);
        GUI.Label(StandardUtil.MakeRect(349, 245, 9, 15), "", "PACK_CELL_SPLASH");
        StandardUtil.DrawNumWithSingleStyleName(MAX_TOOL_COUNT, StandardUtil.MakeRect(358, 247, 18, 12), "PACK_CELL_NUM", -1, -1);
    }
}
