using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class NewSkinScript : BaseMainUI
{
	
	//--------------变量------------------------------
	private bool m_bLastUpdateIsFullScreen = false;

	/// <summary>
	/// Set by ShowCountDown. It gates both the countdown digit in _drawCountDown and the zoom
	/// animation in _updateClockScale.
	/// </summary>
	private bool m_bShowCountDown = false;

    /// <summary>
    /// ShowHuAnimation sets one of these two flags and clears the other. HideHuEffect clears both
    /// unless the callback name is "hu".
    /// </summary>
    private bool m_bShowHuEffect = false;
    private bool m_bShowZimoEffect = false;

	/// <summary>
	/// Toggled only through ShowWaitDesk, which also starts or stops the repeating _calcTime
	/// invoke.
	/// </summary>
	private bool m_bShowWaitDesk = false;
	private bool m_bShowOtherTingCard = false;
	private bool m_bShowChiCardChooser = false;

	/// <summary>
	/// These stay uninitialised until OnHuAniLoaded receives their textures. Until then, IsInited
	/// is false and ShowHuAnimation ignores requests.
	/// </summary>
	private GUIAnimation m_pAniHuEffect = new GUIAnimation();
	private GUIAnimation m_pAniZimoEffect = new GUIAnimation();
	/// <summary>
	/// Top-left corner of the 341x265 hu animation for each seat. UpdateRect recomputes these from
	/// the screen size.
	/// </summary>
	private Vector2[] m_vcHuAniPos = new Vector2[4];

	/// <summary>
	/// Lazily filled by _getMJFaceTex from the CHI_CHOOSE_FACE style. The atlas is 9 columns by 4
	/// rows.
	/// </summary>
	private Texture m_texCardFace = null;

	private GUIAnimation m_pWaitDeskAni = new GUIAnimation();

	/// <summary>
	/// Ting cards of the other seats, indexed by seat. Slot 1 starts null, SetOtherTingCard rejects
	/// seat 1, and _drawOtherTingCard skips it.
	/// </summary>
	private List<int>[] m_listOtherTingCard = new List<int>[]{new List<int>(), null, new List<int>(), new List<int>()};
	/// <summary>
	/// Chi options in the order passed to SetPossibleChiCard, which drops negative values.
	/// </summary>
	private List<int> m_listCanChiCard = new List<int>();

	/// <summary>
	/// Fixed screen positions of the TING_TAG label per seat, indexed like m_cInfoDlg. UpdateRect
	/// does not change them.
	/// </summary>
	private Rect[] m_rcTingPai = new Rect[]{
		new Rect(65,420,71,42),
		new Rect(750,494,71,42),
		new Rect(815,169,71,42),
		new Rect(280,13,71,42),
	};

	/// <summary>
	/// Mouse position in GUI coordinates, with y flipped so the origin is top-left. Refreshed at
	/// the start of each OnGUI.
	/// </summary>
	private Vector3 m_vcMousePos = new Vector3(0, 0, 0);


	//-------------[
	public static string TABLE_KEY_NAME = "MJ_TABLE_COLOR";

	/// <summary>
	/// Index 0 is the default colour: nothing is loaded for it. Indices 1–4 name bundles under the
	/// level-0 constant path.
	/// </summary>
	public static string[] TABLE_TEX_NAME = new string[]{
		null,
		"table_tex1",
		"table_tex2",
		"table_tex3",
		"table_tex4",
	};

	/// <summary>
	/// Cache of loaded table textures, indexed like TABLE_TEX_NAME. OnCardTexLoaded fills it, and a
	/// non-null entry is applied at once when the user cycles back to that index.
	/// </summary>
	public static Texture[] TABLE_TEX_PTR = new Texture[5];

	/// <summary>
	/// PlayerPrefsRW key that stores the card colour index.
	/// </summary>
	public static string CARD_KEY_NAME = "MJ_CARD_COLOR";

	/// <summary>
	/// Same scheme as TABLE_TEX_NAME, with 7 entries: index 0 is the default and indices 1–6 are
	/// bundles.
	/// </summary>
	public static string[] CARD_TEX_NAME = new string[]{
		null,
		"card_tex1",
		"card_tex2",
		"card_tex3",
		"card_tex4",
		"card_tex5",
		"card_tex6",
	};

	/// <summary>
	/// Card texture cache, indexed like CARD_TEX_NAME and filled by OnCardTexLoaded.
	/// </summary>
	public static Texture[] CARD_TEX_PTR = new Texture[7];

	//--------------]

	private bool m_bLoadingTableTex = false;
	/// <summary>
	/// True from the card-colour request until OnCardTexLoaded answers it. _drawLDButton disables
	/// the card button meanwhile, and m_bLoadingTableTex does the same for the table button.
	/// </summary>
	private bool m_bLoadingCardTex = false;
	/// <summary>
	/// Whether the ActionBack background group is drawn. The Show*Btn methods keep it true while
	/// any of the six action buttons is visible.
	/// </summary>
	private bool m_bShowBacked = false;
	/// <summary>
	/// Set by ShowStartBtn. OnGUI clears it when the start button is clicked.
	/// </summary>
	private bool m_bShowBtnStart = false;

	/// <summary>
	/// Slots of the six action buttons inside the ActionBack group, left to right. _drawActionBar
	/// gives button i the slot 5-i, so Cancel (0) is rightmost and Chi (5) is leftmost.
	/// </summary>
	private static Rect[] m_rcActionRect = new Rect[]{new Rect(10,10,56,58), new Rect(70,10,59,58), new Rect(131,10,59,58), new Rect(192,10,59,58), new Rect(253,10,59,58), new Rect(315,10,59,58)};

	/// <summary>
	/// Instance of the skin bundle created in Start. OnGUI draws nothing while this is null.
	/// </summary>
	[HideInInspector] private GUISkin cGuiSkin = null;

	[HideInInspector]
	public GUISkin m_cMainSkin
	{
		get{ return cGuiSkin;}
		set{ cGuiSkin = value;}
	}

	/// <summary>
	/// Created in Start after the skin exists. OnGUI renders it and tells it whether a MessageBox
	/// is open.
	/// </summary>
	private BottomButtons m_cBottomBtns;


    private bool m_bShowTingChooser = false;
	/// <summary>
	/// When true, OnGUI skips the ting tags and offline flags, and _drawOtherTingCard draws
	/// nothing.
	/// </summary>
	private bool m_bIsMoveCamera = false; //  移动相机比赛信息的标志位
	public void SetIsMoveCamera(bool move) { m_bIsMoveCamera = move; }

	/// <summary>
	/// 是否显示换色提示
	/// </summary>
	private bool m_bShowChangeSkinTips = false;

	/// <summary>
	/// 记录显示自动胡牌选项和选项的开关
	/// </summary>
	public bool m_bShowAutoHu = false;
	/// <summary>
	/// Bound to the BTN_AUTO_HU toggle in OnGUI while m_bShowAutoHu is set. When true,
	/// ShowHuBtn(true) calls MainLogic.OnBtnHu immediately.
	/// </summary>
	public bool m_bAutoHu = false;

	/// <summary>
	/// 添加是否初始化完成后的判断
	/// </summary>
	public bool m_bInited = false;
	/// <summary>
	/// Becomes true in Start right after the skin is instantiated. It stays false if the skin
	/// bundle fails to load.
	/// </summary>
	public bool IsInited() { return m_bInited; }

	//------------变量END-----------------------------

	private static NewSkinScript m_cSkin = null;

	/// <summary>
	/// Returns the instance whose Start ran last. It is null before any Start.
	/// </summary>
	public static NewSkinScript Instance()
	{
		return m_cSkin;
	}

	/// <summary>
	/// 更新rect
	/// </summary>
	public void UpdateRect()
	{
		// Recorded first, so the fullscreen comparison in OnGUI stops triggering once the layout
		// matches the new mode.
		m_bLastUpdateIsFullScreen = Screen.fullScreen;

		// Style names and rects are indexed by seat: 0 left, 1 bottom, 2 right, 3 top.
		string[] pszStyleName = new string[]{"LBUTTON","DBUTTON","RBUTTON","UBUTTON"};
		// Integer screen maths, for example at 1024x768. The left bar is at (-2, (768-363)/2-60 =
		// 142), and the bottom bar at ((1024-964)/2 = 30, 742), 964 wide.
		Rect[] rect =    new Rect[]{
			new Rect((-2),             (Screen.height-363)/2-60,   23,  363),
			new Rect((Screen.width-964)/2,    (Screen.height-26),  964,   26),
			new Rect(Screen.width-23+2,  (Screen.height-363)/2-60,   23,  363),
			new Rect((Screen.width-363)/2,     (              -1),  363,   23),
		};
		for(int i = 0;i < 4;++ i)
		{
			// Each sidebar is restarted before getting its style and rect. Info dialogs that exist
			// are started with ids 10 to 13.
			m_cSidebarDlg[i].OnStart();
			m_cSidebarDlg[i].SetPlayerStyle(pszStyleName[i]);
			m_cSidebarDlg[i].SetRect(rect[i]);
			if(m_cInfoDlg[i] != null){
				m_cInfoDlg[i].OnStart(10+i);
				m_cInfoDlg[i].SetPlayerIndex(i);
			}
		}

		m_cSystemChat.OnStart();
		// Chat window sits at the bottom-left, 74 px above the bottom edge.
		m_cSystemChat.SetWindowRect(StandardUtil.MakeRect(20,Screen.height-74,290,69));

		// Seat 0 is left, 1 bottom, 2 right, 3 top. At 1024x768, seat 1 gets ((1024-341)/2 = 341,
		// 768-265-60 = 443).
		m_vcHuAniPos[0]=new Vector2(  60,    (Screen.height-265)/2        );
		m_vcHuAniPos[1]=new Vector2( (Screen.width-341)/2,    Screen.height-265-60 );
		m_vcHuAniPos[2]=new Vector2( Screen.width-60-341,    (Screen.height-265)/2        );
		m_vcHuAniPos[3]=new Vector2( (Screen.width-341)/2,    60                   );
	}

	//-----------MONO-----------

	public IEnumerator Start()
	{
		// Assigned before the bundle wait, so Instance() returns this object even while the skin
		// is still loading.
		m_cSkin = this;

		IResource res = ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath("newskin"), 0);
		// Polls once per frame until the resource manager marks the skin bundle loaded.
		while(!res.m_bIsLoaded)
		{
			yield return 0;
		}

		// On error, the coroutine ends with the skin still null. OnGUI then draws nothing, and the
		// later setup (bottom buttons, animations, fonts) never runs.
		if(res.m_bIsError)
		{
			MessageBox.Instance().ShowCommonError("0x100002");
			yield break;
		}
		else
		{
			// The skin bundle is marked not cached, unlike the animation and colour bundles, which
			// set m_bCached to true in their callbacks.
			res.m_bCached = false;
			m_cMainSkin = (UnityEngine.GUISkin)Instantiate(res.assetBundle.mainAsset);

            // 添加成功后确认已经初始化完成  
            m_bInited = true;

			UpdateRect();

			m_cBottomBtns = new BottomButtons(this);
			m_dlgCompete.OnStart();

			// Wait-desk animation of 3 frames at 0.33 s each, placed at (367,29) inside the
			// wait-desk group drawn by _drawWaitDesk.
			m_pWaitDeskAni.Init("waitdesk", m_cMainSkin, "WAITDESK_ANI", 3, 1, 0.33f);
			Vector2 v = new Vector2(367,29);
			m_pWaitDeskAni.Start(v, v, 1, true, false, false);

			OnStart();

			// Bold 15 px font used by _drawSelfInfo for the own seat's name, points and level.
			m_fontSelfInfo = FontManager.Instance().CreateOrRetrieveFontRender("simhei",15, FontStyle.Bold, TextAnchor.MiddleLeft,new Color(0.0f,10.0f/255.0f,45.0f/255.0f,1));


			//加载胡动画
			Parameter param = new Parameter();
			param.boolParam1 = false;
			ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath("hp_ani"), param, OnHuAniLoaded, 1);

			param = new Parameter();
			param.boolParam1 = true;
			ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath("zimo_ani"), param, OnHuAniLoaded, 1);

			//-------检测是否需要弹出换色提示

			int tmpIndex = 0;
			// The tip is raised when both reads return false. Because of && short-circuiting, the
			// card key is read only if the table read fails; tmpIndex is not used afterwards.
			if(!PlayerPrefsRW._getCommonIntFile(TABLE_KEY_NAME, ref tmpIndex) && !PlayerPrefsRW._getCommonIntFile(CARD_KEY_NAME, ref tmpIndex)){
				m_bShowChangeSkinTips = true;
            }
		}
	}

	public override BaseClientLogic GetMainLogic(){
		return MainLogic.Instance();
	}

	//----------MONO END---------

	public bool OnHuAniLoaded(IResource res, Parameter param)
	{
		if(res.m_bIsError)
		{
			Logger.Log("loade hu animation failed, zimo=" + param.boolParam1);
		}
		else
		{
			res.m_bCached = true;
			if(param.boolParam1)
			{
				Texture texCardFace = res.assetBundle.mainAsset as Texture;
				if(texCardFace != null)
				{
					// 12 frames in one row at 0.25 s each, so 3 s of animation. HideHuEffect is
					// passed in as the callback.
					m_pAniZimoEffect.Init("zimo", texCardFace, 12, 1, 0.25f, HideHuEffect);
				}
				else
				{
					Logger.Log("loade hu animation failed, convert to texture failed zimo=" + param.boolParam1);
				}
			}
			else
			{
				Texture texCardFace = res.assetBundle.mainAsset as Texture;
				if(texCardFace != null)
				{
					m_pAniHuEffect.Init("hu", texCardFace, 12, 1, 0.25f, HideHuEffect);
				}
				else
				{
					Logger.Log("loade hu animation failed, convert to texture failed zimo=" + param.boolParam1);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// The zimo animation reports "zimo" and so clears both display flags. A call with "hu" leaves
	/// the flags as they are.
	/// </summary>
	public void HideHuEffect(string name)
	{
		if( name!="hu" )
		{
			m_bShowHuEffect = false;
            m_bShowZimoEffect = false;
		}
	}

	/// <summary>
	/// Fetches the face atlas once from the skin and caches it. If the style has no background, it
	/// returns null and tries again on the next call.
	/// </summary>
	Texture _getMJFaceTex()
	{
		if(m_texCardFace == null)
		{
			GUIStyle guiStyle = m_cMainSkin.GetStyle("CHI_CHOOSE_FACE");
			if(guiStyle != null)
				m_texCardFace = guiStyle.normal.background;
		}

		return m_texCardFace;
	}

	//-----------------------各种滑开-------------------------------
	/////////////1号位置，隐藏比如滑动（左滑）
	private void Back0()
	{
		if(m_cInfoDlg[0] != null)
			m_cInfoDlg[0].Back();
	}

	private void Back1()
	{
		if(m_cInfoDlg[1] != null && m_cInfoDlg[1].NeedCheckMouse())
		{
			Logger.Log("SwitchSpecialStatus: Back1");
			m_cInfoDlg[1].Back();
		}
	}

	private void Back2()
	{
		if(m_cInfoDlg[2] != null && m_cInfoDlg[2].NeedCheckMouse())
		{
			Logger.Log("SwitchSpecialStatus: Back2");
			m_cInfoDlg[2].Back();
		}
	}

	private void Back3()
	{
		if(m_cInfoDlg[3] != null && m_cInfoDlg[3].NeedCheckMouse())
		{
			Logger.Log("SwitchSpecialStatus: Back3");
			m_cInfoDlg[3].Back();
		}
	}

	//------------------------RENDER-------------
	public void Update()
	{
		// Per-frame work: info dialogs, the wait animation only while shown, the competition
		// dialog, the base OnUpdate and the clock zoom. Both hu animations are updated whether or
		// not they are visible.
		for(int i = 0;i < 4;++ i)
		{
			if(m_cInfoDlg[i] != null)
				m_cInfoDlg[i].Update();
		}
		if(m_bShowWaitDesk)
			m_pWaitDeskAni.Update();
		m_dlgCompete.OnUpdate();

		OnUpdate();

		_updateClockScale();

		m_pAniHuEffect.Update();
		m_pAniZimoEffect.Update();
	}

	CompeteInfoDlg m_dlgCompete = new CompeteInfoDlg();
	public CompeteInfoDlg GetCompeteInfoDlg(){
		return m_dlgCompete;
	}

	/// <summary>
	/// One dialog per seat. GetPlayerInfoDlg bound-checks the index, and the setters below re-check
	/// for null.
	/// </summary>
	PlayerInfoDlg[] m_cInfoDlg = new PlayerInfoDlg[]{new PlayerInfoDlg(),new PlayerInfoDlg(),new PlayerInfoDlg(),new PlayerInfoDlg()};
	SidebarFloater[] m_cSidebarDlg = new SidebarFloater[]{new SidebarFloater(0), new SidebarFloater(1), new SidebarFloater(2), new SidebarFloater(3)};

	FontRender m_fontSelfInfo;

	/// <summary>
	/// Draws seat 1's name, points and level at fixed offsets above the bottom edge. Nothing is
	/// drawn while the name is null or empty. OnGUI skips seat 1's sidebar, so this is where those
	/// values appear.
	/// </summary>
	private void _drawSelfInfo()
	{
		string szName = m_cSidebarDlg[1].GetPlayerName();
		if(szName != null && szName != string.Empty){
			FontRender.DrawText(new Rect(386,Screen.height-49,180,20), szName, m_fontSelfInfo);
			FontRender.DrawText(new Rect(480,Screen.height-25,80,20), m_cSidebarDlg[1].GetPlayerPoint().ToString(), m_fontSelfInfo);
			FontRender.DrawText(new Rect(376,Screen.height-25,30,20), m_cSidebarDlg[1].GetPlayerLevel().ToString(), m_fontSelfInfo);
		}
	}

	/// <summary>
	/// Returns null for any index outside 0..3.
	/// </summary>
	public PlayerInfoDlg GetPlayerInfoDlg(int i)
	{
		if(i < 0 || i >= m_cInfoDlg.Length)
			return null;
		return m_cInfoDlg[i];
	}

	public Marqueue m_cLtMarq = new Marqueue();
	public Marqueue m_cRtMarq = new Marqueue();
	public TitleScrollWindow m_cSystemChat = new TitleScrollWindow();
	/// <summary>
	/// Offline flag per seat, copied in by SetWeedOutNotice and drawn by OnGUI at fixed positions.
	/// </summary>
	public bool[] m_bOutNum = new bool[]{false,false,false,false};

	#region override base

	//比赛信息
	public override void SetCurRank(int i)
	{
		this.m_dlgCompete.m_iCurrentRank = i;
	}

	public override void SetLeftPlayer(int iCount)
	{
		this.m_dlgCompete.m_iPlayerLeft = iCount;
	}

	public override void SetCurBasePoint(int point){
		m_dlgCompete.m_iHigherPoint = point;
	}

	#endregion

	/// <summary>
	/// Looks up the AccountDlg component on this GameObject. The result is null when there is none.
	/// </summary>
	public AccountDlg GetAccountDlg(){
		return GetComponent<AccountDlg>();
	}

    public void ShowStartBtn(bool bShow)
    {
        m_bShowBtnStart = bShow;
    }

	/// <summary>
	/// Chi uses slot 5. Showing any button turns the background on. Hiding one rescans all six
	/// slots, so the background stays while others are visible: with Peng and Chi shown,
	/// ShowChiBtn(false) still finds slot 4 and keeps m_bShowBacked true.
	/// </summary>
	public void ShowChiBtn(bool bShow)
	{
		m_bBtnShow[5]=bShow;	
		if(bShow && !m_bShowBacked)
			m_bShowBacked = true;
		else if(!bShow)
		{
			bool bHasShow = false;
            for(int i = 0;i < 6;++ i)
            {
                if( m_bBtnShow[i] )
                {
                    bHasShow = true;
                    break;
                }
            }
            m_bShowBacked = bHasShow;
        }
	}

	/// <summary>
	/// Same show/hide bookkeeping as ShowChiBtn, for slot 4.
	/// </summary>
	public void ShowPengBtn(bool bShow)
	{
		m_bBtnShow[4]=bShow;	
		if(bShow && !m_bShowBacked)
			m_bShowBacked = true;
		else if(!bShow)
		{
            bool bHasShow = false;
            for(int i = 0;i < 6;++ i)
            {
                if( m_bBtnShow[i] )
                {
                    bHasShow = true;
                    break;
                }
            }
            m_bShowBacked = bHasShow;
        }
	}

	/// <summary>
	/// Same bookkeeping for slot 3.
	/// </summary>
	public void ShowGangBtn(bool bShow)
	{
		m_bBtnShow[3]=bShow;
		if(bShow && !m_bShowBacked)
			m_bShowBacked = true;
		else if(!bShow)
		{
			bool bHasShow = false;
            for(int i = 0;i < 6;++ i)
            {
                if( m_bBtnShow[i] )
                {
                    bHasShow = true;
                    break;
                }
            }
            m_bShowBacked = bHasShow;
        }
	}

	/// <summary>
	/// Same bookkeeping for slot 2.
	/// </summary>
	public void ShowTingBtn(bool bShow)
	{
		m_bBtnShow[2]=bShow;
		if(bShow && !m_bShowBacked)
			m_bShowBacked = true;
		else if(!bShow)
		{
			bool bHasShow = false;
            for(int i = 0;i < 6;++ i)
            {
                if( m_bBtnShow[i] )
                {
                    bHasShow = true;
                    break;
                }
            }
            m_bShowBacked = bHasShow;
        }
	}

	/// <summary>
	/// Same bookkeeping for slot 1. With auto-hu on, showing the button immediately calls OnBtnHu,
	/// after the flags are updated.
	/// </summary>
	public void ShowHuBtn(bool bShow)
	{
		m_bBtnShow[1]=bShow;
		if(bShow && !m_bShowBacked)
			m_bShowBacked = true;
		else if(!bShow)
		{
			bool bHasShow = false;
            for(int i = 0;i < 6;++ i)
            {
                if( m_bBtnShow[i] )
                {
                    bHasShow = true;
                    break;
                }
            }
            m_bShowBacked = bHasShow;
        }

		if(m_bAutoHu && bShow)
		{
			MainLogic.Instance().OnBtnHu();
		}
	}

	/// <summary>
	/// Same bookkeeping for slot 0.
	/// </summary>
	public void ShowCancelBtn(bool bShow)
	{
		m_bBtnShow[0]=bShow;
		if(bShow && !m_bShowBacked)
			m_bShowBacked = true;
		else if(!bShow)
		{
			bool bHasShow = false;
            for(int i = 0;i < 6;++ i)
            {
                if( m_bBtnShow[i] )
                {
                    bHasShow = true;
                    break;
                }
            }
            m_bShowBacked = bHasShow;
        }
	}

	/// <summary>
	/// Ignores seats outside 0..3, and ignores the request if that animation's texture has not
	/// loaded yet. Otherwise it stops the animation and restarts it at the seat's position, so a
	/// repeated call replays it from the start. Only one of the two effects stays visible.
	/// </summary>
	public void ShowHuAnimation(int playerindex, bool bZimo)
	{
		if(playerindex < 0 || playerindex >= 4)
			return;

		if( bZimo )
		{
			if(m_pAniZimoEffect.IsInited())
			{
				m_pAniZimoEffect.Stop(false);
				m_pAniZimoEffect.Start(m_vcHuAniPos[playerindex], m_vcHuAniPos[playerindex], 1, false, true, false);
				m_bShowZimoEffect = true;
				m_bShowHuEffect = false;
			}
		}
		else
		{
			if(m_pAniHuEffect.IsInited())
			{
				m_pAniHuEffect.Stop(false);
				m_pAniHuEffect.Start(m_vcHuAniPos[playerindex], m_vcHuAniPos[playerindex], 1, false, true, false);
				m_bShowZimoEffect = false;
				m_bShowHuEffect = true;
			}
		}
	}

	//头像
	public void SetPlayerAchieve(int i, string honor){
		if(i < 0 || i >= 4)
			return;
		if(m_cInfoDlg[i] != null)
			m_cInfoDlg[i].SetPlayerAchieve(honor);
	}

	/// <summary>
	/// The sidebar is updated unchecked because all four exist. The info dialog is null-checked.
	/// </summary>
	public void SetPlayerPoint(int i, int iPoint)
	{
		if(i < 0 || i >= 4)
			return;

		m_cSidebarDlg[i].SetPlayerPoint(iPoint);
		
		if(m_cInfoDlg[i] != null)
			m_cInfoDlg[i].SetPlayerPoint(iPoint);
	}

	/// <summary>
	/// Same pattern as SetPlayerPoint, for the level.
	/// </summary>
	public void SetPlayerLevel(int i, int level){
		if(i < 0 || i >= 4)
			return;

		m_cSidebarDlg[i].SetPlayerLevel(level);
		
		if(m_cInfoDlg[i] != null)
			m_cInfoDlg[i].SetPlayerLevel(level);
	}

	/// <summary>
	/// The level text goes to SetPlayerTreasure on the info dialog; the sidebar is left untouched.
	/// </summary>
	public void SetPlayerMoneyLevel(int i, string level) {
		if(i < 0 || i >= 4)
			return;
		
		if(m_cInfoDlg[i] != null)
			m_cInfoDlg[i].SetPlayerTreasure(level);
	}
	
	/// <summary>
	/// Only seat 1 keeps the name passed in. For other seats, the sidebar gets a fixed placeholder
	/// text and the info dialog gets MainLogic.PLAYER_NAME for that seat.
	/// </summary>
	public void SetPlayerName(int i, string name)
	{
		if(i < 0 || i >= 4)
			return;

		if(i != 1)
		{
			name = "防作弊隐藏昵称";
		}

		m_cSidebarDlg[i].SetPlayerName(name);

		if(i != 1)
		{
			name = MainLogic.PLAYER_NAME[i];
		}

		if(m_cInfoDlg[i] != null)
			m_cInfoDlg[i].SetPlayerName(name);
	}


    //显示排序
    public void ShowBtnSort(bool bShow)
    {
    }

	//弹幕
	public void AddChat(string str, int i)
	{
		m_cSystemChat.AddText(str, i);
	}

	public void ClearChat()
	{
		m_cSystemChat.Clear();
	}


	//-----------------------------------------------

	public void OnBtnFace()
	{
		MJFaceDlg cFaceDlg = MJFaceDlg.Instance();
		if(cFaceDlg != null)
		{
			if( !cFaceDlg.IsVisible() )
				ShowCommonDlg(null);
			cFaceDlg.ToggleShow();
		}

        SoundController.Instance().PlayEffect("esound/effect/num_count");
	}

	/// <summary>
	/// Opens the pack dialog and closes the face dialog if it is visible. OnBtnCenter and OnBtnSys
	/// follow the same pattern with their own dialogs.
	/// </summary>
	public void OnBtnPack()
	{
		ShowCommonDlg(m_cPackDlg);
		MJFaceDlg cFaceDlg = MJFaceDlg.Instance();
		if(cFaceDlg != null && cFaceDlg.IsVisible())
		{
			cFaceDlg.ToggleShow();
		}

        SoundController.Instance().PlayEffect("esound/effect/num_count");
	}
	
	public void OnBtnCenter()
	{
		ShowCommonDlg(m_cRoleDlg);
		MJFaceDlg cFaceDlg = MJFaceDlg.Instance();
		if(cFaceDlg != null && cFaceDlg.IsVisible())
		{
			cFaceDlg.ToggleShow();
		}

        SoundController.Instance().PlayEffect("esound/effect/num_count");
	}
	
	public void OnBtnSys()
	{
		ShowCommonDlg(m_cSysDlg);
		MJFaceDlg cFaceDlg = MJFaceDlg.Instance();
		if(cFaceDlg != null && cFaceDlg.IsVisible())
		{
			cFaceDlg.ToggleShow();
		}

        SoundController.Instance().PlayEffect("esound/effect/num_count");
	}

	


	/// <summary>
	/// Parallel lists set by SetTingCard: entry i of the count list is drawn over card i.
	/// </summary>
	List<int> m_listTingCard = new List<int>();
	List<int> m_listTingCardCount = new List<int>();
	/// <summary>
	/// Last "sound" tooltip seen over the action bar. A new value is recorded only when the hovered
	/// button changes.
	/// </summary>
	string m_strLastSound = string.Empty;


	#region 辅助funcs

	/// <summary>
	/// Clock value from SetClockCount, and the seat passed to ShowCountDown. The digit is drawn
	/// only for values 1 to 3 on seat 1.
	/// </summary>
	int m_iClockCount = -1;
	int m_iCurPlayer = -1;

	/// <summary>
	/// Returns early when the state is unchanged, which keeps a second InvokeRepeating from
	/// stacking. _calcTime first runs 1 s after showing, then every second.
	/// </summary>
	public void ShowWaitDesk(bool bShow)
	{
		if(bShow == m_bShowWaitDesk)
			return;
		m_bShowWaitDesk = bShow;
		if(m_bShowWaitDesk)
			InvokeRepeating("_calcTime", 1, 1);
		else
			CancelInvoke("_calcTime");
	}

	/// <summary>
	/// Centres a 472x72 panel 30 px above screen centre. The animation and the elapsed time are
	/// drawn in that group's local coordinates.
	/// </summary>
	void _drawWaitDesk()
	{
		if(m_bShowWaitDesk)
		{
			GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 472) / 2f, (Screen.height - 72) / 2f-30, 472, 72), string.Empty);
			GUI.Label(StandardUtil.MakeRect(0, 0, 472, 72), string.Empty, "WAITDESK_BACK");
			m_pWaitDeskAni.OnGUI();
			_drawTime(m_vecTime);
			GUI.EndGroup();
		}
	}

	private int m_iHour=0, m_iMinu=0, m_iSec=0;
	/// <summary>
	/// Elapsed seconds since the competition start time, clamped at zero, split into h/m/s. For
	/// example, 3725 s gives 1 h, (3725-3600)/60 = 2 m and 5 s.
	/// </summary>
	void _calcTime()
	{
		int iCountSec = (int)(Time.realtimeSinceStartup - MainLogic.Instance().GetCompeteStartTime());
		if(iCountSec < 0) iCountSec = 0;
		m_iHour = iCountSec / 3600;
		m_iMinu = (iCountSec - m_iHour * 3600) / 60;
		m_iSec = iCountSec - m_iHour * 3600 - m_iMinu * 60;
	}

	/// <summary>
	/// Offset of the time strip inside the wait-desk panel.
	/// </summary>
	Vector2 m_vecTime = new Vector2(111, 46);
	/// <summary>
	/// Draws hours, minutes and seconds as three numbers at fixed x positions inside a 240x17
	/// strip.
	/// </summary>
	void _drawTime(Vector2 v)
	{
		Rect rcTimeContain = StandardUtil.MakeRect(v.x, v.y, 240, 17);
		GUI.BeginGroup(rcTimeContain, string.Empty, "WAITDESK_TIME_BACK");

		Rect rcNum = StandardUtil.MakeRect(91, 1, 20, 15);
		StandardUtil.DrawNumWithSingleStyleName(m_iHour, rcNum, "WAITDESK_TIME_NUM", 0);
		rcNum = StandardUtil.MakeRect(146, 1, 20, 15);
		StandardUtil.DrawNumWithSingleStyleName(m_iMinu, rcNum, "WAITDESK_TIME_NUM", 0);
		rcNum = StandardUtil.MakeRect(193, 1, 20, 15);
		StandardUtil.DrawNumWithSingleStyleName(m_iSec, rcNum, "WAITDESK_TIME_NUM", 0);

		GUI.EndGroup();
	}

	void _drawCountDown()
	{
		// Needs a logic object, the countdown flag, a clock value from 1 to 3 and the current seat
		// being 1.
		if(m_cMainLogic != null && m_bShowCountDown && m_iClockCount <= 3 && m_iClockCount > 0
			&& m_iCurPlayer == 1)
		{
			// The two branches differ only in height. The clock is drawn 60 px lower when the
			// special player reported by MainLogic is not seat 1.
			if (MainLogic.Instance().GetCurSpecialPlayer() == 1)
			{
				Rect gui_rc = new Rect(Screen.width - 40*m_fClockScale/2 - 192, Screen.height - 54*m_fClockScale/2 - 274, 40*m_fClockScale, 54*m_fClockScale);
				// COUNTDOWN_NEW holds 10 digit frames side by side. The group clips to one frame,
				// and the label is shifted left by count frames. For example, a 400 px strip at
				// scale 1 gives 40 px frames, and a count of 3 puts the label at -120 so frame 3
				// shows.
				float width = GUI.skin.GetStyle("COUNTDOWN_NEW").normal.background.width/10f*m_fClockScale;
				float height = GUI.skin.GetStyle("COUNTDOWN_NEW").normal.background.height*m_fClockScale;
				float y=gui_rc.y+(gui_rc.height-height)/2;
				float x=gui_rc.x+(-width)/2;
				GUI.BeginGroup(StandardUtil.MakeRect(x, y, width, height), string.Empty);
				GUI.Label(StandardUtil.MakeRect(-m_iClockCount*width, 0, width*10, height), string.Empty, "COUNTDOWN_NEW");
				GUI.EndGroup();
			}
			else
			{
				Rect gui_rc = new Rect(Screen.width - 40*m_fClockScale/2 - 192, Screen.height - 54*m_fClockScale/2 - 274+60, 40*m_fClockScale, 54*m_fClockScale);
				float width = GUI.skin.GetStyle("COUNTDOWN_NEW").normal.background.width/10f*m_fClockScale;
				float height = GUI.skin.GetStyle("COUNTDOWN_NEW").normal.background.height*m_fClockScale;
				float y=gui_rc.y+(gui_rc.height-height)/2;
				float x=gui_rc.x+(-width)/2;
				GUI.BeginGroup(StandardUtil.MakeRect(x, y, width, height), string.Empty);
				GUI.Label(StandardUtil.MakeRect(-m_iClockCount*width, 0, width*10, height), string.Empty, "COUNTDOWN_NEW");
				GUI.EndGroup();
			}
		}
	}

	/// <summary>
	/// m_fClockScale zooms from 0.2 to 1.0. m_fLastScale holds the Time.time of the last zoom step,
	/// not a scale.
	/// </summary>
	float m_fClockScale = 1.0f;
	float m_fLastScale = 0.0f;

	public void ShowCountDown(bool bShow, int i)
	{
		m_bShowCountDown = bShow;
		m_iCurPlayer = i;
	}

	/// <summary>
	/// Each new clock value restarts the zoom at 0.2.
	/// </summary>
	public void SetClockCount(int clock)
	{
		m_iClockCount = clock;
		m_fClockScale = 0.2f;
		m_fLastScale = Time.time;
	}

	/// <summary>
	/// Adds 0.04 at most every 0.025 s and caps at 1.0. Going from 0.2 to 1.0 takes about 20 steps,
	/// so at least half a second.
	/// </summary>
	private void _updateClockScale()
	{
		if(m_bShowCountDown && Time.time - m_fLastScale >= 0.025f)
		{
			m_fLastScale = Time.time;
			m_fClockScale += 0.04f;
			if(m_fClockScale >= 1.0f)
			{
				m_fClockScale = 1.0f;
			}
		}
	}

	public void ShowTingCardChooser(bool bShow)
	{
		m_bShowTingChooser = bShow;
	}

	/// <summary>
	/// Stores the caller's list references without copying them, so later changes the caller makes
	/// show up in the chooser.
	/// </summary>
	public void SetTingCard(List<int> cards, List<int> count)
	{
		m_listTingCard = cards;
		m_listTingCardCount = count;
	}

	/// <summary>
	/// Face tiles are the atlas width / 9 by height / 4. The count list must be at least as long as
	/// the card list.
	/// </summary>
	void _drawTingCardChooser()
    {
        if( !m_bShowTingChooser )
            return;
		if(m_listTingCard == null)
			return;

        Texture texFace = _getMJFaceTex();
        if( texFace == null )
            return;
		
		float fCardWidth = 0;
		float fCardHeight = 0;
		if( texFace != null )
		{
			fCardWidth = texFace.width / 9.0f;
			fCardHeight = texFace.height / 4.0f;
		}

        // The group is 843 wide and the background is drawn 50 px into it. Cards are centred on
        // 421.5, which is the background's centre.
        GUI.BeginGroup(StandardUtil.MakeRect((Screen.width-743)/2, Screen.height-117-184, 843, 184), string.Empty);
		GUI.Label(StandardUtil.MakeRect(50, 0, 743, 184), string.Empty, "TING_CHOOSE_BACK"); 
		int iConstSplit = 15;
		// Centres n cards with 15 px gaps. With 50 px tiles and 3 cards: (843-150-30)/2 = 331.5,
		// and cards start at 331.5, 396.5 and 461.5.
		float fBegin = (843-m_listTingCard.Count*fCardWidth-(m_listTingCard.Count-1)*iConstSplit)/2;
		float fSub = 59;
		for(int i = 0;i < m_listTingCard.Count;++ i)
		{
			// The low 4 bits minus one give the atlas column, and bits 4–7 give the row. For
			// example, 0x23 is column 2, row 2.
			int nFaceX = (m_listTingCard[i]&0xf)-1;
			int nFaceY = (m_listTingCard[i]&0xf0)>>4;
			StandardUtil.DrawTexture(texFace, StandardUtil.MakeRect(fCardWidth*nFaceX, fCardHeight*nFaceY, fCardWidth, fCardHeight), 
				StandardUtil.MakeRect2(fBegin+(iConstSplit+fCardWidth)*i, fSub, fCardWidth, fCardHeight));

			// The count is drawn in a 22 px strip over the top of its card.
			StandardUtil.DrawNumWithSingleStyleName(m_listTingCardCount[i],
				StandardUtil.MakeRect(fBegin+(iConstSplit+fCardWidth)*i, fSub, fCardWidth, 22),
				"TING_CHOOSE_NUM");
		}
        GUI.EndGroup();
    }

    public void ShowChiCardChooser(bool bShow)
    {
        m_bShowChiCardChooser = bShow;
    }
    /// <summary>
    /// Clears the old options first. Negative arguments are skipped, so the list holds 0 to 3 cards
    /// in argument order.
    /// </summary>
    public void SetPossibleChiCard(int card0, int card1, int card2)
    {
        m_listCanChiCard.Clear();
        if( card0 >= 0 )
        {
			m_listCanChiCard.Add(card0);
        }
        if( card1 >= 0 )
        {
			m_listCanChiCard.Add(card1);
        }
        if( card2 >= 0 )
        {
			m_listCanChiCard.Add(card2);
        }
    }

    void _drawChiCardChooser()
    {
        if( !m_bShowChiCardChooser )
            return;

		// The hint label sits directly above the 117 px high chooser background.
		GUI.Label(StandardUtil.MakeRect((Screen.width-234)/2, Screen.height-128-140-49, 234, 49), string.Empty, "CHI_CHOOSE_TIPS");
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width-811)/2, Screen.height-128-140, 811, 117), string.Empty, "CHI_CHOOSE_BACK"); 

        int iConstSplit = 15;
        // Integer centring of n buttons 206 wide with 15 px gaps: n = 2 gives (811-412-15)/2 =
        // 192, and n = 3 gives 163/2 = 81.
        int h_pos = (811-m_listCanChiCard.Count*206-(m_listCanChiCard.Count-1)*iConstSplit)/2;
        int v_pos = 5;

        Texture texFace = _getMJFaceTex();
		float fCardWidth = 0;
		float fCardHeight = 0;
		if( texFace != null )
		{
			fCardWidth = texFace.width / 9.0f;
			fCardHeight = texFace.height / 4.0f;
		}
        for(int i = 0;i < m_listCanChiCard.Count;++ i)
        {
			GUI.BeginGroup(StandardUtil.MakeRect(h_pos+(iConstSplit+206)*i, v_pos, 206, 104), string.Empty);
            // A click commits the option through OnChiStatusMouse with true and hides the chooser.
            // The tooltip carries the option index for hover handling.
            if(GUI.Button(StandardUtil.MakeRect(0, 0, 206, 104),
                new GUIContent(string.Empty, i.ToString()),
                "CHI_CHOOSE_BTN"))
            {
				((MainLogic)m_cMainLogic).OnChiStatusMouse(m_listCanChiCard[i], true);
                m_bShowChiCardChooser = false;
            }
            if( texFace != null )
            {
                int nFaceX = (m_listCanChiCard[i]&0xf)-1;
                int nFaceY = (m_listCanChiCard[i]&0xf0)>>4;
				// Each option shows three consecutive atlas columns in one row, starting at the
				// option's card, spaced 2 px apart.
				StandardUtil.DrawTexture(texFace, StandardUtil.MakeRect(fCardWidth*nFaceX, fCardHeight*nFaceY, fCardWidth, fCardHeight), 
					StandardUtil.MakeRect2(17+0*(fCardWidth+2), 17, fCardWidth, fCardHeight));
				StandardUtil.DrawTexture(texFace, StandardUtil.MakeRect(fCardWidth*(nFaceX+1), fCardHeight*nFaceY, fCardWidth, fCardHeight), 
					StandardUtil.MakeRect2(17+1*(fCardWidth+2), 17, fCardWidth, fCardHeight));
				StandardUtil.DrawTexture(texFace, StandardUtil.MakeRect(fCardWidth*(nFaceX+2), fCardHeight*nFaceY, fCardWidth, fCardHeight), 
					StandardUtil.MakeRect2(17+2*(fCardWidth+2), 17, fCardWidth, fCardHeight));
            }

			GUI.EndGroup();
        }
		// Hovering calls OnChiStatusMouse with false on each GUI pass. The tooltip is then cleared
		// so that later controls do not pick it up.
		if( GUI.tooltip != null )
		{
			int index;
			if( int.TryParse(GUI.tooltip, out index) && index >= 0 && index < m_listCanChiCard.Count )
			{
				((MainLogic)m_cMainLogic).OnChiStatusMouse(m_listCanChiCard[index], false);
			}
			GUI.tooltip = null;
		}

        GUI.EndGroup();
    }

    /// <summary>
    /// The background group is opened and closed under m_bShowBacked, so the button rects are
    /// relative to it while it is shown.
    /// </summary>
    void _drawActionBar()
    {
		if(m_bShowBacked)
		{
			GUI.BeginGroup(StandardUtil.MakeRect(Screen.width-388, Screen.height-238, 380, 79), string.Empty, "ActionBack");
		}
		bool bClicked = false;
		for(int i = 0;i < 6;++ i)
		{
			// Button i uses the slot 5-i and the style i. The click is ignored while a MessageBox
			// is open, though the button is still drawn.
			if(m_bBtnShow[i] && GUI.Button(m_rcActionRect[5-i], new GUIContent(string.Empty, "sound"+i), m_bBtnStyle[i]) && !MessageBox.IsShow())
			{
				bClicked = true;
				switch(i)
				{
					case 0: //取消按钮
						((MainLogic)m_cMainLogic).OnBtnCancel();
						break;
					case 1:
						((MainLogic)m_cMainLogic).OnBtnHu();
						break;
					case 2:
						((MainLogic)m_cMainLogic).OnBtnTing();
						break;
					case 3:
						((MainLogic)m_cMainLogic).OnBtnGang();
						break;
					case 4:
						((MainLogic)m_cMainLogic).OnBtnPeng();
						break;
					case 5:
						((MainLogic)m_cMainLogic).OnBtnChi();
						break;
				}
			}
		}
        // A click hides the background. Otherwise, a changed "sound" tooltip over the bar is
        // recorded and cleared; "sound0" to "sound5" are 6 characters long, which passes the
        // length check.
        if( m_bShowBacked )
        {
            if( bClicked )
            {
                m_bShowBacked = false;
            }
            else if( GUI.tooltip != null && GUI.tooltip.Length > 5 && GUI.tooltip.Substring(0, 5) == "sound" && m_strLastSound != GUI.tooltip )
            {
                m_strLastSound = GUI.tooltip;

                GUI.tooltip = null;
            }
			GUI.EndGroup();
        }
	}

    /// <summary>
    /// Style names are indexed like m_bBtnShow: 0 cancel, 1 hu, 2 ting, 3 gang, 4 peng, 5 chi.
    /// </summary>
    private string[] m_bBtnStyle = new string[]{"BTNCANCEL", "BTNHU", "BTNTING", "BTNGANG", "BTNPENG", "BTNCHI"};
    private bool[] m_bBtnShow = new bool[6];
    public void ShowOtherTingCard(bool show)
    {
        m_bShowOtherTingCard = show;
    }
    /// <summary>
    /// Accepts seats 0, 2 and 3 only, and stores the caller's list reference.
    /// </summary>
    public void SetOtherTingCard(int playerindex, List<int> card)
    {
        if(playerindex < 0 || playerindex >= 4 || playerindex == 1)
            return;
        m_listOtherTingCard[playerindex] = card;
    }
    void _drawOtherTingCard()
    {
		if(m_bIsMoveCamera) return;

        if( !m_bShowOtherTingCard )
            return;
        for(int i = 0;i < 4;++ i)
        {
            if( i == 1 )
                continue;
            _drawOtherTingCardInternal(i);
        }
    }
    /// <summary>
    /// Cards are drawn at 1/1.6 scale. With 50 px tiles and 4 cards, middle_dis = 51*4/1.6 = 127.5,
    /// and the panel is 12 + 127.5 + 12 wide with 32.25 px steps.
    /// </summary>
    void _drawOtherTingCardInternal(int playerindex)
    {
        if(playerindex < 0 || playerindex >= 4)
            return;
        if(m_listOtherTingCard[playerindex] == null)
            return;
        if( m_listOtherTingCard[playerindex].Count == 0 )
            return;

        Texture texFace = _getMJFaceTex();
        if( texFace == null )
            return;
        
		float fCardWidth = 0;
		float fCardHeight = 0;
		if( texFace != null )
		{
			fCardWidth = texFace.width / 9.0f;
			fCardHeight = texFace.height / 4.0f;
		}
        float middle_dis = (fCardWidth+1.0f)*m_listOtherTingCard[playerindex].Count/1.6f;

        Vector2 v;
        v = new Vector2();
        // Seat 0 sits 120 px from the left and seat 2 is right-aligned 120 px from the right edge,
        // both 40 px above vertical centre. Seat 3 is centred 120 px from the top.
        if(playerindex == 0 || playerindex == 2)
        {
            if(playerindex == 0)
                v.x = 120;
            else
                v.x = Screen.width-120-24-middle_dis;
            v.y = (Screen.height-89)/2-40;
        }
        else
        {
            v.x = (Screen.width-24-middle_dis)/2;
            if(playerindex == 1)
                v.y = Screen.height-25-89;
            else
                v.y = 120;
        }

        GUI.BeginGroup(StandardUtil.MakeRect(v.x, v.y, 24+middle_dis, 89), string.Empty);
		// A three-part frame: fixed 12 px caps around a centre stretched to middle_dis, with the
		// tag centred on top.
		GUI.Label(StandardUtil.MakeRect(0, 0, 12, 89), string.Empty, "OTHER_TING_LEFT");
		GUI.Label(StandardUtil.MakeRect(12, 0, middle_dis, 89), string.Empty, "OTHER_TING_CENTER");
		GUI.Label(StandardUtil.MakeRect(12+middle_dis, 0, 12, 89), string.Empty, "OTHER_TING_RIGHT");
        GUI.Label(StandardUtil.MakeRect(12+(middle_dis-59)/2, 3, 59, 24), string.Empty, "OTHER_TING_TAG");

        float v_begin = 12;
        float v_sub = 32;
        for(int i = 0;i < m_listOtherTingCard[playerindex].Count;++ i)
        {
            int nFaceX = (m_listOtherTingCard[playerindex][i]&0xf)-1;
            int nFaceY = (m_listOtherTingCard[playerindex][i]&0xf0)>>4;
			StandardUtil.DrawTexture(texFace, StandardUtil.MakeRect(fCardWidth*nFaceX, fCardHeight*nFaceY, fCardWidth, fCardHeight), 
				StandardUtil.MakeRect2(v_begin+(1.0f+fCardWidth/1.6f)*i, v_sub, fCardWidth/1.6f, fCardHeight/1.6f));
        }

        GUI.EndGroup();
    }
	#endregion

	/// <summary>
	/// Gates the Render of each seat's info dialog in OnGUI.
	/// </summary>
	private bool[] m_bPlayerExist = new bool[4]{false,false,false,false};
    /// <summary>
    /// 设置玩家状态
    /// </summary>
    /// <param name="i"></param>
    /// <param name="exist"></param>
    public void SetPlayerExist(int i, bool exist)
    {
		if(i < 0 || i > 4)
			return;
		m_bPlayerExist[i] = exist;
		if (m_cSidebarDlg[i] != null)
		{
			m_cSidebarDlg[i].SetPlayerExist(exist);
		}
    }

	/// <summary>
	/// 设置玩家性别
	/// </summary>
	/// <param name="i"></param>
	/// <param name="boy"></param>
    public void SetIsBoy(int i, bool boy)
    {
		if(i < 0 || i > 4)
			return;
    }

	// 弃权说明
	public void SetWeedOutNotice(bool[] bOut)
	{
		for (int i = 0; i < 4; i++)
		{
			m_bOutNum[i] = bOut[i];
		}
	}

	#region 纹理切换
	/// <summary>
	/// Cycles the table colour modulo 5, so a stored 4 wraps to 0, the default. A stored value
	/// below 0 or above the array length resets to 0. When the read returns false, the current
	/// value is advanced the same way and saved.
	/// </summary>
	public void OnBtnChangeTableColor()
	{
		m_bShowChangeSkinTips = false;

		int iCurUsingIndex = 0;
		if(PlayerPrefsRW._getCommonIntFile(TABLE_KEY_NAME, ref iCurUsingIndex))
		{
			if(iCurUsingIndex < 0 || iCurUsingIndex > TABLE_TEX_PTR.Length)
				iCurUsingIndex = 0;
			else
				iCurUsingIndex = (iCurUsingIndex+1)%TABLE_TEX_PTR.Length;
			PlayerPrefsRW._setCommonIntFile(TABLE_KEY_NAME, iCurUsingIndex);
		}
		else
		{
			iCurUsingIndex = (iCurUsingIndex+1)%TABLE_TEX_PTR.Length;
			PlayerPrefsRW._setCommonIntFile(TABLE_KEY_NAME, iCurUsingIndex);
		}

		// A cached texture is applied at once. For a non-zero index, the bundle is requested
		// again, and OnCardTexLoaded applies it and refreshes the cache.
		if(TABLE_TEX_PTR[iCurUsingIndex] != null)
		{
			MainLogic.Instance().SetTableTex(TABLE_TEX_PTR[iCurUsingIndex]);
			
		}

		if(iCurUsingIndex != 0)
		{
			Parameter param = new Parameter();
			param.boolParam1 = false;
			param.intParam1 = iCurUsingIndex;
            // Disables the table button in _drawLDButton until OnCardTexLoaded clears this flag.
            m_bLoadingTableTex = true;
			ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath(TABLE_TEX_NAME[iCurUsingIndex]), param, OnCardTexLoaded, 0 ,true);
			
		}


		// Each press restarts a 2 s timer, so a burst of presses ends in a single
		// PlayerPrefsRW.Save.
		if(IsInvoking("DelaySaveConfig")){
			CancelInvoke("DelaySaveConfig");
		}
		Invoke("DelaySaveConfig",2);
	}
	public void HideChangeSkinTips(){
		m_bShowChangeSkinTips = false;
	}

	/// <summary>
	/// Same flow as OnBtnChangeTableColor, cycling modulo 7 over the card textures with boolParam1
	/// set to true.
	/// </summary>
	public void OnBtnChangeCardColor()
	{
		m_bShowChangeSkinTips = false;

		int iCurUsingIndex = 0;
		if(PlayerPrefsRW._getCommonIntFile(CARD_KEY_NAME, ref iCurUsingIndex))
		{
			if(iCurUsingIndex < 0 || iCurUsingIndex > CARD_TEX_PTR.Length)
				iCurUsingIndex = 0;
			else
				iCurUsingIndex = (iCurUsingIndex+1)%CARD_TEX_PTR.Length;
			PlayerPrefsRW._setCommonIntFile(CARD_KEY_NAME, iCurUsingIndex);
		}
		else
		{
			iCurUsingIndex = (iCurUsingIndex+1)%CARD_TEX_PTR.Length;
			PlayerPrefsRW._setCommonIntFile(CARD_KEY_NAME, iCurUsingIndex);
		}

		if(CARD_TEX_PTR[iCurUsingIndex] != null)
		{
			MainLogic.Instance().SetCardTex(CARD_TEX_PTR[iCurUsingIndex]);

		}

		if(iCurUsingIndex != 0)
		{
			Parameter param = new Parameter();
			param.boolParam1 = true;
			param.intParam1 = iCurUsingIndex;
            m_bLoadingCardTex = true;
			ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath(CARD_TEX_NAME[iCurUsingIndex]), param, OnCardTexLoaded, 0, true);
		}

		if(IsInvoking("DelaySaveConfig")){
			CancelInvoke("DelaySaveConfig");
		}
		Invoke("DelaySaveConfig",2);
		
	}

	private void DelaySaveConfig()
	{
		PlayerPrefsRW.Save();
	}

	/// <summary>
	/// Shared by both colour loads: boolParam1 selects card (true) or table (false), and intParam1
	/// is the colour index. Every path clears the matching loading flag, so the button re-enables
	/// even on failure.
	/// </summary>
	private bool OnCardTexLoaded(IResource res, Parameter param)
	{
		if(res.m_bIsError)
		{
			if(param.boolParam1)
            {
                m_bLoadingCardTex = false;
				Logger.Log("load card tex failed index=" + param.intParam1);
            }
			else
            {
                m_bLoadingTableTex = false;
				Logger.Log("load table tex failed index=" + param.intParam1);
            }
		}
		else
		{
			res.m_bCached = true;
			Texture texFaceTex = res.assetBundle.mainAsset as Texture;
			if(texFaceTex != null)
			{
				if(param.boolParam1)
                {
                    m_bLoadingCardTex = false;
					CARD_TEX_PTR[param.intParam1] = texFaceTex;
					MainLogic.Instance().SetCardTex(texFaceTex);
                }
				else
                {
                    m_bLoadingTableTex = false;
					TABLE_TEX_PTR[param.intParam1] = texFaceTex;
					MainLogic.Instance().SetTableTex(texFaceTex);
                }
			}
			else
			{
				if(param.boolParam1)
                {
                    m_bLoadingCardTex = false;
					Logger.Log("load card tex failed(tex=null) index=" + param.intParam1);
                }
				else
                {
                    m_bLoadingTableTex = false;
					Logger.Log("load table tex failed(tex=null) index=" + param.intParam1);
                }
			}
		}
		return true;
	}
	#endregion

	/// <summary>
	/// 规则说明和流程说明
	/// </summary>
	public void OnBtnRule()
	{
		if (RuleAndWorkFlowDlg.Instance().IsShowRule())
		{
			RuleAndWorkFlowDlg.Instance().Hide();
		}
		else
		{
			RegistConfig config = MainLogic.Instance().GetCurrentCompeteConfig();
			if(config != null)
			{
				RuleAndWorkFlowDlg.Instance().ShowRule(config.iGameID);
			}
		}
	}

	/// <summary>
	/// Same toggle as OnBtnRule, for the workflow panel.
	/// </summary>
	public void OnBtnWorkFlow()
	{
		if (RuleAndWorkFlowDlg.Instance().IsShowWorkflow())
		{
			RuleAndWorkFlowDlg.Instance().Hide();
		}
		else
		{
			RegistConfig config = MainLogic.Instance().GetCurrentCompeteConfig();
			if(config != null)
			{
				RuleAndWorkFlowDlg.Instance().ShowWorkFlow(config.iGameID);
			}
		}
	}

	/// <summary>
	/// Four 27x25 buttons stacked at the left edge, 100, 75, 50 and 25 px above Screen.height-81.
	/// </summary>
	private void _drawLDButton()
	{
		#region 规则和流程
		// 按钮：规则说明
		if (GUI.Button(StandardUtil.MakeRect(0, Screen.height - 81-100, 27, 25), new GUIContent(string.Empty, "LD_TIP_BTN_RULE"), "LD_BTN_RULE"))
		{
			OnBtnRule();
		}
		// 按钮：流程说明
		if (GUI.Button(StandardUtil.MakeRect(0, Screen.height - 81-75, 27, 25), new GUIContent(string.Empty, "LD_TIP_BTN_WORKFLOW"), "LD_BTN_WORKFLOW"))
		{
			OnBtnWorkFlow();
		}
		#endregion

		#region 换色
		// Each colour button is disabled while its own texture is loading. GUI.enabled is restored
		// to true before the tooltip and tip labels are drawn.
		GUI.enabled = !m_bLoadingCardTex;
		if(GUI.Button(StandardUtil.MakeRect(0, Screen.height-81-50, 27, 25), new GUIContent(string.Empty, "LD_TIP_BTN_CARD"), "LD_BTN_CARD"))
		{
			OnBtnChangeCardColor();
		}
		GUI.enabled = !m_bLoadingTableTex;
		if(GUI.Button(StandardUtil.MakeRect(0, Screen.height-81-25, 27, 25), new GUIContent(string.Empty, "LD_TIP_BTN_TABLE"), "LD_BTN_TABLE"))
		{
			OnBtnChangeTableColor();
		}
		GUI.enabled = true;
		if(GUI.tooltip != null)
		{
			// The tooltip string doubles as the style name of the hint label. The label is drawn
			// beside the mouse, with y flipped to GUI coordinates.
			if(GUI.tooltip == "LD_TIP_BTN_RULE" || GUI.tooltip == "LD_TIP_BTN_WORKFLOW" || GUI.tooltip == "LD_TIP_BTN_CARD" || GUI.tooltip == "LD_TIP_BTN_TABLE")
			{
				GUI.Label(StandardUtil.MakeRect(Input.mousePosition.x+15, Screen.height-Input.mousePosition.y, 62, 25), string.Empty, GUI.tooltip);
				GUI.tooltip = null;
			}
		}
		if(m_bShowChangeSkinTips){
			GUI.Label(StandardUtil.MakeRect(-3, Screen.height-84-50, 34, 57), string.Empty, "CHANGE_SKIN_TIPS1");
			GUI.Label(StandardUtil.MakeRect(45, Screen.height-85-50, 184, 53), string.Empty, "CHANGE_SKIN_TIPS2");
		}
		#endregion
	}

	/// <summary>
	/// Draws in a fixed order, and later items paint over earlier ones. The skin must be assigned
	/// before any control uses style names from it.
	/// </summary>
	public void OnGUI()
    {
		if(m_cMainSkin == null)
			return;

		GUI.depth = 100;
		GUI.skin = m_cMainSkin;

		m_vcMousePos = Input.mousePosition;
		m_vcMousePos.y = Screen.height - m_vcMousePos.y;

		// Re-lays out after a switch between windowed and fullscreen modes.
		if(Screen.fullScreen != m_bLastUpdateIsFullScreen)
			UpdateRect();

		GUI.Label(StandardUtil.MakeRect(0, Screen.height-82, Screen.width, 86), string.Empty, "MainUIBack");


		#region 游戏侧边功能
		_drawLDButton();
		#endregion


		for(int i = 0;i < 4; ++ i)
		{
			if(m_bIsMoveCamera)
				break;
			// Draws a ting tag at the seat's fixed rect whenever MainLogic reports that seat as
			// ting.
			if(((MainLogic)m_cMainLogic).IsPlayerTing(i))
				GUI.Label(m_rcTingPai[i], string.Empty, "TING_TAG");
		}
		for(int i = 0;i < 4; ++ i)
		{
			if(m_bIsMoveCamera)
				break;
			// Offline marks sit at fixed coordinates. Seat 1 gets the label without the
			// NETFLAG_BACK plate.
			if(m_bOutNum[0])
			{
				Rect rcEventMsgPos = StandardUtil.MakeRect(45, 235, 152, 49);
				GUI.BeginGroup(rcEventMsgPos,string.Empty);
				GUI.Label(StandardUtil.MakeRect(0,0,152,46),string.Empty,"NETFLAG_BACK");
				GUI.Label(StandardUtil.MakeRect(0,0,152,49),string.Empty,"NETFLAG_OFFLINE");
				GUI.EndGroup();
			}
			if(m_bOutNum[1])
			{
				GUI.Label(StandardUtil.MakeRect(797, 492, 152, 49), string.Empty,"NETFLAG_OFFLINE");
			}
			if(m_bOutNum[2])
			{
				Rect rcEventMsgPos = StandardUtil.MakeRect(840, 246, 152, 49);
				GUI.BeginGroup(rcEventMsgPos,string.Empty);
				GUI.Label(StandardUtil.MakeRect(0,0,152,46),string.Empty,"NETFLAG_BACK");
				GUI.Label(StandardUtil.MakeRect(0,0,152,49),string.Empty,"NETFLAG_OFFLINE");
				GUI.EndGroup();
			}
			if(m_bOutNum[3])
			{
				Rect rcEventMsgPos = StandardUtil.MakeRect(444, 52, 152, 49);
				GUI.BeginGroup(rcEventMsgPos,string.Empty);
				GUI.Label(StandardUtil.MakeRect(0,0,152,46),string.Empty,"NETFLAG_BACK");
				GUI.Label(StandardUtil.MakeRect(0,0,152,49),string.Empty,"NETFLAG_OFFLINE");
				GUI.EndGroup();
			}
		}

		if (m_bShowAutoHu)
		{
			// The toggle writes straight into m_bAutoHu, which ShowHuBtn reads.
			m_bAutoHu = GUI.Toggle(StandardUtil.MakeRect(645, 501, 27, 27),  m_bAutoHu, string.Empty, "BTN_AUTO_HU");

			GUI.Label(StandardUtil.MakeRect(675, 506, 62, 18), string.Empty, "BTN_AUTO_HU_TAG");
		}

		_drawWaitDesk();
		m_dlgCompete.Render();


		// The bottom buttons are told whether a MessageBox is open.
		m_cBottomBtns.Render(MessageBox.IsShow());

		for(int i = 0;i < 4;++ i)
		{
			// Seat 1 is skipped here because _drawSelfInfo draws its data.
			if( i != 1 )
				m_cSidebarDlg[i].Render();
		}
		_drawOtherTingCard();

		if(m_bShowHuEffect)
		{
			m_pAniHuEffect.OnGUI();
		}

		if(m_bShowZimoEffect)
		{
			m_pAniZimoEffect.OnGUI();
		}

		_drawSelfInfo();


		m_cSystemChat.Render();


		_drawActionBar();


		_drawChiCardChooser();
		_drawTingCardChooser();

		for(int i = 0;i < 4;++ i)
		{
			// Info dialogs are drawn late, above the action bar and choosers, and only for seats
			// marked by SetPlayerExist.
			if( m_cInfoDlg[i] != null && m_bPlayerExist[i])
				m_cInfoDlg[i].Render();
		}

        if( m_bShowBtnStart )
        {
            // A click is ignored while a MessageBox is open. Otherwise the button hides itself
            // before MainLogic.OnBtnStart runs.
            if( GUI.Button(StandardUtil.MakeRect((Screen.width-93)/2, (Screen.height-50)/2, 93, 50), string.Empty, "BtnConfirm") && !MessageBox.IsShow() )
            {
                m_bShowBtnStart = false;
			    MainLogic.Instance().OnBtnStart();
            }
        }

		_drawCountDown();

        // The base class's OnRender runs last, above everything drawn here.
        OnRender();
    }

	private void TestFun()
	{
		GUI.depth = 0;
		
		if(GUI.Button(StandardUtil.MakeRect(30, 180, 120, 60), "hide_game"))
		{
			AccountDlg cAccountDlg = GetAccountDlg();
			cAccountDlg.SetActivityPoint(4);
			cAccountDlg.Show(true);
		}
	}
}
