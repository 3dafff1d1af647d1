/*
 * Runs the client side of a four-seat mahjong table in Unity. It loads the table, tiles and hand
 * models, turns game-server table messages into tile moves and animations, reads mouse input on
 * the player's own tiles, and sends discards and claims back. Seats are kept in client order with
 * index 1 as the local player, found from server seat numbers (cTableNumExtra) by searching
 * m_pTablePlayer. Tiles are bytes with the suit in the high four bits. m_mjInHand and
 * m_curSpecialResult mirror the local hand for JudgeCard, which decides which claims are offered.
 * LockDelayMsg is set before each animation and released by the callback that reports it finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Text;
using UnityEngine;
using static RadiusMsg;
using JudgeSpace;
using JudgeMahjong;
using static FactoryMessage;

public class MainLogic : CompeteLogic
{
	/// <summary>
	/// Used as a game-state bound rather than as seconds: Update and OnMouseOver treat states below
	/// 20 as live play, and HandleGameResultServer sets the state to exactly 20 when a hand ends.
	/// </summary>
	public const int MAX_SEC_TIMEOUT = 20;
	public const int TUOGUAN_SEC_TIMEOUT = 2;
	/// <summary>
	/// Number of tile objects that GenerateMJ makes once and every round reuses; WallCard splits
	/// them into four walls of 36 (144 / 4).
	/// </summary>
	public const int MAX_MJ_COUNT = 144;
	public const int PLAYER_NUM = 4;
	/// <summary>
	/// Tiles dealt to each seat at the start, and also the width of each row in the winning-tile
	/// table of m_curJudgeCardResult (row i starts at i × 13).
	/// </summary>
	public const int ADD_CARD_COUNT = 13;
    /// <summary>
    /// Seconds Update waits before raycasting again after CollideDelay, which both cancel paths
    /// call last, so the same mouse press is not read again as a tile click.
    /// </summary>
    private const float COLLIDE_INTERVAL = 0.2f;
	/// <summary>
	/// When true, signup stays disabled, Start hands control to AutoServer, and SendClientMsg
	/// passes every outgoing message to AutoServer instead of the network.
	/// </summary>
	public static bool AUTO_PLAY_VERSION = false;

	private string m_strLevelName = "mj";
	/// <summary>
	/// Set in Awake and returned by Instance; other components reach the table through it.
	/// </summary>
	private static MainLogic m_pSelf = null;
    /// <summary>
    /// Set by CallBackAgainLoginRes and cleared by the ready notice; while it is set, the moment
    /// all four hands are ready replays the stored reconnect message instead of walling the tiles.
    /// </summary>
    private bool m_bStartFromAgainLogin;
    /// <summary>
    /// Raw reconnect message kept when it arrives before every hand exists, with its read offset in
    /// the next field; it is set back to null once replayed.
    /// </summary>
    private byte[] m_msgAgainLogin;
    private int m_msgAgainLoginOffset;
	
	/// <summary>
	/// Seat labels indexed by client seat, used as the name column in the result rows and the
	/// ranking chat.
	/// </summary>
	public static string[] PLAYER_NAME = {"上家", "自己", "下家", "对家"};
    [HideInInspector]
    public AnimateScript[] m_cRHands = new AnimateScript[4];
    [HideInInspector]
    public List<GameObject> hands = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> m_cEffects = new List<GameObject>();
	
    private XmlSceneLoader m_curLoader;

    /// <summary>
    /// One portrait per client seat, created in Awake and filled in CallbackPlayerSitDown.
    /// </summary>
    private Character2[] m_pCharacter;

    /// <summary>
    /// Client seat of the dealer, from the dice message or the reconnect message; ClearTable sets
    /// it to -1.
    /// </summary>
    [HideInInspector]
    public int m_iMainPlayer;
    /// <summary>
    /// Client seat whose turn it is to draw or discard; AddCardTimer also walks it round the table
    /// while dealing. -1 between rounds.
    /// </summary>
    [HideInInspector]
    private int m_iCurSendPlayer = -1;
    /// <summary>
    /// Client seat that was offered, or has just made, a chi, peng, gang or hu; -1 when no claim is
    /// open.
    /// </summary>
    [HideInInspector]
    private int m_iCurSpecialPlayer = -1;
    /// <summary>
    /// Seconds left on the local turn clock, counted down by OnAutoPlayTimer; 0 after a reset and
    /// -1 once it has expired.
    /// </summary>
    [HideInInspector]
    private int m_iClockCount;
    /// <summary>
    /// Real-time reference of the turn clock in ticks (10,000,000 per second), moved forward by
    /// whole seconds as they are counted.
    /// </summary>
    private long m_fLastClockAbsTime;
    /// <summary>
    /// True while the local player may still answer a claim offer or ready choice; OnBtnCancel does
    /// nothing while it is false.
    /// </summary>
    private bool m_bCanSpecialAction;
    [HideInInspector]
    public bool[] m_bIfTing = new bool[4];
    [HideInInspector]
    public ResultTypeDef m_curSpecialResult = new ResultTypeDef();
    [HideInInspector]
    public SpecialCardsHuReq m_curJudgeCardResult = new SpecialCardsHuReq(0);

    /// <summary>
    /// Which multi-option claim the local player is choosing a tile for; CS_NULL means normal
    /// hovering and discarding.
    /// </summary>
    [HideInInspector]
    public CHOOSE_STATUS m_chooseStatus;
    /// <summary>
    /// Start values of the runs a chi could form with the last discard, filled by OnBtnChi; at most
    /// three entries.
    /// </summary>
    public ArrayList m_chooseList = new ArrayList();
    /// <summary>
    /// Winning tiles sent with the last ready request.
    /// </summary>
    public ArrayList m_tingList = new ArrayList();
    /// <summary>
    /// Last hovered tile value and object; the hover handlers return early while both stay the
    /// same, so highlighting is not redone every frame.
    /// </summary>
    private int m_iLastMouseOnValue = -1;
    private MJValue m_cLastMouseOnMJ;
    /// <summary>
    /// Scene lights found on the first TurnOffLight call, with their starting intensities in the
    /// next list at the same index.
    /// </summary>
    private List<Light> m_cAllLights = new List<Light>();
    private List<float> m_cAllLightRates = new List<float>();

    /// <summary>
    /// Rounds finished in this session, counted at each result and sent with disconnect logs.
    /// </summary>
    [HideInInspector]
    public int m_iGameRoundCount;
    [HideInInspector]
    public int m_iRoomType;
    [HideInInspector]
    public int m_iQuanFengValue = -1;
    [HideInInspector]
    public int m_iRoundNum = -1;
    [HideInInspector]
    public int m_iTimes = -1;
    [HideInInspector]
    public int m_iDiMoney = -1;
    [HideInInspector]
    public int m_iEachTaiMoney = -1;
    [HideInInspector]
    public string m_strGameNum = string.Empty;

    /// <summary>
    /// The two dice values from the deal message, passed to the dice animation by ThrowShaiZi.
    /// </summary>
    private int m_r1, m_r2;
    /// <summary>
    /// Index into m_mjPublic where the deal and every draw take tiles; set from the deal message
    /// and wrapped to 0 when it passes the end.
    /// </summary>
    private int m_iStartPos;
    [HideInInspector]
    public bool m_bFirstAddCard;
    [HideInInspector]
    public GameObject mjObject = null;
    /// <summary>
    /// All 144 tile objects, made once; ClearTable shuffles this list and refills m_mjPublic from
    /// it.
    /// </summary>
    private ArrayList m_mjAllBak;
    /// <summary>
    /// Tiles still in the wall, in draw order; dealing, drawing, flower replacement and the
    /// reconnect rebuild all remove from it.
    /// </summary>
    private ArrayList m_mjPublic;
    /// <summary>
    /// Flower tiles per client seat for this round, from the flower deal and from flower discards.
    /// </summary>
    private ArrayList[] m_iFlowers = {new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList()};
    /// <summary>
    /// Values of the tiles that replace the local player's flowers, used by FlowerCard in the same
    /// order as the flowers.
    /// </summary>
    private ArrayList m_Cards2Flowers = new ArrayList();
    /// <summary>
    /// Tiles still to deal per seat in the opening deal; AddCardTimer counts it down and stops at
    /// 0.
    /// </summary>
    private int m_iCardAddedCount;
    /// <summary>
    /// Last tile discarded by any seat; chi, peng, exposed gang and winning on a discard all take
    /// this object.
    /// </summary>
    private GameObject m_lastHandOutCard;
    /// <summary>
    /// Last tile drawn from the wall by DispatchCard; ready play and timeout cancels discard it.
    /// </summary>
    private GameObject m_lastDispatchCard;
    /// <summary>
    /// The local hand as tile byte values, kept sorted with IntSorter(true) and used as input to
    /// every JudgeCard call.
    /// </summary>
    public ArrayList m_mjInHand = new ArrayList();
    /// <summary>
    /// The 13 dealt values for the local seat from the deal message, taken from the end while
    /// AddCardTimer deals.
    /// </summary>
    public ArrayList m_selfInHandBak = new ArrayList();
    private NewSkinScript m_newSkin;
    /// <summary>
    /// True once the tiles are laid out as walls; ThrowShaiZi clears it so the next WallCard lays
    /// them out again.
    /// </summary>
    private bool m_bCardWalled;
    /// <summary>
    /// Hands that have finished pushing down their tiles this round; OnFinishPushDown opens the
    /// result dialog at a set count.
    /// </summary>
    private int m_iPushDownCount;
    [HideInInspector]
    public int m_iExpireCount;
    /// <summary>
    /// Time of the last hand build and whether building is allowed yet; Update builds at most one
    /// hand per second once Start allows it.
    /// </summary>
    private float m_fLastCreateHandTime;
    private bool m_bNowCanCreateHand;
    /// <summary>
    /// Set by a successful repeat signup and cleared when the next preliminary starts.
    /// </summary>
    private bool m_bFromSignupAgain;
    /// <summary>
    /// False after a round with no winner, which makes OnFinishPushDown wait for four hands and
    /// open the no-winner dialog.
    /// </summary>
    private bool m_bNotLiuJu = true;
    
    /// <summary>
    /// Room configurations from room.xml keyed by room type id; a duplicate id stops the read.
    /// </summary>
    private Dictionary<int, RegistConfig> m_dicCompeteInfo = new Dictionary<int, RegistConfig>();

    /// <summary>
    /// Hand models waiting to be built, queued by CheckHandTime and built one by one in Update.
    /// </summary>
    private List<HandInfo> m_queueCreateHand = new List<HandInfo>();
    /// <summary>
    /// Inactive hand pairs ready for reuse, each tagged with its sex flag; CreateHand takes from
    /// here first and ClearPlayer puts hands back.
    /// </summary>
    private List<HandCacheItem> m_listHandCache = new List<HandCacheItem>();
    /// <summary>
    /// True per client seat once both its left and right hand exist; all four must be true before
    /// tiles are walled or a reconnect is replayed.
    /// </summary>
    private bool[] m_bHandOK = new bool[PLAYER_NUM];
	private bool m_bIsBoy = false;
    private int m_iAniIndex = 0;
    private bool sexChoosed = false;
    private bool aniChoosed = false;
    private readonly bool m_bHandTestVersion = false;
    /// <summary>
    /// Time and flag of the short raycast pause started by CollideDelay.
    /// </summary>
    private float m_fLastUpdate;
    private bool m_bNeedDelay;

    /// <summary>
    /// Per client seat, whether the next kick timer for that seat is its first; the first wait is
    /// 40 s, later ones 25 s. ClearTable and a reconnect notice set it back to true.
    /// </summary>
    private bool[] m_bFirstSendCard = {true, true, true, true};
    /// <summary>
    /// Seat watched by the kick timer, -1 when none.
    /// </summary>
    private int m_iKickPlayerIndex = -1;
    /// <summary>
    /// Needed and wanted tiles last sent in a need-cards request; a new request goes out only when
    /// the needed list changes.
    /// </summary>
    private List<int> m_lNeedCard = new List<int>();
    private List<int> m_iWantSendCard = new List<int>();
    /// <summary>
    /// Player info dialogs that have reported back; both the dice throw and the brevet unlock wait
    /// for 4.
    /// </summary>
    private int m_iPlayerInfoCount;
    /// <summary>
    /// Whether a hu was offered in the current claim window; GetSpecialHu reads it only in state 6.
    /// </summary>
    private bool m_bCanHu;
    /// <summary>
    /// Set when a reconnect rebuild completes; it makes the kick request negate its lock field.
    /// </summary>
    private bool m_bAgainLogin;
    /// <summary>
    /// Repeat signups made; it selects the fee share in GetSignupAgainMoney.
    /// </summary>
    private int m_iSignupAgainCount;
	
	/// <summary>
	/// Choice modes for picking a tile from the own hand: a chi run, one of several gang tiles, or
	/// the tile to discard when declaring ready.
	/// </summary>
	public enum CHOOSE_STATUS
	{
		CS_NULL,
		CS_CHI,
		CS_GANG,
		CS_TING,
	}
	
	/// <summary>
	/// Runs before Start, so Instance and the tile lists exist before other components use them.
	/// </summary>
	public void Awake()
	{
		m_pSelf = this;
        m_pCharacter = new Character2[]{new Character2(), new Character2(), new Character2(), new Character2()};
        m_iMaxPlayerNum = PLAYER_NUM;
		m_mjAllBak = new ArrayList();
		m_mjPublic = new ArrayList();
        // All hands start as not ready.
        _clearHandFlag();
	}

    /// <summary>
    /// The game scene's start. Signup waits for the player and room the lobby handed over, which
    /// need the skin's dialogs; the loader finishes once the signup screen, the tiles, the hands
    /// and the room config are ready; the table starts when signup has reached the game server,
    /// or, offline, when AutoServer starts.
    /// </summary>
    private IEnumerator Start()
    {
        // Signup stays disabled until the skin and its dialogs exist, since signup needs them.
        SignupManager signup = (SignupManager)GetSignupManager();
        signup.enabled = false;
        while ((m_newSkin = NewSkinScript.Instance()) == null || PackDlg.Instance() == null)
            yield return 0;
        // Either failure stops the setup here with the scene left waiting.
        if (!OnBeforeStart() || !ReadGameInfo())
            yield break;
        // Offline there is no signup: AutoServer plays the server.
        signup.enabled = !AUTO_PLAY_VERSION;
        // the settings stored in the game centre's config file
        PlayerPrefsRW.LoadQualityLevel();
        SoundController.Instance().SetMusicVolume(PlayerPrefsRW.LoadMusicVolume());
        SoundController.Instance().SetEffectVolume(PlayerPrefsRW.LoadEffectVolume());
        HandJewelry.Instance().InitConfig();

        // Starts the scene and all bundle loads together; the loop below waits for every one of
        // them.
        m_curLoader = XmlSceneLoader.LoadSceneByName(m_strLevelName);
        IResource config = ResourceManager.Instance().LoadLobbyAssets("level1/config/room.xml");
        IResource mj = ResourceManager.Instance().LoadAssets(PathConfig.GetMJPrefabPath(), 0);
        IResource[] hand = new IResource[4];
        for (int i = 0; i < hand.Length; i++)
            hand[i] = ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetHandPath(i >= 2, i % 2 == 0, 0));
        // Waits for signup to be initialised (or the offline build), the room config, the tile
        // prefab and all four hand bundles.
        while (!(signup.IsInit() || AUTO_PLAY_VERSION) || !config.m_bIsLoaded || !mj.m_bIsLoaded || !Array.TrueForAll(hand, h => h.m_bIsLoaded))
            yield return 0;
        // A room config that cannot be read or does not list the current room ends the setup.
        if (!ReadCompeteConfig(config))
            yield break;
        CompeteTipsDlg.Instance().SetRoomConfig(GetCurrentCompeteConfig());
        mjObject = (GameObject)mj.assetBundle.mainAsset;
        // Creates the 144 tiles hidden on the table; WallCard later shows them.
        GenerateMJ(false);
        foreach (IResource h in hand)
            hands.Add((GameObject)h.assetBundle.mainAsset);
        // Pre-builds one girl pair and one boy pair so the first CreateHand calls can reuse them
        // without loading.
        AddTmpHandToList(hands[0], hands[1], false);
        AddTmpHandToList(hands[2], hands[3], true);
        SetCanCreateHand();
        InitMusic();
        OnBaseSceneLoaded(m_strLevelName);

        // Offline, AutoServer drives the table and the game-server wait below is skipped.
        if (AUTO_PLAY_VERSION)
        {
            GameObject.Find("Camera").GetComponent<AutoServer>().StartServer();
            yield break;
        }
        // The table starts only once signup has connected to the game server.
        while (!signup.IsConnectGameOK())
            yield return 0;
        OnEndStart();
    }

    public static MainLogic Instance()
    {
        return m_pSelf;
    }
    
	public override SignupManagerBase GetSignupManager()
    {
        return GetComponent<SignupManager>();
    }
    
	public int GetTaskPoint()
	{
		return AppInfo.iTaskPoint;
	}
	
    /// <summary>
    /// Instantiates one hidden left/right hand pair from the given prefabs, names the copies after
    /// the prefabs, and adds them to the reuse pool. A failure is only logged, which leaves the
    /// pool without that pair.
    /// </summary>
    private void AddTmpHandToList(GameObject lhand, GameObject rhand, bool isboy)
    {
        try
        {
            HandCacheItem item = new HandCacheItem();
            item.isBoy = isboy;
            item.leftHand = (GameObject) Instantiate(lhand);
            item.leftHand.GetComponent<LhandScript>().Show(false);
            item.leftHand.name = lhand.name;
            item.leftHand.SetActive(false);
            item.rightHand = (GameObject) Instantiate(rhand);
            item.rightHand.GetComponent<AnimateScript>().m_bIsBoy = isboy;
            item.rightHand.GetComponent<AnimateScript>().Show(false);
            item.rightHand.name = rhand.name;
            item.rightHand.SetActive(false);
            m_listHandCache.Add(item);
        }
        catch(Exception ex)
        {
            Logger.Log(ex.Message);
        }
    }
    
	/// <summary>
	/// A null texture, a missing table object or a table without a mesh renderer leaves the table
	/// unchanged.
	/// </summary>
	public void SetTableTex(Texture tex)
	{
		if (tex != null)
		{
			GameObject table = GameObject.Find("table");
			if (table != null && table.GetComponent<MeshRenderer>() != null)
			{
				table.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
			}
		}
	}
	
    /// <summary>
    /// Changes the back texture on the tile prefab and on each existing tile, so tiles made later
    /// and tiles already on the table match. A null texture does nothing.
    /// </summary>
    public void SetCardTex(Texture tex)
	{
		if (tex != null)
		{
	        if (mjObject != null)
	        {
	            mjObject.GetComponent<MJValue>().SetCardBackTex(tex);
	        }
	
	        for (int i = 0; i < m_mjAllBak.Count; i++)
	        {
	            GameObject obj = (GameObject)m_mjAllBak[i];
	            if (obj != null && obj.GetComponent<MJValue>() != null)
	            {
	                MJValue mj = obj.GetComponent<MJValue>();
	                mj.SetCardBackTex(tex);
	            }
	        }
		}
    }
	
    /// <summary>
    /// Lets Update start building queued hands; Start calls it after the cached pairs exist.
    /// </summary>
    private void SetCanCreateHand()
    {
        m_bNowCanCreateHand = true;
    }
    
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so one of sound/02 to sound/05 starts;
	/// OnBackgroundMusicPlayer chains the next track.
	/// </summary>
	public void InitMusic()
    {
        int index = UnityEngine.Random.Range(2, 6);
        OnBackgroundMusicPlayer("sound/0" + index);
    }
	
    /// <summary>
    /// Parses room.xml into m_dicCompeteInfo and sets AppInfo.iGameID from the current room. A load
    /// error, a missing current room or a parse exception shows an error and returns false, which
    /// ends Start. A duplicate room id or an unparsable node shows the config error but returns
    /// true, so Start goes on with the rooms read so far.
    /// </summary>
    private bool ReadCompeteConfig(IResource res)
    {
        if (res.m_bIsError)
        {
			MessageBox.Instance().ShowCommonError("0x100041");
            return false;
        }
        try
        {
            XmlDocument xmldoc = new XmlDocument();
            String text = System.Text.Encoding.UTF8.GetString(res.bytes);
            xmldoc.LoadXml(text);
            // Each child of the root element is one room.
            XmlNode root = xmldoc.SelectSingleNode("root");
            foreach (XmlNode node in root.ChildNodes)
            {
                RegistConfig r = RegistConfig.Parse(node);
                if (r != null)
                {
                    if (m_dicCompeteInfo.ContainsKey(r.iRoomTypeID))
                    {
						Logger.Log("room serverid error: " + r.iRoomTypeID); 
                        _onConfigError();
                        return true;
                    }
                    m_dicCompeteInfo.Add(r.iRoomTypeID, r);
                }
                else
                {
					Logger.Log("room config error: "); 
                    _onConfigError();
                    return true;
                }
            }
            // Rooms are read first, then the player's room type must be among them.
            if (!m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
            {
                MessageBox.Instance().ShowCommonError("0x100042", AppInfo.iRoomTypeID + "");
                return false;
            }
            AppInfo.iGameID = m_dicCompeteInfo[AppInfo.iRoomTypeID].iGameID;
            return true;
        }
        catch (Exception ex)
        {
			Logger.Log(ex.Message);
            MessageBox.Instance().ShowCommonError("0x100043");
            return false;
        }
    }

    /// <summary>
    /// Null when the current room type is not in the configuration.
    /// </summary>
    public RegistConfig GetCurrentCompeteConfig()
    {
        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            return m_dicCompeteInfo[AppInfo.iRoomTypeID];
        }
        return null;
    }
	
	private void _onConfigError()
    {
        MessageBox.Instance().ShowCommonError("0x100044");
    }
    
	/// <summary>
	/// Fills the local seat of the skin from m_pTablePlayer[1]; does nothing until the local player
	/// is known.
	/// </summary>
	public void SetSelfPlayerInfo()
	{
		if (m_pTablePlayer[1] != null)
        {
            Logger.Log("SetSelfPlayerInfo called.");
            m_newSkin.SetPlayerExist(1, true);
            m_newSkin.SetPlayerName(1, m_pTablePlayer[1].szNickName);
            m_newSkin.SetPlayerMoneyLevel(1, m_pTablePlayer[1].iFirstMoney.ToString());
            m_newSkin.SetPlayerLevel(1, CalcLevelByExp(m_pTablePlayer[1].iExpValue));
			m_newSkin.SetPlayerPoint(1, m_competeInfo.iCompeteAmount);
            m_newSkin.SetPlayerAchieve(1, m_pTablePlayer[1].iAchievePoint.ToString());
        }
	}
	
    /// <summary>
    /// After a contest reconnect only the local player's panels need refreshing here.
    /// </summary>
    public override void CallBackCompeteAgainLoginRes(byte[] pMsg, int len)
    {
        Logger.Log("CallBackCompeteAgainLoginRes called.");
        SetSelfPlayerInfo();
        SetCommonUIInfo();
    }
    
	public override void OnWaitDeskCountChanged(int count)
    {
        CompeteTipsDlg.Instance().SetWaitTableCount(count);
    }
	
	/// <summary>
	/// Copies the local player's name, money, level and experience into the role page. Returns at
	/// once when seat 1 is empty, and skips the page when the dialog or page is missing.
	/// </summary>
	public void SetCommonUIInfo()
	{
		if (m_pTablePlayer[1] == null)
        {
            return;
        }
		RoleDlg roleDlg = RoleDlg.Instance();
        if (roleDlg != null)
        {
            RoleDlgPage_Role rolePage = roleDlg.GetRolePage();

            if (rolePage != null)
            {
                rolePage.SetNickName(m_pTablePlayer[1].szNickName);
                rolePage.SetTaskPoint(AppInfo.iTaskPoint);
                rolePage.SetSecondMoney(m_pTablePlayer[1].iSecondMoney);
                rolePage.SetAchieveName(m_pTablePlayer[1].szAchieveName);
                rolePage.SetLevel(CalcLevelByExp(m_pTablePlayer[1].iExpValue));
                int iCurExp = 0, iTotalExp = 0;
                // Splits total experience into the part earned in the current level and the size
                // of that level.
                CalcExpLeftAndTotal(m_pTablePlayer[1].iExpValue, ref iCurExp, ref iTotalExp);
                rolePage.SetCurExp(iCurExp);
                rolePage.SetTotalExp(iTotalExp);
                rolePage.SetCurPower(AppInfo.iPower);
                rolePage.SetSendRate(AppInfo.iSendMoneyRate);
                rolePage.SetRecvRate(AppInfo.iRecvMoneyRate);
            }
        }
	}
	
    /// <summary>
    /// Copies the stored tool items into the pack dialog, then adds the YB entry with its new and
    /// old counts when the total is above 0.
    /// </summary>
    public override void OnReadToolItemsInfo()
    {
        PackDlg packDlg = PackDlg.Instance();
        if (packDlg == null)
        {
            return;
        }
		
		for(int i = 0; i < m_dicToolItems.Count; i ++)	
		{
			packDlg.AddToolItem(m_dicToolItems[i].iItemID, m_dicToolItems[i].iItemNum);
			packDlg.SetToolItemStatus(m_dicToolItems[i].iItemID, m_dicToolItems[i].iItemStatus);
		}

        if (AppInfo.GetYBCount() > 0)
        {
            packDlg.SetNewYBCount(AppInfo.GetNewYBCount());
            packDlg.SetOldYBCount(AppInfo.GetOldYBCount());
            packDlg.AddToolItem((int)ToolItemID.ID_YB, AppInfo.GetYBCount());
        }
    }
    public override void ReadAchieveInfo()
    {
    }
	
    /// <summary>
    /// Called when the component wakes; hands are marked ready again as they are built.
    /// </summary>
    private void _clearHandFlag()
    {
        for (int i = 0; i < PLAYER_NUM; i++)
        {
            m_bHandOK[i] = false;
        }
    }
    
	/// <summary>
	/// Logs the first seat still missing a hand, which helps when walling or reconnect replay does
	/// not start.
	/// </summary>
	private bool _isAllHandOK()
    {
        for (int i = 0; i < PLAYER_NUM; i++)
        {
            if (!m_bHandOK[i])
            {
                Logger.Log("hand index=" + i + " not ready yeat.");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Out-of-range seats are logged and ignored.
    /// </summary>
    private void _setHandOK(int i, bool bOK)
    {
        if (i < 0 || i > PLAYER_NUM-1)
        {
            Logger.Log("error: (" + i + ")");
            return;
        }
        m_bHandOK[i] = bOK;
    }
	
	/// <summary>
	/// Instantiates the first cached prefab whose name matches and gives the copy the same name;
	/// null when nothing matches.
	/// </summary>
	private GameObject _getEffect(string name)
    {
        for (int i = 0; i < m_cEffects.Count; i++)
        {
            if (m_cEffects[i] != null && m_cEffects[i].name == name)
            {
                GameObject obj = (GameObject)Instantiate(m_cEffects[i]);
                obj.name = name;
                return obj;
            }
        }
        return null;
    }
    
	/// <summary>
	/// Returns a copy of a cached effect, or starts loading it. When the load completes at once the
	/// prefab is cached and copied now; otherwise null is returned and OnEffectLoaded caches the
	/// prefab later, so a later call with the same name finds it.
	/// </summary>
	public GameObject GetEffect(string name)
    {
        if (m_cEffects == null)
        {
            return null;
        }
        GameObject go = _getEffect(name);
        if (go != null)
        {
            return go;
        }
        Parameter p = new Parameter();
        p.stringParam = name;
        IResource res = ResourceManager.Instance().LoadAssets(PathConfig.GetEffectPath(name), p, new OnLoadDone(OnEffectLoaded), 1);
        if (res.m_bIsLoaded)
        {
            OnEffectLoaded(res, p);
            go = _getEffect(name);
        }
        return go;
    }
    
    /// <summary>
    /// Caches the loaded effect under the requested name; failed loads are skipped. It returns true
    /// in either case.
    /// </summary>
    public bool OnEffectLoaded(IResource res, Parameter param)
    {
        if (!res.m_bIsError)
        {
            GameObject effect = (GameObject)res.assetBundle.mainAsset;
            effect.name = param.stringParam;
            m_cEffects.Add(effect);
        }
        return true;
    }
	
	/// <summary>
	/// Reads the stored money, items, energy and server time into AppInfo and the pack dialog after
	/// the base class read.
	/// </summary>
	protected override bool ReadGameInfo()
	{
		if(!base.ReadGameInfo())
		{
			return false;
		}
		
	    // In the Windows editor the prefs are skipped and a fixed room type and test user are
	    // used.
	    if (Application.platform == RuntimePlatform.WindowsEditor)
	    {
	        AppInfo.iRoomTypeID = 104;
	        AppInfo.iAdviceRoomTypeID = 104;
	        AppInfo.iUserID = 1120;
	        AppInfo.szUserToken = "11111111";
	        return true;
	    }

        PlayerPrefsRW.GetServerTimer(ref m_iServerTime);
        
        PlayerPrefsRW.GetGCMoney(ref AppInfo.iGCMoney);
        PackDlg.Instance().SetToolItem(4194310, AppInfo.iGCMoney);
		
		PlayerPrefsRW.GetBKMoney(ref AppInfo.iBKMoney);
        PackDlg.Instance().SetToolItem((int)ToolItemID.ID_BK, AppInfo.iBKMoney);
		
		PlayerPrefsRW.GetTicket(ref AppInfo.iTicket);
		PackDlg.Instance().SetToolItem(4194312, AppInfo.iTicket);
		
		int itemNum = 0;
        PlayerPrefsRW.GetNewYBCount(ref itemNum);
        AppInfo.SetNewYBCount(itemNum);
        PlayerPrefsRW.GetOldYBCount(ref itemNum);
        AppInfo.SetOldYBCount(itemNum);
        PlayerPrefsRW.GetEnergyValue(ref AppInfo.iEnergyValue);
        PlayerPrefsRW.GetToolItems(ref m_dicToolItems);
        OnReadToolItemsInfo();

        // The server time is taken as seconds after 1970-01-01; only its year is passed on.
        DateTime t = new DateTime(1970, 01, 01);
		t = t.AddSeconds(m_iServerTime);
        PackDlg.Instance().SetNowYear(t.Year);

        Logger.Log("3dmj: uid=" + AppInfo.iUserID);
		return true;
	}

    /// <summary>
    /// The dice belong to the object named "table"; these methods throw if it is missing.
    /// </summary>
    public void ShowShaiZi(bool bShow)
    {
        GameObject table = GameObject.Find("table");
        table.GetComponent<ShaiZiMovationScript>().Show(bShow);
    }

    public void ShowShaiZiAlpha(bool bShow)
    {
        GameObject table = GameObject.Find("table");
        table.GetComponent<ShaiZiMovationScript>().ShowWithAlpha(bShow);
    }

    /// <summary>
    /// Clearing m_bCardWalled lets the next WallCard lay the walls again.
    /// </summary>
    public void ThrowShaiZi()
    {
        m_bCardWalled = false;
        GameObject table = GameObject.Find("table");
        table.GetComponent<ShaiZiMovationScript>().MoveByNumber(m_r1, m_r2);
        table.GetComponent<ShaiZiMovationScript>().Show(true);
        Logger.Log(String.Empty + m_r1 + "  " + m_r2);
    }
    
	/// <summary>
	/// RequestAddCard cancels this repeat the first time it runs, so it runs once, one second after
	/// the dice stop.
	/// </summary>
	public void OnShaiZiThrowed()
    {
        InvokeRepeating("RequestAddCard", 1.0f, 1.0f);
    }
	
	/// <summary>
	/// State 2 is set before the base handler runs.
	/// </summary>
	public override void HandleSitdownRes(byte[] pMsg, int len)
    {
        AppInfo.iGameState = 2;
        base.HandleSitdownRes(pMsg, len);
        m_newSkin.SetWeedOutNotice(m_bOffLine);
    }
    
	/// <summary>
	/// A ready notice means normal play resumed, so later hand builds no longer replay a reconnect
	/// message.
	/// </summary>
	public override void HandleReadyNotice(byte[] pMsg, int len)
    {
        base.HandleReadyNotice(pMsg, len);
        m_bStartFromAgainLogin = false;
    }
    
	/// <summary>
	/// Load callback for a hand bundle requested by OnLHandCached or OnRHandCached.
	/// param.boolParam1 is the sex flag, boolParam2 marks a left hand, and intParam2 is the client
	/// seat. The old hand of that kind is destroyed and replaced; the seat becomes ready when its
	/// other hand already exists. When all four seats are ready, it replays a stored reconnect,
	/// walls the tiles in state 3, or shows an error. It returns true on every path.
	/// </summary>
	public bool CheckReplaceHand(IResource res, Parameter param)
    {
        try
        {
            if (param != null)
            {
                // A seat that emptied or changed sex since the load began drops this result; the
                // newer request builds its own hand.
                if (!m_bHandTestVersion && (m_pTablePlayer[param.intParam2] == null || (((m_pTablePlayer[param.intParam2].cSexType % 2 == 0) != (param.boolParam1)))))
                {
                    Logger.Log("player changes faster than create hand, this is in common status");
                    return true;
                }
				
                if (res.m_bIsError)
                {
                    Logger.Log(String.Empty + res.m_strFileName + "asset load failed.");
                    MessageBox.Instance().ShowCommonError("0x100048");
                    return true;
                }
                if (param.intParam2 > 3 || param.intParam2 < 0)
                {
                    Logger.Log("handIndex error, value is(" + param.intParam2 + ")");
                    return true;
                }
                GameObject hand = null;
                // Left and right hands use different start positions but the same rotation per
                // seat.
                if (param.boolParam2)
                {
                    GameObject go = GameObject.Find("lhand" + param.intParam2);
                    if (go != null)
                    {
                        // The seat stays not ready until both of its new hands exist.
                        _setHandOK(param.intParam2, false);
                        Logger.Log("find old hand: " + go.name);
                        Destroy(go);
                    }
                    hand = (GameObject)Instantiate(res.assetBundle.mainAsset,
                                                             TableCoord.GetInitLHandPos(param.intParam2),
                                                             Quaternion.Euler(TableCoord.GetInitHandRotate(param.intParam2)));
                }
                else
                {
                    GameObject go = GameObject.Find("hand" + param.intParam2);
                    if (go != null)
                    {
                        _setHandOK(param.intParam2, false);
                        Logger.Log("find old hand: " + go.name);
                        Destroy(go);
                    }
                    hand = (GameObject)Instantiate(res.assetBundle.mainAsset,
                                                             TableCoord.GetInitHandPos(param.intParam2),
                                                             Quaternion.Euler(TableCoord.GetInitHandRotate(param.intParam2)));
                }
                if (hand != null)
                {
                    if (param.boolParam2)
                    {
                        // Unity destroys objects at the end of the frame, so the old left hand may
                        // still be found here; the new copy is not renamed yet and cannot match.
                        GameObject go = GameObject.Find("lhand" + param.intParam2);
                        if (go != null)
                        {
                            Destroy(go);
                        }
                        hand.name = "lhand" + param.intParam2;
                        hand.GetComponent<LhandScript>().SetPlayerIndex(param.intParam2);
                        // The left hand completes the seat only if the right hand is already
                        // registered.
                        if (m_cRHands[param.intParam2] != null)
                        {
                            _setHandOK(param.intParam2, true);
                        }
                    }
                    else
                    {
                        hand.name = "hand" + param.intParam2;
                        AnimateScript ani = hand.GetComponent<AnimateScript>();
                        ani.m_bIsBoy = param.boolParam1;
                        ani.SetPlayerIndex(param.intParam2);
                        // Registers the right hand so CheckLoadJewelry and all card moves can
                        // reach it.
                        m_cRHands[param.intParam2] = ani;
                        GameObject lgo = GameObject.Find("lhand" + param.intParam2);
                        if (lgo != null)
                        {
                            _setHandOK(param.intParam2, true);
                        }
                    }
                }
                if (_isAllHandOK())
                {
                    CheckLoadJewelry();
                    Logger.Log(String.Empty + param.stringParam + ": " + param.intParam2);
                    // A reconnect that arrived before the hands existed is replayed now, once.
                    if (m_bStartFromAgainLogin && m_msgAgainLogin != null)
                    {
                        CallBackAgainLoginRes(m_msgAgainLogin, m_msgAgainLoginOffset, 0);
						m_msgAgainLogin = null;
                    }
                    else if (AppInfo.iGameState == 3)
                    {
                        WallCard(true);
                    }
                    else
                    {
                        MessageBox.Instance().ShowCommonError("0x100049");
                    }
                }
            }
            else
            {
                MessageBox.Instance().ShowCommonError("0x100050");
            }
        }
        catch (System.Exception expection)
        {
            Logger.Log(expection.Message);
            MessageBox.Instance().ShowCommonError("0x100051");
        }
        return true;
    }
	
    
	/// <summary>
	/// Links each right hand's jewellery attachment to its left hand, then applies the seat's four
	/// dress ids. An invalid id removes that slot instead: ring, bracelet, necklace and brooch in
	/// that order.
	/// </summary>
	private void CheckLoadJewelry()
    {
        for (int i = 0; i < m_iMaxPlayerNum; i++)
        {
            if (m_cRHands[i] != null)
            {
                HandJewelryAttach attach = m_cRHands[i].GetComponent<HandJewelryAttach>();
                
				attach.SetLeftHandScript(m_cRHands[i].GetLeftHand().GetComponent<HandJewelryAttachL>());
                if (m_pTablePlayer[i] != null)
                {
                    if (HandJewelry.JudgeValidJewelryID(m_pTablePlayer[i].iMJHandDressID1))
                    {
                        attach.AttachJewelry(m_pTablePlayer[i].iMJHandDressID1);
                    }
                    else
                    {
                        attach.DettachJewelry(HandJewelry.JEWELRY_TYPE.Ring);
                    }
                    if (HandJewelry.JudgeValidJewelryID(m_pTablePlayer[i].iMJHandDressID2))
                    {
                        attach.AttachJewelry(m_pTablePlayer[i].iMJHandDressID2);
                    }
                    else
                    {
                        attach.DettachJewelry(HandJewelry.JEWELRY_TYPE.Bracelet);
                    }
                    if (HandJewelry.JudgeValidJewelryID(m_pTablePlayer[i].iMJHandDressID3))
                    {
                        attach.AttachJewelry(m_pTablePlayer[i].iMJHandDressID3);
                    }
                    else
                    {
                        attach.DettachJewelry(HandJewelry.JEWELRY_TYPE.Necklace);
                    }
                    if (HandJewelry.JudgeValidJewelryID(m_pTablePlayer[i].iMJHandDressID4))
                    {
                        attach.AttachJewelry(m_pTablePlayer[i].iMJHandDressID4);
                    }
                    else
                    {
                        attach.DettachJewelry(HandJewelry.JEWELRY_TYPE.Brooch);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True every frame unless CollideDelay started a pause. Example: CollideDelay at 10.0 s, then
    /// an Update at 10.1 s returns false and one at 10.25 s returns true and ends the pause.
    /// </summary>
    private bool _needUpdateCollide()
    {
        if (!m_bNeedDelay)
        {
            return true;
        }
        float curTime = Time.time;
        if ((curTime - m_fLastUpdate) > COLLIDE_INTERVAL)
        {
            m_bNeedDelay = false;
            m_fLastUpdate = curTime;
            return true;
        }
        return false;
    }
    
	/// <summary>
	/// Starts a 0.2 s pause of tile raycasting.
	/// </summary>
	public void CollideDelay()
    {
        m_fLastUpdate = Time.time;
        m_bNeedDelay = true;
    }
    protected override void OnUpdate() {
        base.OnUpdate();
    }

    // Update is called once per frame
    public void Update()
    {
        // Nothing runs until the base class reports it is initialised.
        if (!IsInited())
        {
            return;
        }
        OnUpdate();
        if (m_queueCreateHand.Count > 0 && m_bNowCanCreateHand)
        {
            if ((m_bHandTestVersion && sexChoosed && aniChoosed) || !m_bHandTestVersion)
            {
                // Builds are spaced at least one second apart, oldest request first.
                if (Time.time - m_fLastCreateHandTime > 1.0f)
                {
                    m_fLastCreateHandTime = Time.time;
                    if (m_bHandTestVersion)
                    {
                        CreateHand(m_queueCreateHand[0].playerindex, m_bIsBoy, m_iAniIndex, String.Empty);
                    }
                    else
                    {
                        CreateHand(m_queueCreateHand[0].playerindex, m_queueCreateHand[0].isBoy,
                                   m_queueCreateHand[0].aniIndex, m_queueCreateHand[0].param);
                    }
                    // The request is removed after its build is started, even when CreateHand then
                    // loads asynchronously.
                    m_queueCreateHand.RemoveAt(0);
                }
            }
        }
        // Only states 4 to 19 take tile input: from dice and flowers through turns and claims,
        // before a result.
        if ((AppInfo.iGameState < MAX_SEC_TIMEOUT)&&(AppInfo.iGameState >= 4))
        {
            // A GUI control holding the mouse or keyboard blocks tile picking, so button clicks do
            // not fall through onto tiles.
            if (UnityEngine.GUIUtility.hotControl == 0 && UnityEngine.GUIUtility.keyboardControl == 0 &&
                _needUpdateCollide())
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    // Only tiles still in the local player's hand react; all tiles share the name
                    // "MJPrefab".
                    if (hit.collider.gameObject.name == "MJPrefab" &&
                        hit.collider.gameObject.GetComponent<MJValue>().m_iPlayer == 1 &&
                        hit.collider.gameObject.GetComponent<MJValue>().m_bInHand)
                    {
                        MJValue mjv = hit.collider.gameObject.GetComponent<MJValue>();

                        if (mjv != null)
                        {
                            // In a choice mode the choice handlers do their own highlighting.
                            if (m_chooseStatus != CHOOSE_STATUS.CS_CHI && m_chooseStatus != CHOOSE_STATUS.CS_TING &&
                                m_chooseStatus != CHOOSE_STATUS.CS_GANG)
                            {
                                OnMouseOver(mjv.m_iValue, mjv);
                            }
                        }


                        if (Input.GetMouseButton(0))
                        {
                            // While the local player holds a claim offer, a click either answers
                            // the current choice or, in state 5 on the own turn, discards and
                            // gives up the claim.
                            if (m_iCurSpecialPlayer == 1)
                            {
                                if (m_chooseStatus == CHOOSE_STATUS.CS_CHI)
                                {
                                    OnChiStatusMouse(mjv.m_iValue, true);
                                    return;
                                }
                                else if (m_chooseStatus == CHOOSE_STATUS.CS_GANG)
                                {
                                    OnGangStatusMouse(mjv, true);
                                    return;
                                }
                                else if (m_chooseStatus == CHOOSE_STATUS.CS_TING)
                                {
                                    OnTingStatusMouse(mjv, true);
                                    return;
                                }
                                else
                                {
                                    if (AppInfo.iGameState == 5 && m_iCurSendPlayer == 1 &&
                                        m_cRHands[1].m_bCanPlayCard)
                                    {
                                        // A ready hand may only discard the tile it just drew.
                                        if (!m_bIfTing[1] || hit.collider.gameObject == m_cRHands[1].m_mjInNew)
                                        {
                                            m_iExpireCount = 0;
                                            HideAllActionBtn();
                                            m_iCurSpecialPlayer = -1;
                                            m_bCanSpecialAction = false;
                                            PlayCard(hit.collider.gameObject);
                                        }
                                    }
                                }
                            }
                            else if (m_iCurSendPlayer == 1 && m_cRHands[1].m_bCanPlayCard)
                            {
                                // No claim is open: a click on an own tile discards it when it is
                                // the player's turn.
                                m_iExpireCount = 0;
                                PlayCard(hit.collider.gameObject);
                            }
                        }
                        else if (Input.GetMouseButton(1))
                        {
                            // Right click cancels an open claim, or else discards the newly drawn
                            // tile.
                            if (m_iCurSpecialPlayer == 1)
                            {
                                m_iExpireCount = 0;
                                OnBtnCancel();
                            }
                            else if (m_iCurSendPlayer == 1 && m_cRHands[1].m_bCanPlayCard &&
                                     m_cRHands[1].m_mjInNew != null)
                            {
                                m_iExpireCount = 0;
                                PlayCard(m_cRHands[1].m_mjInNew);
                            }
                        }
                        else
                        {
                            // Without a button the pointer only previews the choice under it.
                            if (m_iCurSpecialPlayer == 1)
                            {
                                if (m_chooseStatus == CHOOSE_STATUS.CS_CHI)
                                {
                                    OnChiStatusMouse(mjv.m_iValue, false);
                                    return;
                                }
                                else if (m_chooseStatus == CHOOSE_STATUS.CS_GANG)
                                {
                                    OnGangStatusMouse(mjv, false);
                                    return;
                                }
                                else if (m_chooseStatus == CHOOSE_STATUS.CS_TING)
                                {
                                    OnTingStatusMouse(mjv, false);
                                    return;
                                }
                            }
                        }
                    }
                    else if (hit.collider.gameObject.name == "MJPrefab" || hit.collider.gameObject.name == "table")
                    {
                        // Pointing at the table or at other seats' tiles clears the hover
                        // highlight, and a right click there acts as on an own tile.
                        OnMouseOver(-1, null);
                        if (Input.GetMouseButton(1))
                        {
                            if (m_iCurSpecialPlayer == 1)
                            {
                                m_iExpireCount = 0;
                                OnBtnCancel();
                            }
                            else if (m_iCurSendPlayer == 1 && m_cRHands[1].m_bCanPlayCard &&
                                     m_cRHands[1].m_mjInNew != null)
                            {
                                m_iExpireCount = 0;
                                PlayCard(m_cRHands[1].m_mjInNew);
                            }
                        }
                    }
                }
            }
        }
        // A left click anywhere dismisses the emote dialog when no GUI control holds the mouse.
        if (MJFaceDlg.Instance().IsVisible() && UnityEngine.GUIUtility.hotControl == 0)
        {
            if (Input.GetMouseButton(0))
            {
                MJFaceDlg.Instance().Down();
            }
        }
    }
    
	/// <summary>
	/// Highlights every discarded or melded tile equal to the hovered value on all seats and,
	/// outside a choice mode, lifts the hovered tile in the own hand. -1 clears the highlights. The
	/// same value and tile as last time return early.
	/// </summary>
	private void OnMouseOver(int mjv, MJValue mjobject)
    {
        if (AppInfo.iGameState < 5 && AppInfo.iGameState >= MAX_SEC_TIMEOUT && mjv != -1)
        {
            return;
        }
        if (mjv == m_iLastMouseOnValue && m_cLastMouseOnMJ == mjobject)
        {
            return;
        }
        m_cLastMouseOnMJ = mjobject;
        m_iLastMouseOnValue = mjv;
        for (int i = 0; i < 4; i++)
        {
            if (m_cRHands[i] != null)
            {
                m_cRHands[i].ClearAbortAndActionSelected();
                m_cRHands[i].SetAbortAndActionSelected(mjv);
            }
        }
        if (m_chooseStatus == CHOOSE_STATUS.CS_NULL && m_cRHands[1] != null)
        {
            m_cRHands[1].ClearSelect();
            if (mjv != -1)
                m_cRHands[1].SetSelfHandSelected(mjobject);
        }
    }

    /// <summary>
    /// Ready-mode handler. The hovered tile must be one of the discard candidates in iTingCardNum,
    /// else nothing happens. A click sends the ready request with that candidate's winning tiles
    /// and discards the tile as a ready discard. Hovering shows the winning tiles and how many of
    /// each are still unseen.
    /// </summary>
    private void OnTingStatusMouse(MJValue mjv, bool mousedown)
    {
        int i;
        int outcardValue = 0;
        for (i = 0; i < m_curJudgeCardResult.iTingNum; i++)
        {
            if (m_curJudgeCardResult.iTingCardNum[i] == mjv.m_iValue)
            {
                outcardValue = m_curJudgeCardResult.iTingCardNum[i];
                break;
            }
        }
        // The loop ran to the end, so the tile is not a candidate.
        if (i == m_curJudgeCardResult.iTingNum)
        {
            return;
        }
        m_cRHands[1].ClearSelect();
        if (mousedown)
        {
            m_iExpireCount = 0;
            m_cRHands[1].ClearDisable();
            TingPaiReqDef tingCheck = new TingPaiReqDef();
            // The request declares ready; the winning tiles are copied in below.
            tingCheck.IfTing = 1;
            m_tingList.Clear();
            // The winning tiles for candidate i are stored in a row of ADD_CARD_COUNT (13) slots
            // at i*13; a zero or -1 ends the row. For candidate 2 the row starts at 26.
            for (int j = 0; j < ADD_CARD_COUNT; j++)
            {
                if (m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j] > 0)
                {
                    tingCheck.cTingCards[j] = (sbyte)(m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j]);
                    m_tingList.Add((int) tingCheck.cTingCards[j]);
                }
                else
                {
                    break;
                }
            }
            // The choice is made, so the turn clock stops without resetting.
            KillAutoPlayTimer(false);
            NewSkinScript.Instance().ShowCountDown(false, 1);
            m_bCanSpecialAction = false;
            SendClientMsg(tingCheck, (byte) MSG_ID.MSG_TINGPAI_REQ);
            // The tile is looked up by value in the local hand; failing to find it shows an error
            // before anything is discarded.
            GameObject card = m_cRHands[1].FindCardByValue(m_curJudgeCardResult.iTingCardNum[i]);
            if (card == null)
            {
                MessageBox.Instance().ShowCommonError("0x100052", m_curJudgeCardResult.iTingCardNum[0] + "");
                return;
            }
            // Marks the next discard of this hand as the ready discard.
            m_cRHands[1].SetWillTing(true);
            PlayCard(card, true);
            m_chooseStatus = CHOOSE_STATUS.CS_NULL;
            m_curJudgeCardResult.Clear();
            NewSkinScript.Instance().ShowTingCardChooser(false);
        }
        else
        {
            m_cRHands[1].SetSelfHandSelected(outcardValue, true);
            if (mjv.m_iValue == m_iLastMouseOnValue && m_cLastMouseOnMJ == mjv)
            {
                return;
            }
            if (m_cLastMouseOnMJ != mjv)
            {
                m_cLastMouseOnMJ = mjv;
            }
            if (m_iLastMouseOnValue != mjv.m_iValue)
            {
                m_iLastMouseOnValue = mjv.m_iValue;
                List<int> m_iCanTingAllNumber = new List<int>();
                List<int> m_GetTingNumber = new List<int>();
                // Finds the hovered candidate's row again and pairs each winning tile with its
                // unseen count from _getHandoutCardCount.
                for (int j = 0; j < m_curJudgeCardResult.iTingNum; j++)
                {
                    if (m_curJudgeCardResult.iTingCardNum[j] == m_iLastMouseOnValue)
                    {
                        for (int k = j * ADD_CARD_COUNT; k < (j + 1) * ADD_CARD_COUNT; k++)
                        {
                            if (m_curJudgeCardResult.iTingHuCardNum[k] > 0)
                            {
                                int num = _getHandoutCardCount(m_curJudgeCardResult.iTingHuCardNum[k]);
                                m_GetTingNumber.Add(num);
                                m_iCanTingAllNumber.Add(m_curJudgeCardResult.iTingHuCardNum[k]);
                            }
                            else
                            {
                                break;
                            }
                        }
                        break;
                    }
                }
                NewSkinScript.Instance().SetTingCard(m_iCanTingAllNumber, m_GetTingNumber);
            }
        }
    }

    /// <summary>
    /// Gang-choice handler for when several tiles could form a gang. The hovered tile must be in
    /// iGangCardNum. A click sends the gang request for it; hovering only lifts the matching tiles.
    /// </summary>
    private void OnGangStatusMouse(MJValue mjv, bool mousedown)
    {
        int i;
        int outcardValue = 0;
        for (i = 0; i < m_curJudgeCardResult.iGangNum; i++)
        {
            if (m_curJudgeCardResult.iGangCardNum[i] == mjv.m_iValue)
            {
                outcardValue = m_curJudgeCardResult.iGangCardNum[i];
                break;
            }
        }
        if (i == m_curJudgeCardResult.iGangNum)
        {
            return;
        }
        m_cRHands[1].ClearSelect();
        if (mousedown)
        {
            m_iExpireCount = 0;
            if (m_lastHandOutCard != null)
            {
                m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
            }

            m_cRHands[1].ClearDisable();
            SpecialCardsReqDef gangCheck = new SpecialCardsReqDef();
            gangCheck.cType = 3;
            // All four cards of the request carry the chosen tile value.
            for (int j = 0; j < 4; j++)
            {
                gangCheck.cCards[j] = (sbyte)(outcardValue);
            }
            // An iGangHandCardNum of 1 marks the gang as made on an existing peng, which the
            // server receives as cIfPengGang.
            if (m_curJudgeCardResult.iGangHandCardNum[i] == 1)
            {
                gangCheck.cIfPengGang = 1;
            }
            else
            {
                gangCheck.cIfPengGang = 0;
            }
            KillAutoPlayTimer(false);
            NewSkinScript.Instance().ShowCountDown(false, 1);
            m_bCanSpecialAction = false;
            SendClientMsg(gangCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
            m_chooseStatus = CHOOSE_STATUS.CS_NULL;
            // No discard may be made while the gang request is pending.
            m_cRHands[1].m_bCanPlayCard = false;
            m_curJudgeCardResult.Clear();
        }
        else
        {
            m_cRHands[1].SetSelfHandSelected(outcardValue, true);
            if (mjv.m_iValue == m_iLastMouseOnValue && m_cLastMouseOnMJ == mjv)
            {
                return;
            }
            if (m_cLastMouseOnMJ != mjv)
            {
                m_cLastMouseOnMJ = mjv;
            }
            if (m_iLastMouseOnValue != mjv.m_iValue)
            {
                m_iLastMouseOnValue = mjv.m_iValue;
            }
        }
    }

    /// <summary>
    /// False for seats outside 0 to m_iMaxPlayerNum - 1.
    /// </summary>
    public bool IsPlayerTing(int i)
    {
        if (i < 0 || i >= m_iMaxPlayerNum)
        {
            return false;
        }
        return m_bIfTing[i];
    }
	
	/// <summary>
	/// Chi-choice handler. mjv is the hovered value and m_chooseList holds the possible run starts.
	/// A hovered run start selects that run. A click sends it; hovering lifts the other two tiles
	/// of the run. A value that is no start returns without changes.
	/// </summary>
	public void OnChiStatusMouse(int mjv, bool mousedown)
    {
        int i;
        int outcardValue = 0;
        for (i = 0; i < m_chooseList.Count; i++)
        {
            if ((int)m_chooseList[i] == mjv)
            {
                outcardValue = (int)m_chooseList[i];
                break;
            }
            // A hovered tile that is not itself a start can still pick the last start. This
            // applies when the discard is that start and the tile is one or two above it, or when
            // the discard is one above it and the tile is two above it. Example: starts 0x13,
            // 0x14, 0x15 with 0x15 discarded; hovering 0x16 picks 0x15.
            if (m_lastHandOutCard != null)
            {
                m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
                int lastMouseOn = m_lastHandOutCard.GetComponent<MJValue>().m_iValue;
                if (lastMouseOn == (int)m_chooseList[m_chooseList.Count - 1])
                {
                    if (mjv == ((int)m_chooseList[m_chooseList.Count - 1] + 1) ||
                        mjv == ((int)m_chooseList[m_chooseList.Count - 1] + 2))
                    {
                        outcardValue = (int)m_chooseList[m_chooseList.Count - 1];
                        break;
                    }
                    continue;
                }
                if (lastMouseOn == ((int)m_chooseList[m_chooseList.Count - 1] + 1))
                {
                    if (mjv == (lastMouseOn + 1))
                    {
                        outcardValue = (int)m_chooseList[m_chooseList.Count - 1];
                        break;
                    }
                    continue;
                }
            }
        }
        // No start matched.
        if (i == m_chooseList.Count)
        {
            return;
        }
        m_cRHands[1].ClearSelect();
        if (mousedown)
        {
            NewSkinScript.Instance().ShowChiCardChooser(false);
            m_cRHands[1].ClearDisable();
            // The discard value goes with the chosen start; SendChiMessage leaves the discard out
            // of the request cards.
            sbyte sendValue = (sbyte)m_lastHandOutCard.GetComponent<MJValue>().m_iValue;
            KillAutoPlayTimer(false);
            NewSkinScript.Instance().ShowCountDown(false, 1);
            SendChiMessage(outcardValue, sendValue);
        }
        else
        {
            // Lifts the run's tiles except the discard: start 0x13 with 0x14 discarded lifts 0x13
            // and 0x15.
            for (int j = 0; j < 3; j++)
            {
                if ((outcardValue + j) != m_lastHandOutCard.GetComponent<MJValue>().m_iValue)
                {
                    m_cRHands[1].SetSelfHandSelected(outcardValue + j, false);
                }
            }
            // Clearing the tile makes the next hover compare by value only.
            m_cLastMouseOnMJ = null;
            if (mjv == m_iLastMouseOnValue)
            {
                return;
            }
            m_iLastMouseOnValue = mjv;
        }
    }
    
	/// <summary>
	/// Removes the first occurrence of the value from the local logic hand. When it is missing the
	/// hand is logged and false is returned, which the claim methods report as errors.
	/// </summary>
	private bool RemoveLogicCard(int m_iValue)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            if ((int)m_mjInHand[i] == m_iValue)
            {
                m_mjInHand.RemoveAt(i);
                return true;
            }
        }
        String text = String.Empty;
        for (int i = 0; i < m_mjInHand.Count; i++)
        {

            text += (int)m_mjInHand[i];
            text += " ";
        }
        Logger.Log("find (" + m_iValue + ") in (" + text + ")failed");
        return false;
    }
    
	/// <summary>
	/// Keeps the logic hand sorted after each insert; it always returns true.
	/// </summary>
	private bool AddLogicCard(int m_iValue)
    {
        m_mjInHand.Add(m_iValue);
        m_mjInHand.Sort(new IntSorter(true));
        return true;
    }
    
	/// <summary>
	/// Fades the tiles still in the wall out or back in.
	/// </summary>
	public void FadeOutTiledCard(bool isOut)
    {
        foreach (GameObject go in m_mjPublic)
        {
            if (isOut)
            {
                go.GetComponent<MJValue>().FadeOut();
            }
            else
            {
                go.GetComponent<MJValue>().FadeIn();
            }
        }
    }
	
    /// <summary>
    /// Shows every tile and moves it into four walls of 36, then, when asked, starts the
    /// player-info sequence that leads to the dice throw. Tile i goes to wall f[i / 36] at slot i %
    /// 36, so tile 40 goes to wall 3, slot 4. A second call before ThrowShaiZi skips the layout.
    /// </summary>
    public void WallCard(bool bThrowShaiZi)
    {
        if (!m_bCardWalled)
        {
            SoundController.Instance().PlayEffect("esound/effect/xipai",1);
            MJValue mj = null;
            // Maps the four blocks of 36 tiles to wall sides in the order 0, 3, 2, 1.
            int[] f = {0, 3, 2, 1};
            // The wall list is rebuilt in m_mjAllBak order, the order ClearTable shuffled.
            m_mjPublic.Clear();
            for (int i = 0; i < m_mjAllBak.Count; i++)
            {
                mj = ((GameObject)m_mjAllBak[i]).GetComponent<MJValue>();
                mj.FadeIn();
                mj.MoveTo(TableCoord.GetWallCardPos(f[i / (MAX_MJ_COUNT / 4)], i % (MAX_MJ_COUNT / 4)),
                          TableCoord.GetWallCardRot(f[i / (MAX_MJ_COUNT / 4)]), 0.6f, 2.0f, -1);
                m_mjPublic.Add(m_mjAllBak[i]);
            }
            m_bCardWalled = true;
        }
        if (bThrowShaiZi)
        {
            ShowPlayerInfo();
        }
    }
    
	/// <summary>
	/// Switches all four info dialogs to their pre-dice state; each reports back through
	/// PlayerInfoCallback. A missing dialog shows an error and leaves the count short, so the dice
	/// are not thrown.
	/// </summary>
	private void ShowPlayerInfo()
    {
        m_iPlayerInfoCount = 0;
        PlayerInfoDlg pid = null;
        for (int i = 0; i < 4; i++)
        {
            pid = NewSkinScript.Instance().GetPlayerInfoDlg(i);
            if (pid == null)
            {
                MessageBox.Instance().ShowCommonError("0x100053");
                return;
            }
            pid.SwitchSpecialStatus(-1, false, false, false, 1, new PlayerInfoDlg.CallBackFunType(PlayerInfoCallback));
        }
    }
    
	/// <summary>
	/// Throws the dice one second after the fourth dialog reports.
	/// </summary>
	private void PlayerInfoCallback()
    {
        m_iPlayerInfoCount++;
        if (m_iPlayerInfoCount == 4)
        {
            Invoke("ThrowShaiZi", 1.0f);
        }
    }
	
    /// <summary>
    /// Shows the points panel, then starts dealing: AddCardTimer runs every 0.25 s after a
    /// one-second delay. Before the final stage the round index shown is 0.
    /// </summary>
    public void RequestAddCard()
    {
        if(m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.SIGNUP_CHECK)
        {
			CompeteTipsDlg.Instance().ShowPoint(0, m_competeInfo.iCompeteCountInRound, m_iEachTaiMoney);
        }
        else
        {
			CompeteTipsDlg.Instance().ShowPoint(m_competeInfo.iFinalCurRoundIndex, m_competeInfo.iCompeteCountInRound, m_iEachTaiMoney);
        }
        
		// Stops the one-second repeat started by OnShaiZiThrowed, so this body runs once.
		CancelInvoke("RequestAddCard");
        m_iCardAddedCount = m_selfInHandBak.Count;
        m_bFirstAddCard = true;

        InvokeRepeating("AddCardTimer", 1.0f, 0.25f);
    }
    
	/// <summary>
	/// Returns the wall tile at m_iStartPos, removing it when del is true. Removal shifts the next
	/// tile into the same index, so draws run along the wall without moving m_iStartPos. An empty
	/// wall returns null; a tile found is made visible.
	/// </summary>
	public GameObject GetNextMJFromWallCard(bool del)
    {
        GameObject go = null;
        if (m_mjPublic.Count > 0)
        {
            if (m_iStartPos >= m_mjPublic.Count)
            {
                m_iStartPos = 0;
            }
            go = (GameObject)m_mjPublic[m_iStartPos];
            if (del)
            {
                m_mjPublic.RemoveAt(m_iStartPos);
            }
        }
        if (go != null)
        {
            go.GetComponent<MJValue>().SetVisible(true);
        }
        return go;
    }
    
	public GameObject GetNextMJFromWallCard()
    {
        return GetNextMJFromWallCard(true);
    }
    
	/// <summary>
	/// Deals up to four tiles to m_iCurSendPlayer per tick, then moves to the next seat. The
	/// remaining count drops only after the seat before the dealer, ((main + 3) % 4), is served.
	/// Trace from 13: three rounds of 4 give 9, 5 and 1 left, then a round of 1 reaches 0. Each
	/// seat gets 13 tiles and the timer stops.
	/// </summary>
	public void AddCardTimer()
    {
        int count = 0;
        if (m_iCardAddedCount > 4)
        {
            count = 4;
            // Only the last seat of a round lowers the count, so every seat in a round gets the
            // same number.
            if (m_iCurSendPlayer == (m_iMainPlayer + 3) % 4)
            {
                m_iCardAddedCount -= 4;
            }
        }
        else
        {
            count = m_iCardAddedCount;
            if (m_iCurSendPlayer == (m_iMainPlayer + 3) % 4)
            {
                m_iCardAddedCount = 0;
            }
        }
        AnimateScript ani = m_cRHands[m_iCurSendPlayer];

        for (int i = 0; i < count; i++)
        {
            try
            {
                // Peeks at the next tile without removing it so the local player's value can be
                // set before it is taken below.
                GameObject newcard = GetNextMJFromWallCard(false);

                if (m_iCurSendPlayer == 1)
                {
                    // Local values are taken from the end of the dealt list.
                    int cvalue = (int)m_selfInHandBak[m_selfInHandBak.Count - 1];
                    newcard.GetComponent<MJValue>().SetValue(cvalue);
                    m_selfInHandBak.RemoveAt(m_selfInHandBak.Count - 1);
                }
            }
            catch
            {
                Logger.Log("exception found.");
            }
            
            GameObject card = GetNextMJFromWallCard();
            if (m_iCurSendPlayer == 1)
            {
                AddLogicCard(card.GetComponent<MJValue>().m_iValue);
            }
            ani.AddCard(card, true);
        }
        SoundController.Instance().PlayEffect("esound/effect/lipai",1);
        // After the last tile the deal releases the message lock set in HandleDealCardsServer.
        if (m_iCardAddedCount == 0)
        {
            CancelInvoke("AddCardTimer");
            LockDelayMsg(false);
            m_newSkin.HideChangeSkinTips();
        }
        else
        {
            m_iCurSendPlayer++;
            m_iCurSendPlayer %= 4;
        }
    }
    
	/// <summary>
	/// Draws one replacement tile per flower of the given seat and passes flowers and replacements
	/// to its hand. For the local seat, replacements get their values from m_Cards2Flowers, and the
	/// logic hand drops the flowers and gains the replacements. Without a hand for the seat an
	/// error is shown.
	/// </summary>
	public void FlowerCard(int index)
    {
        m_iCurSendPlayer = index;
        AnimateScript ani = m_cRHands[m_iCurSendPlayer];
        if (ani == null)
        {
            MessageBox.Instance().ShowCommonError("0x100054");
            return;
        }
        if (m_iFlowers[m_iCurSendPlayer].Count > 0)
        {

            ArrayList cardsflower = new ArrayList();
            for (int i = 0; i < m_iFlowers[m_iCurSendPlayer].Count; i++)
            {
                GameObject card = GetNextMJFromWallCard();
                if (m_iCurSendPlayer == 1)
                {
                    card.GetComponent<MJValue>().SetValue((int)m_Cards2Flowers[i]);
                }
                cardsflower.Add(card);
                if (m_iCurSendPlayer == 1)
                {
                    RemoveLogicCard((int)m_iFlowers[m_iCurSendPlayer][i]);
                }
            }
            // Replacements are added only after all flowers are removed; m_Cards2Flowers must list
            // at least as many values as there are flowers.
            for (int i = 0; i < m_iFlowers[m_iCurSendPlayer].Count; i++)
            {
                if (m_iCurSendPlayer == 1)
                {
                    AddLogicCard((int)m_Cards2Flowers[i]);
                }
            }
            ani.FlowerCard(m_iFlowers[m_iCurSendPlayer], cardsflower);
        }
    }
    
	/// <summary>
	/// Takes the next wall tile, gives it the drawn value and hands it to the seat's fetch
	/// animation. The draw is also recorded as the last card of m_curSpecialResult, with its win
	/// flags cleared, for the next JudgeCard call.
	/// </summary>
	public void DispatchCard(int val, int index)
    {
        GameObject card = GetNextMJFromWallCard();
        card.GetComponent<MJValue>().SetValue(val);
        m_cRHands[index].FetchCard(card);
        m_lastDispatchCard = card;
        m_curSpecialResult.lastCard.iValue = 0x00;
        m_curSpecialResult.lastCard.bMiaoShou = 0x00;
        m_curSpecialResult.lastCard.bOther = 0x00;
        m_curSpecialResult.lastCard.bQiangGang = 0x00;
        // The tile byte holds the suit in the high four bits and the rank in the low four, e.g.
        // 0x25 is suit 2, rank 5. iType takes the suit and iValue the rank.
        m_curSpecialResult.lastCard.iType = ((val & 0xF0) >> 4);
        m_curSpecialResult.lastCard.iValue = (val & 0x0F);
    }
    
	/// <summary>
	/// Creates all 144 tiles face value 0 at their tiled positions, hidden unless asked. The same
	/// objects are kept in m_mjPublic for the current wall and in m_mjAllBak for every later round.
	/// </summary>
	private void GenerateMJ(bool bVisible)
    {
        GameObject mj;
        for (int i = 0; i < MAX_MJ_COUNT; i++)
        {
            mj = CreateMj(0, TableCoord.GetTiledCardPos(i), TableCoord.GetTiledCardRot());
            mj.GetComponent<MJValue>().SetVisible(bVisible);
            m_mjPublic.Add(mj);
        }
        for (int i = 0; i < MAX_MJ_COUNT; i++)
        {
            mj = m_mjPublic[i] as GameObject;
            mj.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetTiledCardPos(i),
                                                             TableCoord.GetTiledCardRot());
            m_mjAllBak.Add(mj);
        }
    }
    
	/// <summary>
	/// Instantiates a tile from the loaded prefab and names it "MJPrefab", the name Update's
	/// raycast checks.
	/// </summary>
	public GameObject CreateMj(int iValue, Vector3 pos, Vector3 angle)
    {
        GameObject copy = (GameObject)Instantiate(mjObject, pos, Quaternion.Euler(angle));
        copy.name = "MJPrefab";
        copy.GetComponent<MJValue>().SetUnifiedPosAndAngle(pos, angle);
        copy.GetComponent<MJValue>().SetValue(iValue);
        return copy;
    }
	
	/// <summary>
	/// Queues a hand build; Update runs it later, one per second.
	/// </summary>
	public void CheckHandTime(int playerIndex, bool bIsBoy, int aniIndex, string texName)
    {
        HandInfo info;
        info = new HandInfo();
        info.playerindex = playerIndex;
        info.isBoy = bIsBoy;
        info.aniIndex = aniIndex;
        info.param = texName;
        m_queueCreateHand.Add(info);
    }
    
	/// <summary>
	/// Builds both hands for a seat. A pooled pair of the same sex is reused first. If none is
	/// pooled, it copies matching prefabs from the hands list by name. Failing that, it asks
	/// whether both bundles are cached, and OnLHandCached and OnRHandCached finish the build. Old
	/// hands of the seat are destroyed first. When all four seats are ready, the usual start step
	/// follows: reconnect replay, walling in state 3, or an error.
	/// </summary>
	public void CreateHand(int playerIndex, bool bIsBoy, int aniIndex, string texName)
    {
        GameObject lhandX = null;
        GameObject handX = null;
        if (playerIndex < 0 || playerIndex > 3 || aniIndex < 0 && aniIndex > 3)
        {
            MessageBox.Instance().ShowCommonError("0x100055", String.Empty + playerIndex);
            return;
        }
        try{
        UnityEngine.Object lhandObj = null;
        UnityEngine.Object handObj = null;
        string hName = PathConfig.MakeHandResourceName(bIsBoy, true, aniIndex);
        string lname = PathConfig.MakeHandResourceName(bIsBoy, false, aniIndex);
        GameObject oldLhand = GameObject.Find("lhand" + playerIndex);
        if (oldLhand != null)
        {
            _setHandOK(playerIndex, false);
            Destroy(oldLhand);
        }
        oldLhand = GameObject.Find("hand" + playerIndex);
        if (oldLhand != null)
        {
            _setHandOK(playerIndex, false);
            Destroy(oldLhand);
        }
        // The first pooled pair with the right sex flag is taken and removed from the pool.
        for (int i = 0; i < m_listHandCache.Count; i++)
        {
            if (bIsBoy == m_listHandCache[i].isBoy)
            {
                lhandX = m_listHandCache[i].leftHand;
                lhandX.SetActive(true);
                lhandX.GetComponent<LhandScript>().Show(true);
                lhandX.transform.localPosition = TableCoord.GetInitLHandPos(playerIndex);
                lhandX.transform.localRotation = Quaternion.Euler(TableCoord.GetInitHandRotate(playerIndex));

                handX = m_listHandCache[i].rightHand;
                handX.SetActive(true);
                handX.GetComponent<AnimateScript>().Show(true);
                handX.transform.localPosition = TableCoord.GetInitHandPos(playerIndex);
                handX.transform.localRotation = Quaternion.Euler(TableCoord.GetInitHandRotate(playerIndex));

                m_listHandCache.RemoveAt(i);
                break;
            }
        }
        if (lhandX == null && handX == null)
        {
            for (int i = 0; i < hands.Count; i++)
            {
                if (hands[i].name == hName)
                {
                    lhandObj = hands[i];
                }
                if (hands[i].name == lname)
                {
                    handObj = hands[i];
                }
            }
            if (lhandObj != null && handObj != null)
            {
                lhandX = (GameObject) Instantiate(lhandObj,
                                                        TableCoord.GetInitLHandPos(playerIndex),
                                                        Quaternion.Euler(TableCoord.GetInitHandRotate(playerIndex)));
                handX = (GameObject) Instantiate(handObj,
                                                       TableCoord.GetInitHandPos(playerIndex),
                                                       Quaternion.Euler(TableCoord.GetInitHandRotate(playerIndex)));
                _setHandOK(playerIndex, true);
            }
            else
            {
                // One Parameter object goes to both cache checks, so whichever callback runs
                // second sees both results. intParam2 counts the callbacks and must start at 0.
                Parameter param = new Parameter();
                param.intParam1 = playerIndex;
                param.boolParam1 = false;
                param.boolParam2 = false;
                param.intParam2 = 0;
                param.intParam3 = aniIndex;
                param.boolParam3 = bIsBoy;
                // Keeps the seat's sex type as text for the later load callbacks.
                param.stringParam = String.Empty + m_pTablePlayer[playerIndex].cSexType;
                ResourceManager.Instance().IsResourceCached(PathConfig.GetHandPath(bIsBoy, true, aniIndex),
                                                            true, false, param, OnLHandCached);
                ResourceManager.Instance().IsResourceCached(PathConfig.GetHandPath(bIsBoy, false, aniIndex), true,
                                                            false, param, OnRHandCached);
            }
        }
        else
        {
            // A pooled entry missing either hand is an error and leaves the seat not ready.
            if (lhandX != null && handX != null)
            {
                _setHandOK(playerIndex, true);
            }
            else
            {
                MessageBox.Instance().ShowCommonError("0x100056");
                return;
            }
        }
        // Names follow "lhand" and "hand" plus the seat, which CheckReplaceHand and CreateHand
        // search for.
        if (lhandX != null)
        {
            lhandX.name = "lhand" + playerIndex;
            lhandX.GetComponent<LhandScript>().SetPlayerIndex(playerIndex); ;
        }
        if (handX != null)
        {
            m_cRHands[playerIndex] = handX.GetComponent<AnimateScript>();
            m_cRHands[playerIndex].name = "hand" + playerIndex;
            m_cRHands[playerIndex].SetPlayerIndex(playerIndex);
            m_cRHands[playerIndex].m_bIsBoy = bIsBoy;
        }
        if (_isAllHandOK())
        {
            CheckLoadJewelry();
            if (m_bStartFromAgainLogin && m_msgAgainLogin != null)
            {
                CallBackAgainLoginRes(m_msgAgainLogin, m_msgAgainLoginOffset, 0);
                m_msgAgainLogin = null;
            }
            else if (AppInfo.iGameState == 3)
            {
                WallCard(true);
            }
            else
            {
                MessageBox.Instance().ShowCommonError("0x100057");
            }
        }
        }
        catch(System.Exception e)
        {
            Logger.Log(e.Message);
            MessageBox.Instance().ShowCommonError("0x100058");
        }
    }
    
    /// <summary>
    /// Cache-check callback for the left hand; it mirrors OnRHandCached, and the shared Parameter
    /// carries both results. Once both answers are in, cached bundles are loaded with
    /// CheckReplaceHand as the callback. Otherwise the bundles are requested without a callback,
    /// and the default pair from the hands list is used now so the seat is not left empty.
    /// </summary>
    private void OnLHandCached(string str, bool ok, Parameter t_param)
    {
        t_param.boolParam1 = ok;
        t_param.intParam2 = t_param.intParam2 + 1;
        Logger.Log("OnLHandCached(" + t_param.intParam1 + "): cached=" + ok + " boy=" + t_param.boolParam3 +
                   " aniIndex=" + t_param.intParam3);
        // Acts only on the second of the two callbacks.
        if (t_param.intParam2 >= 2)
        {
            if (t_param.boolParam1 && t_param.boolParam2)
            {
                // Loads the left hand, then the right hand below, for the seat in intParam1 with
                // the animation index in intParam3.
                Parameter param = new Parameter();
                param.boolParam1 = t_param.boolParam3;
                param.boolParam2 = true;
                param.intParam1 = t_param.intParam3;
                param.intParam2 = t_param.intParam1;
                ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetHandPath(t_param.boolParam3, true, t_param.intParam3),
                                                           param, CheckReplaceHand, 0, true);
                param = new Parameter();
                param.boolParam1 = t_param.boolParam3;
                param.boolParam2 = false;
                param.intParam1 = t_param.intParam3;
                param.intParam2 = t_param.intParam1;
                ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetHandPath(t_param.boolParam3, false, t_param.intParam3),
                                                           param, CheckReplaceHand, 0, true);
            }
            else
            {
                ResourceManager.Instance().LoadLobbyAssets(
                    PathConfig.GetHandPath(t_param.boolParam3, true, t_param.intParam3), (Parameter)null, (OnLoadDone)null, 1, false);
                ResourceManager.Instance().LoadLobbyAssets(
                    PathConfig.GetHandPath(t_param.boolParam3, false, t_param.intParam3), (Parameter)null, (OnLoadDone)null, 1, false);
                // Entries 0 and 1 of the hands list hold the girl pair, 2 and 3 the boy pair.
                int pos = 0;
                if (t_param.boolParam3)
                {
                    pos = 2;
                }
                GameObject gamelhand = (GameObject) GameObject.Instantiate(hands[pos],
                                                                                 TableCoord.GetInitLHandPos(t_param.intParam1),
                                                                                 Quaternion.Euler(TableCoord.GetInitHandRotate(t_param.intParam1)));
                GameObject gamehand = (GameObject) GameObject.Instantiate(hands[pos + 1],
                                                                                TableCoord.GetInitHandPos(t_param.intParam1),
                                                                                Quaternion.Euler(TableCoord.GetInitHandRotate(t_param.intParam1)));

                if (gamelhand != null)
                {
                    gamelhand.name = "lhand" + t_param.intParam1;
                    gamelhand.GetComponent<LhandScript>().SetPlayerIndex(t_param.intParam1); ;
                }
                if (gamehand != null)
                {
                    m_cRHands[t_param.intParam1] = gamehand.GetComponent<AnimateScript>();
                    m_cRHands[t_param.intParam1].name = "hand" + t_param.intParam1;
                    m_cRHands[t_param.intParam1].m_bIsBoy = t_param.boolParam3;
                    m_cRHands[t_param.intParam1].SetPlayerIndex(t_param.intParam1);
                }
                // The default pair completes the seat at once.
                _setHandOK(t_param.intParam1, true);
                if (_isAllHandOK())
                {
                    CheckLoadJewelry();
                    if (m_bStartFromAgainLogin && m_msgAgainLogin != null)
                    {
                        CallBackAgainLoginRes(m_msgAgainLogin, m_msgAgainLoginOffset, 0);
						m_msgAgainLogin = null;
                    }
                    else if (AppInfo.iGameState == 3)
                    {
                        WallCard(true);
                    }
                    else
                    {
                        MessageBox.Instance().ShowCommonError("0x100059");
                    }
                }
            }
        }
        else
        {
            // The first callback only records its path; it waits for the second.
            t_param.stringParam = str;
        }
    }
    
	/// <summary>
	/// Cache-check callback for the right hand; it mirrors OnLHandCached, and the shared Parameter
	/// carries both results.
	/// </summary>
	private void OnRHandCached(string str, bool ok, Parameter t_param)
    {
        t_param.boolParam2 = ok;
        t_param.intParam2 = t_param.intParam2 + 1;
        Logger.Log("OnRHandCached(" + t_param.intParam1 + "): cached=" + ok + " boy=" + t_param.boolParam3 +
                   " aniIndex=" + t_param.intParam3);
        if (t_param.intParam2 >= 2)
        {
            if (t_param.boolParam1 && t_param.boolParam2)
            {
                Parameter param = new Parameter();
                param.boolParam1 = t_param.boolParam3;
                param.boolParam2 = true;
                param.intParam1 = t_param.intParam3;
                param.intParam2 = t_param.intParam1;
                // Passes the stored string on to CheckReplaceHand, which logs it.
                param.stringParam = t_param.stringParam;
                ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetHandPath(t_param.boolParam3, true, t_param.intParam3),
                                                           param, CheckReplaceHand, 0, true);
                param = new Parameter();
                param.boolParam1 = t_param.boolParam3;
                param.boolParam2 = false;
                param.intParam1 = t_param.intParam3;
                param.intParam2 = t_param.intParam1;
                param.stringParam = t_param.stringParam;
                ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetHandPath(t_param.boolParam3, false, t_param.intParam3), 
                                                           param, CheckReplaceHand, 0, true);
            }
            else
            {
                ResourceManager.Instance().LoadLobbyAssets(
                    PathConfig.GetHandPath(t_param.boolParam3, true, t_param.intParam3), (Parameter)null, (OnLoadDone)null, 1, false);
                ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetHandPath(t_param.boolParam3, false, t_param.intParam3), (Parameter)null, (OnLoadDone)null, 1, false);
                int pos = 0;
                if (t_param.boolParam3)
                {
                    pos = 2;
                }
                GameObject gamelhand = (GameObject) GameObject.Instantiate(hands[pos],
                                                                                 TableCoord.GetInitLHandPos(t_param.intParam1),
                                                                                 Quaternion.Euler(
                                                                                     TableCoord.GetInitHandRotate(
                                                                                         t_param.intParam1)));
                GameObject gamehand = (GameObject) GameObject.Instantiate(hands[pos + 1],
                                                                                TableCoord.GetInitHandPos(t_param.intParam1),
                                                                                Quaternion.Euler(
                                                                                    TableCoord.GetInitHandRotate(
                                                                                        t_param.intParam1)));
                if (gamelhand != null)
                {
                    gamelhand.name = "lhand" + t_param.intParam1;
                    gamelhand.GetComponent<LhandScript>().SetPlayerIndex(t_param.intParam1); ;
                }
                if (gamehand != null)
                {
                    m_cRHands[t_param.intParam1] = gamehand.GetComponent<AnimateScript>();
                    m_cRHands[t_param.intParam1].name = "hand" + t_param.intParam1;
                    m_cRHands[t_param.intParam1].m_bIsBoy = t_param.boolParam3;
                    m_cRHands[t_param.intParam1].SetPlayerIndex(t_param.intParam1);
                }
                _setHandOK(t_param.intParam1, true);
                if (_isAllHandOK())
                {
                    CheckLoadJewelry();
                    if (m_bStartFromAgainLogin && m_msgAgainLogin != null)
                    {
                        CallBackAgainLoginRes(m_msgAgainLogin, m_msgAgainLoginOffset, 0);
						m_msgAgainLogin = null;
                    }
                    else if (AppInfo.iGameState == 3)
                    {
                        WallCard(true);
                    }
                    else
                    {
                        MessageBox.Instance().ShowCommonError("0x100060");
                    }
                }
            }
        }
        else
        {
            t_param.stringParam = str;
        }
    }
    
	/// <summary>
	/// Shows a seated player's name, money, level, points and achievement, queues a hand build when
	/// the seat has none or its sex changed, and loads the portrait. An empty seat is only marked
	/// absent. For seat 1 it also updates buff, money and the role page, and hides the wait screen.
	/// </summary>
	public override void CallbackPlayerSitDown(int i)
    {
        if (m_pTablePlayer[i] == null)
        {
            m_newSkin.SetPlayerExist(i, false);
            return;
        }
        m_newSkin.SetWeedOutNotice(m_bOffLine);
        m_newSkin.SetPlayerExist(i, true);
        m_newSkin.SetPlayerName(i, m_pTablePlayer[i].szNickName);
        m_newSkin.SetPlayerMoneyLevel(i, m_pTablePlayer[i].iFirstMoney.ToString());
        m_newSkin.SetPlayerLevel(i, CalcLevelByExp(m_pTablePlayer[i].iExpValue));
        m_newSkin.SetPlayerPoint(i, m_pTablePlayer[i].iCompeteAmount);
        m_newSkin.SetPlayerAchieve(i, m_pTablePlayer[i].iAchievePoint.ToString());
        m_newSkin.SetIsBoy(i, (m_pTablePlayer[i].cSexType % 2 == 0));

        //create hand
        bool bIsBoy = (m_pTablePlayer[i].cSexType % 2 == 0);
        int aniIndex = 2;
        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
            aniIndex = 0;
        else
            aniIndex = 1;
        if (bIsBoy)
        {
            if (aniIndex == 1)
            {
                aniIndex = 2;
            }
        }
        if (bIsBoy)
        {
            if (aniIndex == 2)
            {
                aniIndex = 0;
            }
        }
        // The existing hand is kept when it matches the player's sex.
        if (m_cRHands[i] == null || m_cRHands[i].m_bIsBoy != bIsBoy)
        {
            try
            {
                CheckHandTime(i, bIsBoy, 0, String.Empty);
            }
            catch (Exception ex)
            {
                Logger.Log("settableuserInfo: " + ex.Message);
            }
        }

        // The full portrait is loaded only when the quality setting is 0 or higher.
        if (PlayerPrefsRW.GetQualityLevelFromSetting() >= 0)
        {
            m_pCharacter[i].LoadTexture(Character2.HEAD_TYPE.Full, (int)m_pTablePlayer[i].cSexType);
            PlayerInfoDlg pid = NewSkinScript.Instance().GetPlayerInfoDlg(i);
            pid.SetCharacter(m_pCharacter[i]);
        }
        if (i == 1)
        {
			CompeteTipsDlg.Instance().SetBuffA0(m_pTablePlayer[1].iBuffA0);
            PackDlg.Instance().SetToolItem((int)ToolItemID.ID_BK, m_pTablePlayer[i].iSecondMoney);
            NewSkinScript.Instance().ShowWaitDesk(false);
            SetCommonUIInfo();
        }
    }
	
    /// <summary>
    /// Callback when a seat's draw animation ends. It must be the seat on turn, otherwise an error
    /// is shown. For the local player it starts the turn clock, auto-discards a suit-4 tile, offers
    /// any gang, ready or hu, and auto-discards in ready state when nothing is offered. For an
    /// offline opponent it holds messages for 3 s.
    /// </summary>
    public void OnFinishFetchCard(int iCur)
    {
        if (m_iCurSendPlayer != iCur)
        {
            MessageBox.Instance().ShowCommonError("0x100061");
            return;
        }
        LockDelayMsg(false);
        if (iCur == 1)
        {
            SetAutoPlayTimer();
            NewSkinScript.Instance().ShowCountDown(true, iCur);
        }
        // A tile with suit nibble 4 is discarded at once, the way flowers are handled in this
        // class.
        if (m_iCurSendPlayer == 1 && m_lastDispatchCard != null &&
            ((m_lastDispatchCard.GetComponent<MJValue>().m_iValue >> 4) & 0x0F) == 0x04)
        {
            PlayCard(m_lastDispatchCard);
        }
        else if (m_iCurSendPlayer == 1)
        {
            // CheckSelfSpecialCard shows any buttons and gives the local player a claim window.
            if (CheckSelfSpecialCard(m_lastDispatchCard.GetComponent<MJValue>().m_iValue))
            {
                m_iCurSpecialPlayer = 1;
                m_bCanSpecialAction = true;
            }
            else
            {
                if (m_bIfTing[1])
                {
                    PlayCard(m_lastDispatchCard);
                }
            }
            if (m_cRHands[1] != null)
            {
                GameObject lHand = m_cRHands[1].GetLeftHand();
                if (lHand != null)
                {
                    LhandScript lhand = lHand.GetComponent<LhandScript>();
                    if (lhand != null)
                    {
                        // Pulls the left hand back after the local draw.
                        lhand.ForceBack();
                    }
                }
            }
        }
        else
        {
            if (iCur >= 0 && iCur < m_iMaxPlayerNum)
            {
                if (m_bOffLine[iCur])
                {
                    LockDelayMsg(true);
                    // UnlockDisconnectPlayDelayTime releases the hold after three seconds.
                    Invoke("UnlockDisconnectPlayDelayTime", (float) 3);
                }
            }
        }
    }

    private void UnlockDisconnectPlayDelayTime()
    {
        LockDelayMsg(false);
    }
	
    /// <summary>
    /// Callback when a discard lands; the tile becomes the one claims refer to.
    /// </summary>
    public void OnHandOutCard(GameObject obj)
    {
        m_lastHandOutCard = obj;
        LockDelayMsg(false);
    }
	
	/// <summary>
	/// Takes the tile out of its owner's discard row and gives it to the claiming seat. A null tile
	/// counts as success. A tile without a valid owner (0 to 3) is logged and false is returned.
	/// </summary>
	public bool RemoveAbortCardAndChangeOwner(GameObject go, int tplayer )
    {
        if (go == null)
        {
            return true;
        }
        int theOwner = go.GetComponent<MJValue>().m_iPlayer;
        if (theOwner >= 0 && theOwner < 4)
        {
            m_cRHands[theOwner].RemoveAbortCard(go);
            go.GetComponent<MJValue>().m_iPlayer = tplayer;
            return true;
        }
        Logger.Log("lastHandoutCard: " + go + " value=" + go.GetComponent<MJValue>().m_iValue + " player=" + go.GetComponent<MJValue>().m_iPlayer);
        return false;
    }
    
	/// <summary>
	/// Callback after a peng animation. The taken discard moves to the claimer. If the local player
	/// claimed and the new hand can declare ready, state 5 is set and the ready window stays open.
	/// Otherwise the claim ends.
	/// </summary>
	public void OnFinishPengCard()
    {
        ContinuePlayTimer();
        LockDelayMsg(false);
        if (!RemoveAbortCardAndChangeOwner(m_lastHandOutCard, m_iCurSpecialPlayer))
        {
            MessageBox.Instance().ShowCommonError("0x100062");
            return;
        }

        if (m_iCurSpecialPlayer == 1 && CheckTingStatus())
        {
            AppInfo.iGameState = 5;
            m_bCanSpecialAction = true;
        }
        else
        {
            m_iCurSpecialPlayer = -1;
        }
    }
    
	/// <summary>
	/// Callback after an exposed gang from a discard; the discard moves to the claimer and the
	/// claim ends.
	/// </summary>
	public void OnFinishGangCard()
    {
        ContinuePlayTimer();
        LockDelayMsg(false);
        if (!RemoveAbortCardAndChangeOwner(m_lastHandOutCard, m_iCurSpecialPlayer))
        {
            MessageBox.Instance().ShowCommonError("0x100063");
            return;
        }
        m_iCurSpecialPlayer = -1;
    }
    
	/// <summary>
	/// Callback after a chi animation; same steps as after a peng, including the ready check for
	/// the local player.
	/// </summary>
	public void OnFinishChiCard()
    {
        ContinuePlayTimer();
        LockDelayMsg(false);
        if (!RemoveAbortCardAndChangeOwner(m_lastHandOutCard, m_iCurSpecialPlayer))
        {
            MessageBox.Instance().ShowCommonError("0x100064");
            return;
        }
        if (m_iCurSpecialPlayer == 1 && CheckTingStatus())
        {
            AppInfo.iGameState = 5;
            m_bCanSpecialAction = true;
        }
        else
        {
            m_iCurSpecialPlayer = -1;
        }
    }
    
	/// <summary>
	/// Callback after a concealed or added gang; no discard changes owner.
	/// </summary>
	public void OnFinishAGangCard()
    {
        ContinuePlayTimer();
        LockDelayMsg(false);
        m_iCurSpecialPlayer = -1;
    }
    
	/// <summary>
	/// Counts finished push-downs. With a winner, three hands push down, so the result dialog opens
	/// on the third. Without one all four do, and the no-winner dialog opens on the fourth.
	/// </summary>
	public void OnFinishPushDown()
    {
        m_iPushDownCount++;
        if (m_bNotLiuJu && m_iPushDownCount == 3)
        {
            AccountDlg accountDlg = m_newSkin.GetAccountDlg();
            accountDlg.Show(true);
        }
        else if (!m_bNotLiuJu && m_iPushDownCount == 4)
        {
            AccountLiujuDlg.Instance().Show(true);
        }
    }
    
	/// <summary>
	/// Callback after a win animation. A win on a discard first moves that discard to the winner.
	/// The other seats then push their hands down, and the other players' winning tiles are shown.
	/// </summary>
	public void OnFinishHu(bool bHuSelf)
    {
        if (!bHuSelf && !RemoveAbortCardAndChangeOwner(m_lastHandOutCard, m_iCurSpecialPlayer))
        {
            MessageBox.Instance().ShowCommonError("0x100065");
            return;
        }
        m_iCurSpecialPlayer = -1;
        AccountDlg m_cAccountDlg = m_newSkin.GetAccountDlg();
        int winner = m_cAccountDlg.GetWinIndex();
        for (int i = 0; i < m_iMaxPlayerNum; i++)
        {
            if (i != winner && m_cRHands[i] != null)
            {
                m_cRHands[i].PushDownCard();
            }
        }
        m_newSkin.ShowOtherTingCard(true);
    }

    /// <summary>
    /// Switches off the point light when SystemInfo.graphicsPixelFillrate reports exactly 425.
    /// </summary>
    public void CheckCloseLightOn425()
    {
        if (SystemInfo.graphicsPixelFillrate == 425)
        {
            GameObject gamePointLight = GameObject.Find("lightPoint");
            if (gamePointLight != null)
            {
                UnityEngine.Light pointLight = gamePointLight.GetComponent<Light>();
                if (pointLight != null)
                {
                    pointLight.enabled = false;
                }
            }
        }
    }
    
	/// <summary>
	/// Dims the point and directional lights to 60% of their first intensity, or restores them; an
	/// intensity of 1.5 becomes 0.9. Lights are found once and their first intensities cached.
	/// </summary>
	public void TurnOffLight(bool off)
    {
        if (m_cAllLights.Count == 0)
        {
            GameObject gamePointLight = GameObject.Find("lightPoint");
            if (gamePointLight != null)
            {
                UnityEngine.Light pointLight = gamePointLight.GetComponent<Light>();
                if (pointLight != null)
                {
                    m_cAllLights.Add(pointLight);
                    m_cAllLightRates.Add(pointLight.intensity);
                }
            }
            GameObject gameDirLight = GameObject.Find("lightDir");
            if (gameDirLight != null)
            {
                UnityEngine.Light dirLight = gameDirLight.GetComponent<Light>();
                if (dirLight != null)
                {
                    m_cAllLights.Add(dirLight);
                    m_cAllLightRates.Add(dirLight.intensity);
                }
            }
        }
        for (int i = 0; i < m_cAllLights.Count; i++)
        {
            if (m_cAllLights[i] != null)
            {
                if (off)
                {
                    m_cAllLights[i].intensity = m_cAllLightRates[i] * 0.6f;
                }
                else
                {
                    m_cAllLights[i].intensity = m_cAllLightRates[i];
                }
            }
        }
        CheckCloseLightOn425();
    }
	
    /// <summary>
    /// Sends an empty sit-down request.
    /// </summary>
    public void OnBtnStart()
    {
        SitDownReqDef msg = new SitDownReqDef();
        SendClientMsg(msg, (byte) MSG_ID.MSG_P2TR_DOSITDOWN);
    }
	
	/// <summary>
	/// Hides every claim button and clears the hu offer. Resetting hotControl matters because
	/// Update ignores tiles while a GUI control holds the mouse.
	/// </summary>
	public void HideAllActionBtn()
	{
		ClearAllTimeoutAction();
		NewSkinScript newskin= NewSkinScript.Instance();
		newskin.ShowChiBtn(false);
		newskin.ShowGangBtn(false);
		newskin.ShowPengBtn(false);
		newskin.ShowHuBtn(false);
		newskin.ShowTingBtn(false);
		newskin.ShowCancelBtn(false);
        UnityEngine.GUIUtility.hotControl = 0;  
	}
    
	/// <summary>
	/// True when a run starting at startValue can take cardTobeChi, which means each of the other
	/// two values is in the local hand. Example: start 0x23 with 0x24 discarded needs 0x23 and 0x25
	/// in hand. A run whose values leave the discard's suit nibble returns false.
	/// </summary>
	public bool FindChi(int startValue, int cardTobeChi)
    {
        int cs = (startValue & 0xF0) >> 4, vs = (startValue & 0x0F);
        int ct = (cardTobeChi & 0xF0) >> 4;
        if (cs != ct || vs < 1 && vs > 9)
        {
            return false;
        }
        for (int i = 0; i < 3; i++)
        {
            bool bFound = false;
            int curChiValue = startValue + i;
            if (curChiValue == cardTobeChi)
            {
                continue;
            }
            if ((curChiValue & 0xF0) != (cardTobeChi & 0xF0))
            {
                return false;
            }
            for (int j = 0; j < m_mjInHand.Count; j++)
            {
                if ((int)m_mjInHand[j] == curChiValue)
                {
                    bFound = true;
                    break;
                }
            }
            if (!bFound)
            {
                return false;
            }
        }
        return true;
    }
	
	/// <summary>
	/// Sends a chi request (type 1) whose cards are the run values other than the last discard;
	/// start 0x13 with 0x14 discarded sends 0x13 and 0x15.
	/// </summary>
	public void SendChiMessage(int start, int card)
    {
        SpecialCardsReqDef check = new SpecialCardsReqDef();
        check.cType = 1;
        sbyte sendvalue = (sbyte)m_lastHandOutCard.GetComponent<MJValue>().m_iValue;

        int index = 0;

        for (int i = 0; i < 3; i++)
        {
            if (start + i != sendvalue)
            {
                check.cCards[index++] = (sbyte)(start + i);
            }
        }
        m_bCanSpecialAction = false;
        SendClientMsg(check, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        m_chooseStatus = CHOOSE_STATUS.CS_NULL;
    }
	
	/// <summary>
	/// Reports a client network error to the server with its text and code.
	/// </summary>
	public void SendNetErrorMsg(string error_str,int error_id)
	{
		FactoryMessage.ClientNetErrorDef client_net_error = new FactoryMessage.ClientNetErrorDef();
		client_net_error.szErrorInfo = error_str;
		client_net_error.iErrorCode[0] = error_id;
		SendClientMsg(client_net_error, (byte)MSG_ID.MSG_CLIENT_NETERROR);
	}
	
	/// <summary>
	/// Finds which runs can take the last discard by trying start values discard - 2, discard - 1
	/// and the discard itself. None shows an error. One is sent at once. Several switch to chi
	/// choice mode with a 5-second clock, disable tiles outside the runs and show the chooser.
	/// </summary>
	public void OnBtnChi()
    {
        m_iExpireCount = 0;
        HideAllActionBtn();
        int mouseOn = m_lastHandOutCard.GetComponent<MJValue>().m_iValue;

        m_chooseList.Clear();
        for (int i = mouseOn - 2; i < mouseOn + 1; i++)
        {
            if (FindChi(i, mouseOn))
            {
                m_chooseList.Add(i);
            }
        }
        if (m_chooseList.Count == 0)
        {
            MessageBox.Instance().ShowCommonError("0x100066");
            return;
        }
        else if (m_chooseList.Count == 1)
        {
            KillAutoPlayTimer(false);
            NewSkinScript.Instance().ShowCountDown(false, 1);
            m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
            sbyte sendValue = (sbyte)m_lastHandOutCard.GetComponent<MJValue>().m_iValue;
            SendChiMessage((int)m_chooseList[0], sendValue);
        }
        else
        {
            m_chooseStatus = CHOOSE_STATUS.CS_CHI;
            SetAutoPlayTimer(5);
            List<int> set_chi_card_list = new List<int>();
            for (int i = 0; i < m_chooseList.Count; i++)
            {
                // Collects the tiles of every possible run except the discard; the other own tiles
                // are disabled.
                for (int j = 0; j < 3; j++)
                {
                    if (((int)m_chooseList[i] + j) != mouseOn)
                    {
                        set_chi_card_list.Add((int)m_chooseList[i] + j);
                    }
                }
            }
            m_cRHands[1].SetSelfHandDisableIfNotIn(set_chi_card_list.ToArray());
            NewSkinScript ns = NewSkinScript.Instance();
            // The chooser takes three starts, or two and -1.
            if (m_chooseList.Count == 3)
            {
                ns.SetPossibleChiCard((int)m_chooseList[0], (int)m_chooseList[1], (int)m_chooseList[2]);
            }
            else
            {
                ns.SetPossibleChiCard((int)m_chooseList[0], (int)m_chooseList[1], -1);
            }
            ns.ShowChiCardChooser(true);
        }
    }
    
	/// <summary>
	/// Sends a peng request (type 2) on the last discard. With no last discard it shows an error
	/// and sends nothing.
	/// </summary>
	public void OnBtnPeng()
    {
        m_iExpireCount = 0;
        HideAllActionBtn();
        if (m_lastHandOutCard == null)
        {
            MessageBox.Instance().ShowCommonError("0x100067");
            return;
        }
        m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);

        KillAutoPlayTimer(false);
        NewSkinScript.Instance().ShowCountDown(false, 1);
        m_bCanSpecialAction = false;
        SpecialCardsReqDef pengCheck = new SpecialCardsReqDef();
        pengCheck.cType = 2;
        pengCheck.cCards[0] = (sbyte)m_lastHandOutCard.GetComponent<MJValue>().m_iValue;
        SendClientMsg(pengCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
    }
    
	/// <summary>
	/// Gang on the own turn (draw or meld) or on a discard. On the own turn, several options open
	/// gang choice mode with a 5-second clock, and one option is sent at once with the peng-gang
	/// flag from the judge result. Without options an error is shown. On a discard, the gang is on
	/// that tile.
	/// </summary>
	public void OnBtnGang()
    {
        m_iExpireCount = 0;
        HideAllActionBtn();
        if (m_iCurSendPlayer == m_iCurSpecialPlayer)
        {
            if (m_curJudgeCardResult.iGangNum > 1)
            {
                m_chooseStatus = CHOOSE_STATUS.CS_GANG;
                SetAutoPlayTimer(5);
                m_cRHands[1].SetSelfHandDisableIfNotIn(m_curJudgeCardResult.iGangCardNum);
            }
            else if (m_curJudgeCardResult.iGangNum == 1)
            {
                if (m_lastHandOutCard != null)
                {
                    m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
                }
                SpecialCardsReqDef gangCheck = new SpecialCardsReqDef();
                gangCheck.cType = 3;
                // The tile value goes into the first and fourth cards; the middle two stay unset
                // here.
                gangCheck.cCards[0] = gangCheck.cCards[3] = (sbyte)m_curJudgeCardResult.iGangCardNum[0];
                Logger.Log("Gang: " + gangCheck.cCards[0]);
                if (m_curJudgeCardResult.iPengGang == 1)
                {
                    gangCheck.cIfPengGang = 1;
                }
                KillAutoPlayTimer(false);
                NewSkinScript.Instance().ShowCountDown(false, 1);
                m_bCanSpecialAction = false;
                SendClientMsg(gangCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
                m_cRHands[1].m_bCanPlayCard = false;
            }
            else
            {
                MessageBox.Instance().ShowCommonError("0x100068");
                return;
            }
        }
        else
        {
            if (m_lastHandOutCard == null)
            {
                MessageBox.Instance().ShowCommonError("0x100069");
                return;
            }
            m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
            SpecialCardsReqDef gangCheck = new SpecialCardsReqDef();
            gangCheck.cType = 3;
            gangCheck.cCards[0] = gangCheck.cCards[3] = (sbyte)m_lastHandOutCard.GetComponent<MJValue>().m_iValue;
            KillAutoPlayTimer(false);
            NewSkinScript.Instance().ShowCountDown(false, 1);
            m_bCanSpecialAction = false;
            SendClientMsg(gangCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        }
    }
    
	/// <summary>
	/// Enters ready choice mode: only the discard candidates stay usable, the chooser opens empty,
	/// and the player has 5 seconds.
	/// </summary>
	public void OnBtnTing()
    {
        m_iExpireCount = 0;
        HideAllActionBtn();
        m_chooseStatus = CHOOSE_STATUS.CS_TING;
        m_cRHands[1].SetSelfHandDisableIfNotIn(m_curJudgeCardResult.iTingCardNum);
        NewSkinScript.Instance().ShowTingCardChooser(true);
        OnMouseOver(-1, null);
        NewSkinScript.Instance().SetTingCard(new List<int>(), new List<int>());
        SetAutoPlayTimer(5);
    }
    
	/// <summary>
	/// Sends a hu request (type 4); discarding is blocked and the clock reset while it is pending.
	/// </summary>
	public void OnBtnHu()
    {
        m_iExpireCount = 0;
        HideAllActionBtn();
        if (m_lastHandOutCard != null)
        {
            m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
        }
        SpecialCardsReqDef huCheck = new SpecialCardsReqDef();
        huCheck.cType = 4;
        m_bCanSpecialAction = false;
        SendClientMsg(huCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        m_cRHands[1].m_bCanPlayCard = false;
        KillAutoPlayTimer(true);
    }
	
	/// <summary>
	/// Clears the round and lays the freshly shuffled tiles into walls without throwing dice.
	/// </summary>
	public void OnAccountContinue()
	{
        ClearTable();
        WallCard(false);
        LockDelayMsg(false);
	}
    
	public void OnAccountQuit()
    {
        AssetUpdate.Quit();
    }
    /// <summary>
    /// A hu counts only while a claim window is open (state 6).
    /// </summary>
    public bool GetSpecialHu()
    {
        return (m_bCanHu && AppInfo.iGameState == 6);
    }

    public void SetSpecialHu(bool canhu)
    {
        m_bCanHu = canhu;
    }

    public bool GetSpecialGang()
    {
        return false;
    }

    public void SetSpecialGang(bool canGang)
    {
    }

    public bool GetSpecialPeng()
    {
        return false;
    }

    public void SetSpecialPeng(bool canPeng)
    {
    }

    public bool GetSpecialChi()
    {
        return false;
    }
    
	public void SetSpecialChi(bool canChi)
    {
    }

    /// <summary>
    /// Clears the recorded hu offer.
    /// </summary>
    public void ClearAllTimeoutAction()
    {
        m_bCanHu = false;
    }

    /// <summary>
    /// Called when the claim clock expires. It closes any choice mode, then declines the open
    /// claim. In state 6 that sends a cancel (type 0); after the player's own draw with a hu
    /// available it sends type 5. On the own turn it then discards the drawn tile in ready state or
    /// restarts the clock. The later branches return true and make AutoPlayCard skip its own
    /// discard; the path shown here returns false.
    /// </summary>
    public bool OnTimeoutCancel()
    {
        m_cRHands[1].ClearDisable();
        m_cRHands[1].ClearSelect();
        m_chooseList.Clear();
        if (m_lastHandOutCard != null)
        {
            m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
        }
        if (m_chooseStatus == CHOOSE_STATUS.CS_CHI)
        {
            NewSkinScript.Instance().ShowChiCardChooser(false);
        }
        else if (m_chooseStatus == CHOOSE_STATUS.CS_TING)
        {
            NewSkinScript.Instance().ShowTingCardChooser(false);
        }
        m_chooseStatus = CHOOSE_STATUS.CS_NULL;

        if (GetSpecialGang())
        {
            OnBtnGang();
            return true;
        }
        else if (GetSpecialPeng())
        {
            OnBtnPeng();
            return true;
        }
        else if (GetSpecialChi())
        {
            OnBtnChi();
            return true;
        }
        HideAllActionBtn();
        // State 6 is a claim on someone's discard, so declining is sent as type 0.
        if (AppInfo.iGameState == 6)
        {
            Logger.Log("special test cancel found.");
            SpecialCardsReqDef cancelCheck = new SpecialCardsReqDef();
            cancelCheck.cType = 0;
            m_bCanSpecialAction = false;
            SendClientMsg(cancelCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        }
        else if (m_curJudgeCardResult.cIfHu == 1)
        {
            SpecialCardsReqDef huCheck = new SpecialCardsReqDef();
            huCheck.cType = 5;
            SendClientMsg(huCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        }
        m_iCurSpecialPlayer = -1;
        if (m_iCurSendPlayer != 1)
        {
            NewSkinScript.Instance().ShowCountDown(false, -1);
        }
        else
        {
            if (m_bIfTing[1])
            {
                PlayCard(m_lastDispatchCard);
            }
            else
            {
                SetAutoPlayTimer();
            }
        }
        CollideDelay();
        return false;
    }
    
	/// <summary>
	/// The player's cancel button; the same steps as OnTimeoutCancel, but only while a claim window
	/// is open. It also kills the clock in state 6 and resets the timeout count.
	/// </summary>
	public void OnBtnCancel()
    {
        if (!m_bCanSpecialAction)
        {
            Logger.Log("m_bCanSpecialAction = " + m_bCanSpecialAction);
            return;
        }
        m_cRHands[1].ClearDisable();
        m_cRHands[1].ClearSelect();
        m_chooseList.Clear();
        m_iExpireCount = 0;
        if (m_lastHandOutCard != null)
        {
            m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(false);
        }
        if (m_chooseStatus == CHOOSE_STATUS.CS_CHI)
        {
            NewSkinScript.Instance().ShowChiCardChooser(false);
        }
        else if (m_chooseStatus == CHOOSE_STATUS.CS_TING)
        {
            NewSkinScript.Instance().ShowTingCardChooser(false);
        }
        m_chooseStatus = CHOOSE_STATUS.CS_NULL;

        HideAllActionBtn();

        if (AppInfo.iGameState == 6)
        {
            KillAutoPlayTimer(true);
            SpecialCardsReqDef cancelCheck = new SpecialCardsReqDef();
            cancelCheck.cType = 0;
            m_bCanSpecialAction = false;
            SendClientMsg(cancelCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        }
        else if (m_curJudgeCardResult.cIfHu == 1)
        {
            SpecialCardsReqDef huCheck = new SpecialCardsReqDef();
            huCheck.cType = 5;
            SendClientMsg(huCheck, (byte) MSG_ID.MSG_SPECIALCARDS_REQ);
        }
        m_iCurSpecialPlayer = -1;
        if (m_iCurSendPlayer != 1)
        {
            NewSkinScript.Instance().ShowCountDown(false, -1);
        }
        else
        {
            if (m_bIfTing[1])
            {
                PlayCard(m_lastDispatchCard);
            }
            else
            {
                SetAutoPlayTimer();
            }
        }

        CollideDelay();
    }

    /// <summary>
    /// Flips the sort order of the local hand.
    /// </summary>
    public void OnBtnSort()
    {
        m_cRHands[1].ReverseSortOrder();
    }

    /// <summary>
    /// Asks JudgeCard whether the current hand can declare ready. If so, it shows the ready and
    /// cancel buttons and returns true. A hand already in ready state returns false at once. The
    /// results are converted back to tile bytes, and -1 entries in the winning-tile rows are kept
    /// as the row end.
    /// </summary>
    public bool CheckTingStatus()
    {
        if (m_bIfTing[1])
        {
            return false;
        }
        int[] mjarray = new int[m_mjInHand.Count];
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            mjarray[i] = JudgeCard.MakeCharToCardNum((sbyte)(int)m_mjInHand[i]);
        }
        m_curJudgeCardResult.Clear();
        // Only the ready check is enabled in this call.
        JudgeCard.JudgeSpecialResult(mjarray, m_mjInHand.Count, -1, m_curSpecialResult, false, -1, 0, false, false, true,
                                     false, ref m_curJudgeCardResult);
        for (int i = 0; i < m_curJudgeCardResult.iTingNum; i++)
        {
            m_curJudgeCardResult.iTingCardNum[i] =
                JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iTingCardNum[i]);

            for (int j = 0; j < ADD_CARD_COUNT; j++)
            {
                if (m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j] != -1)
                {
                    m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j] =
                        JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j]);
                }
            }
        }
        NewSkinScript ns = NewSkinScript.Instance();
        HideAllActionBtn();
        if (m_curJudgeCardResult.iTingNum > 0 && !m_bIfTing[1])
        {
            ns.ShowTingBtn(true);
            ns.ShowCancelBtn(true);
            return true;
        }
        return false;
    }
    
	/// <summary>
	/// Judges the local hand after its own draw of lastValue and shows a button for each option:
	/// gang, ready (unless already ready) and hu, plus cancel. Returns true when any option exists.
	/// All result numbers are converted back to tile bytes first.
	/// </summary>
	public bool CheckSelfSpecialCard(int lastValue)
    {
        int[] mjarray = new int[m_mjInHand.Count];
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            mjarray[i] = JudgeCard.MakeCharToCardNum((sbyte)(int)m_mjInHand[i]);
        }
        m_curJudgeCardResult.Clear();
        // Passes the ready flag and the drawn tile so the judge can test a win on the draw.
        JudgeCard.JudgeSpecialResult(mjarray, m_mjInHand.Count, -1, m_curSpecialResult, m_bIfTing[1],
                                     JudgeCard.MakeCharToCardNum((sbyte) lastValue), 0, true, true, true, false,
                                     ref m_curJudgeCardResult);
        for (int i = 0; i < m_curJudgeCardResult.iGangNum; i++)
        {
            m_curJudgeCardResult.iGangCardNum[i] =
                JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iGangCardNum[i]);
        }
        for (int i = 0; i < m_curJudgeCardResult.iChiNum; i++)
        {
            m_curJudgeCardResult.iChiCardNum[i] =
                JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iChiCardNum[i]);
        }
        m_curJudgeCardResult.iPengCardNum =
            JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iPengCardNum);
        for (int i = 0; i < m_curJudgeCardResult.iTingNum; i++)
        {
            m_curJudgeCardResult.iTingCardNum[i] =
                JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iTingCardNum[i]);

            for (int j = 0; j < ADD_CARD_COUNT; j++)
            {
                if (m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j] != -1)
                {
                    m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j] =
                        JudgeCard.MakeCardNumToChar(m_curJudgeCardResult.iTingHuCardNum[i * ADD_CARD_COUNT + j]);
                }
            }
        }
        NewSkinScript ns = NewSkinScript.Instance();
        HideAllActionBtn();
        bool bCanSpecial = false;
        if (m_curJudgeCardResult.iGangNum > 0)
        {
            bCanSpecial = true;
            ns.ShowCancelBtn(true);
            ns.ShowGangBtn(true);
        }
        if (m_curJudgeCardResult.iTingNum > 0 && !m_bIfTing[1])
        {
            bCanSpecial = true;
            ns.ShowCancelBtn(true);
            ns.ShowTingBtn(true);
        }
        if (m_curJudgeCardResult.cIfHu == 1)
        {
            bCanSpecial = true;
            ns.ShowCancelBtn(true);
            ns.ShowHuBtn(true);
        }
        if (bCanSpecial)
        {
            return true;
        }
        return false;
    }

    public void PlayCard(GameObject card)
    {
        PlayCard(card, false);
    }

    /// <summary>
    /// Sends a discard request, stops the clock, then animates the discard at once. It does this by
    /// handling a locally built send notice with this tile object. A null tile, or a ready hand
    /// discarding anything but its new tile, is ignored. bIfTing marks the discard that declares
    /// ready.
    /// </summary>
    public void PlayCard(GameObject card, bool bIfTing)
    {
        if (card == null)
        {
            return;
        }
        if (m_bIfTing[1] && card != m_cRHands[1].m_mjInNew)
        {
            return;
        }

        SendCardsReqDef sendCheck = new SendCardsReqDef();

        sendCheck.cCard = (sbyte) card.GetComponent<MJValue>().m_iValue;
        if (bIfTing)
        {
            sendCheck.cIfTing = 1;
        }
        else
        {
            sendCheck.cIfTing = 0;
        }
        SendClientMsg(sendCheck, (byte) MSG_ID.MSG_SENDCARDS_REQ);
        KillAutoPlayTimer(true);
        NewSkinScript.Instance().ShowCountDown(false, -1);
        SendCardsNoticeDef notice = new SendCardsNoticeDef();
        notice.cCard = sendCheck.cCard;
        if (m_pTablePlayer[1] == null)
        {
            MessageBox.Instance().ShowCommonError("0x100070");
            return;
        }
        // The notice must carry the local server seat so HandleSendCardsNotice maps it back to
        // seat 1.
        notice.cTableNumExtra = m_pTablePlayer[1].cTableNumExtra;
        byte[] tosend = XConvert.ToByte(notice);
        HandleSendCardsNotice(tosend, tosend.Length, card);
    }

    /// <summary>
    /// Runs a seat's discard animation with messages held, updates the local logic hand, and plays
    /// the tile's voice.
    /// </summary>
    private void _playCard(GameObject card, int i)
    {
        LockDelayMsg(true);
        AnimateScript ani = m_cRHands[i];
        ani.PlayCard(card);
        if (i == 1)
        {
            RemoveLogicCard(card.GetComponent<MJValue>().m_iValue);
        }
        JudgePlayMusicOnSendCard(card.GetComponent<MJValue>().m_iValue,i);
    }
    
	/// <summary>
	/// Peng on the last discard. For the local seat two copies leave the logic hand and a peng
	/// (iGangType 0, taken from another seat) is recorded. The seat's hand then animates.
	/// </summary>
	public void PengCard(GameObject card, int index)
    {
        if (index == 1)
        {
            int value = card.GetComponent<MJValue>().m_iValue;
            for (int i = 0; i < 2; i++)
            {
                if (!RemoveLogicCard(card.GetComponent<MJValue>().m_iValue))
                {
                    MessageBox.Instance().ShowCommonError("0x100071", String.Empty + card.GetComponent<MJValue>().m_iValue);
                    return;
                }
            }

            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].bOther = 1;
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iType = ((value & 0xF0) >> 4);
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iValue = (value & 0x0F);
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iGangType = 0;
            m_curSpecialResult.iPengNum++;
        }
        KillAutoPlayTimer(false);
        LockDelayMsg(true);
        m_cRHands[index].PengCard(card);
    }
    
	/// <summary>
	/// Turns an existing peng into a gang with the fourth tile. For the local seat the tile leaves
	/// the logic hand and the matching peng's iGangType goes from 0 to 1. With no matching peng an
	/// error is shown and no animation runs.
	/// </summary>
	public void BuGangCard(int val, int index)
    {
        if (index == 1)
        {
            if (!RemoveLogicCard(val))
            {
                MessageBox.Instance().ShowCommonError("0x100072", String.Empty + val);
                return;
            }
            int i = 0;
            for (i = 0; i < m_curSpecialResult.iPengNum; i++)
            {
                // Rebuilds the tile byte from suit and rank to compare with val.
                int value = (m_curSpecialResult.pengType[i].iValue) |
                            ((m_curSpecialResult.pengType[i].iType) << 4);
                if (m_curSpecialResult.pengType[i].iGangType == 0 && value == val)
                {
                    m_curSpecialResult.pengType[i].iGangType = 1;
                    break;
                }
            }
            if (i == m_curSpecialResult.iPengNum)
            {
                MessageBox.Instance().ShowCommonError("0x100073");
                return;
            }
        }
        KillAutoPlayTimer(false);
        LockDelayMsg(true);
        m_cRHands[index].BuGangCard(val, ref m_lastHandOutCard);
    }
    
	/// <summary>
	/// Concealed gang of four own tiles. For the local seat four copies leave the logic hand, a
	/// meld with iGangType 2 and not from another seat is recorded, and discarding is blocked until
	/// the replacement draw.
	/// </summary>
	public void AGangCard(int val, int index)
    {
        if (index == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                if (!RemoveLogicCard(val))
                {
                    MessageBox.Instance().ShowCommonError("0x100074");
                    return;
                }
            }
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].bOther = 0;
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iType = ((val & 0xF0) >> 4);
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iValue = (val & 0x0F);
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iGangType = 2;
            m_curSpecialResult.iPengNum++;
            m_cRHands[1].m_bCanPlayCard = false;
        }
        KillAutoPlayTimer(false);
        LockDelayMsg(true);
        m_cRHands[index].AGangCard(val);
    }
    
	/// <summary>
	/// Exposed gang on the last discard. For the local seat three copies leave the logic hand and a
	/// meld with iGangType 1 from another seat is recorded.
	/// </summary>
	public void MGangCard(GameObject card, int index)
    {
        if (index == 1)
        {
            int value = card.GetComponent<MJValue>().m_iValue;
            for (int i = 0; i < 3; i++)
            {
                if (!RemoveLogicCard(value))
                {
                    MessageBox.Instance().ShowCommonError("0x100075", String.Empty + value);
                    return;
                }
            }
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].bOther = 1;
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iType = ((value & 0xF0) >> 4);
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iValue = (value & 0x0F);
            m_curSpecialResult.pengType[m_curSpecialResult.iPengNum].iGangType = 1;
            m_curSpecialResult.iPengNum++;
        }
        KillAutoPlayTimer(false);
        LockDelayMsg(true);
        m_cRHands[index].MGangCard(card);
    }
    
	/// <summary>
	/// Chi with the discard and startValue as the run start. For the local seat the two other run
	/// tiles leave the logic hand, so start 0x13 with 0x14 discarded removes 0x13 and 0x15. The run
	/// is recorded with its first and taken ranks.
	/// </summary>
	public void ChiCard(GameObject card, int startValue, int index)
    {
        if (index == 1)
        {
            int value = card.GetComponent<MJValue>().m_iValue;
            for (int i = 0; i < 3; i++)
            {
                if (startValue + i != value && !RemoveLogicCard(startValue + i))
                {
                    MessageBox.Instance().ShowCommonError("0x100076", String.Empty + (startValue + i));
                    return;
                }
            }

            m_curSpecialResult.chiType[m_curSpecialResult.iChiNum].bOther = 1;
            m_curSpecialResult.chiType[m_curSpecialResult.iChiNum].iType = ((startValue & 0xF0) >> 4);
            m_curSpecialResult.chiType[m_curSpecialResult.iChiNum].iFirstValue = (startValue & 0x0F);
            m_curSpecialResult.chiType[m_curSpecialResult.iChiNum].iChiValue = (value & 0x0F);
            m_curSpecialResult.iChiNum++;
            m_chooseStatus = CHOOSE_STATUS.CS_NULL;
        }
        LockDelayMsg(true);
        m_cRHands[index].ChiCard(card, startValue);
    }

    /// <summary>
    /// Routes each table message to its handler; unknown ids are ignored.
    /// </summary>
    public override void HandleDelayMessage(byte cMsgType, byte[] pMsg, int len)
    {
        switch (cMsgType)
        {
            case (byte) MSG_ID.MSG_P2TR_GIVEPOINT:
                HandleDicePointNotice(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_GIVECARD:
                HandleDealCardsServer(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_DEAL_FLOWER:
                HandleDealFlower(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_SENDCARDS:
                HandleSendCardsServer(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_SENDCARDSNOTICE:
                HandleSendCardsNotice(pMsg, len, null);
                break;
            case (byte) MSG_ID.MSG_P2TR_SPECIALC_NOTICE:
                HandleSpecialCardsNotice(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_SPECIALC:
                HandleSpecialCardsServer(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_TINGP_NOTICE:
                HandleTingPaiNotice(pMsg, len);
                break;
            case (byte) MSG_ID.MSG_P2TR_GAMERESULT:
                HandleGameResultServer(pMsg, len);
                break;
			case (byte)Protocol.TABLE_PLAYER_DELAY_KICK :
				HandleTablePlayerDelayKickMsg(pMsg,len);
				break;
            default:
                break;
        }
    }
	
	/// <summary>
	/// The server reports this client as too slow: a message is shown and the quality level drops
	/// to 0.
	/// </summary>
	public void HandleTablePlayerDelayKickMsg(byte[] pMsg,int len)
	{
		MessageBox.Instance().Show("游戏运行速度过慢，请关闭其它程序或升级电脑配置！",MessageBox.NullCallBack);
		PlayerPrefsRW.SetQualityLevel(0);
	}
	
    public override void OnGetAchieveInfo(int gid, uint[] info, uint[] flag)
    {
    }
    
    public void OK(Parameter param)
    {
    }

    public void Cancel(Parameter param)
    {
    }

    /// <summary>
    /// Marks the seat named by the server as ready. For the local player this enables the auto-hu
    /// display; other seats show their next discard as a ready discard. An unknown seat is only
    /// logged.
    /// </summary>
    public void HandleTingPaiNotice(byte[] pMsg, int len)
    {
        try
        {
            TingPaiNoticeDef notice = XConvert.ToObject<TingPaiNoticeDef>(pMsg);
            int i = 0;

            Logger.Log("HandleTingPaiNotice: abs=" + notice.cTableNumExtra);
            for (i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == notice.cTableNumExtra)
                {
                    break;
                }
            }
            if (i == 4)
            {
                Logger.Log("HandleTingPaiNotice: i overflow");
                return;
            }

            m_bIfTing[i] = true;
            if (i == 1)
            {
                m_newSkin.m_bShowAutoHu = true;
            }
            if (i != 1 && m_cRHands[i] != null)
            {
                m_cRHands[i].SetWillTing(true);
            }
        }
        catch
        {
			MessageBox.Instance().ShowCommonError("0x100081");
        }
    }
    
	/// <summary>
	/// Plays the chat animation of the sender's seat, found by user id; the local player's own
	/// message shows nothing.
	/// </summary>
	public override void HandleUrgeCardNotice(byte[] pMsg, int len)
    {
        int offset = 0;
        TableChatInfoDef chat = (TableChatInfoDef) XConvert.ToObject<TableChatInfoDef>(pMsg, ref offset);
        Logger.Log("HandleUrgeCardNotice: uid=" + chat.iUserID + " audioid=" + chat.iChatID);
        for (int i = 0; i < m_iMaxPlayerNum; i++)
        {
            if (m_pTablePlayer[i] != null && m_pTablePlayer[i].iUserID == chat.iUserID)
            {
                if (i != 1)
                {
                    MJFaceDlg.Instance().ShowAnimation(i, chat.iChatID);
                }
                break;
            }
        }
    }
    
	/// <summary>
	/// Updates the stored activity item count and the result dialog's activity points after the
	/// base class handles the change.
	/// </summary>
	public override void CallBackActivityPointChanged(int diff_point)
    {
		base.CallBackActivityPointChanged(diff_point);
		PackDlg.Instance().SetToolItem((int) ToolItemID.ID_DOUQI, AppInfo.iLotteryOne1);
		m_newSkin.GetAccountDlg().SetActivityPoint(diff_point);
    }
    
	/// <summary>
	/// Handles a repeat-signup answer. A non-zero cError selects a message; codes 4, 5 and 2 have
	/// their own, and any other code a general one. On success the wait screen opens and the local
	/// money fields are replaced by the values in the answer.
	/// </summary>
	public override void HandleCompeteSignupAgainRes(byte[] pMsg, int len)
    {
        try
        {
            base.HandleCompeteSignupAgainRes(pMsg, len);
            CompeteSignupAgainResDef signup_again_state = XConvert.ToObject<CompeteSignupAgainResDef>(pMsg);
            if (signup_again_state.cError > 0)
            {
                if (signup_again_state.cError == 4)
                {
                    MessageBox.Instance().Show("很抱歉,决赛已开始,无法重复报名.");
                }
                else if (signup_again_state.cError == 5)
                {
                    MessageBox.Instance().Show("很抱歉,十五分钟已过,无法重复报名.");
                }
                else if (signup_again_state.cError == 2)
                {
                    MessageBox.Instance().Show("很抱歉,重复报名超时,即将返回大厅.");
                }
                else
                {
                    MessageBox.Instance().Show("复活报名失败, 即将返回大厅!");
                }
            }
            else
            {
                CompeteTipsDlg.Instance().Hide();
                NewSkinScript.Instance().ShowWaitDesk(true);
                m_bFromSignupAgain = true;
                if (m_pTablePlayer[1] != null)
                {
                    m_pTablePlayer[1].iFirstMoney = signup_again_state.iFirstMoney;
                    m_pTablePlayer[1].iSecondMoney = signup_again_state.iSecondMoney;
                    PackDlg.Instance().SetToolItem((int) ToolItemID.ID_BK, m_pTablePlayer[1].iSecondMoney);
                    SetCommonUIInfo();
                }
            }
        }
        catch
        {
			MessageBox.Instance().ShowCommonError("0x100082");
        }
    }
	
    /// <summary>
    /// A seat that logged in again gets the longer first kick wait next time.
    /// </summary>
    public override void CallBackOtherPlayerLoginAgainNotice(int i)
    {
        if (m_pTablePlayer[i] != null)
        {
            m_bFirstSendCard[i] = true;
        }
    }
    
	public override void CallPlayeroginAgainNotice(byte[] pMsg, int len)
    {
        try
        {
            // Refreshes the offline markers on the skin.
            m_newSkin.SetWeedOutNotice(m_bOffLine);
        }
        catch
        {
			MessageBox.Instance().ShowCommonError("0x100082");
        }
    }
	
    public override void CallBackOtherPlayerDisconnect(int i)
    {
        base.CallBackOtherPlayerDisconnect(i);
        m_newSkin.SetWeedOutNotice(m_bOffLine);
    }
	
    /// <summary>
    /// Applies another seat's or the own claim announced by the server: type 1 chi, 2 peng, 3 gang.
    /// It plays the matching voice. An unknown seat shows an error. Any other type plays nothing.
    /// </summary>
    public void HandleSpecialCardsNotice(byte[] pMsg, int len)
    {
        try
        {
            SpecialCardsNoticeDef notice = XConvert.ToObject<SpecialCardsNoticeDef>(pMsg);
            // A claim answers the pending turn, so the kick timer stops.
            KillKickOtherPlayerTimer();
            int i = 0;

            for (i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == notice.cTableNumExtra)
                {
                    break;
                }
            }
            if (i == 4)
            {
                MessageBox.Instance().ShowCommonError("0x100083");
                return;
            }

            string mValueSelfAudio = null;
            if (m_pTablePlayer[i] != null)
            {
                if (m_pTablePlayer[i].cSexType % 2 == 0)
                {
                    mValueSelfAudio = "esound/man/";
                }
                else
                {
                    mValueSelfAudio = "esound/woman/";
                }
            }
            // Picks one of two voice variants.
            int audioId = UnityEngine.Random.Range(0, 100) % 2;

            if (notice.cType == 1)
            {
                // The run starts at the lowest of the two announced cards and the discard: cards
                // 0x16, 0x17 with discard 0x15 give start 0x15.
                int lowValue = 100;
                for (int j = 0; j < 2; j++)
                {
                    if (notice.cCards[j] < lowValue)
                    {
                        lowValue = notice.cCards[j];
                    }
                }
                int value = m_lastHandOutCard.GetComponent<MJValue>().m_iValue;
                if (lowValue > value)
                {
                    lowValue = value;
                }
                ChiCard(m_lastHandOutCard, lowValue, i);

                if (mValueSelfAudio != null)
                {
                    mValueSelfAudio = mValueSelfAudio + "41_" + audioId;
                }

            }
            else if (notice.cType == 2)
            {
                PengCard(m_lastHandOutCard, i);

                if (mValueSelfAudio != null)
                {
                    mValueSelfAudio = mValueSelfAudio + "42_" + audioId;
                }

            }
            else if (notice.cType == 3)
            {
                // A gang on an existing peng, a concealed gang (cTagNumExtra -1), or an exposed
                // gang on the discard.
                if (notice.cIfPengGang == 1)
                {
                    BuGangCard(notice.cCards[0], i);
                }
                else if (notice.cTagNumExtra == -1)
                {
                    AGangCard(notice.cCards[0], i);
                }
                else
                {
                    MGangCard(m_lastHandOutCard, i);
                }

                if (mValueSelfAudio != null)
                {
                    mValueSelfAudio = mValueSelfAudio + "43";
                }

            }
            else
            {
                mValueSelfAudio = null;
            }

            if (mValueSelfAudio != null)
            {

                SoundController.Instance().PlayEffect(mValueSelfAudio,1);
            }
        }
        catch
        {
			MessageBox.Instance().ShowCommonError("0x100084");
        }
    }
	
    /// <summary>
    /// The server offers claims on a discard: state 6 is set and the offered seat gets a kick
    /// timer. For the local seat it highlights the discard, starts the clock and shows cancel plus
    /// a button for each offered claim.
    /// </summary>
    public void HandleSpecialCardsServer(byte[] pMsg, int len)
    {
        try
        {
            AppInfo.iGameState = 6;
            SpecialCardsServerDef server = XConvert.ToObject<SpecialCardsServerDef>(pMsg);
            int i = 0;

            for (i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && server.cTableNumExtra == m_pTablePlayer[i].cTableNumExtra)
                {
                    break;
                }
            }
            if (i == 4)
            {
                MessageBox.Instance().ShowCommonError("0x100085");
                return;
            }
            SetKickOtherPlayerTimer(i);
            m_iCurSpecialPlayer = i;

            if (m_iCurSpecialPlayer == 1)
            {
                AssetUpdate.SplashWindow();
                if (m_lastHandOutCard != null)
                {
                    m_lastHandOutCard.GetComponent<MJValue>().SetActionStatus(true);
                }
                SetAutoPlayTimer();
                NewSkinScript.Instance().ShowCountDown(true, 1);
                NewSkinScript ns = NewSkinScript.Instance();
                ns.ShowCancelBtn(true);

                if (server.cIfChi == 1)
                {
                    SetSpecialChi(true);
                    ns.ShowChiBtn(true);
                }
                if (server.cIfGang == 1)
                {
                    SetSpecialGang(true);
                    ns.ShowGangBtn(true);
                }
                if (server.cIfPeng == 1)
                {
                    SetSpecialPeng(true);
                    ns.ShowPengBtn(true);
                }
                if (server.cIfHu == 1)
                {
                    SetSpecialHu(true);
                    ns.ShowHuBtn(true);
                }

                m_bCanSpecialAction = true;
            }
        }
        catch
        {
			MessageBox.Instance().ShowCommonError("0x100086");
        }
    }
    
    public void OnConnectServerFailed()
    {
        MessageBox.Instance().ShowCommonError("0x100087");
    }

    /// <summary>
    /// After login the table waits in state 0 with the start button shown; offline the base step is
    /// skipped.
    /// </summary>
    public override void OnAuthenOK()
    {
        if (!AUTO_PLAY_VERSION)
        {
            base.OnAuthenOK();
        }
        
        AppInfo.iGameState = 0;
        m_newSkin.ShowStartBtn(true);
	}

    /// <summary>
    /// Takes the dealer, room type, prevailing wind, round and stakes from the dice message and
    /// moves to state 4. The dealer is stored as both main and current seat, so the deal starts
    /// with the dealer. Wind directions then go round from East at the dealer. A dealer not found
    /// leaves both values unchanged.
    /// </summary>
    public void HandleDicePointNotice(byte[] pMsg, int len)
    {
        try
        {
            AppInfo.iGameState = 4;
            DicePointNoticeDef dice = (DicePointNoticeDef) XConvert.ToObject<DicePointNoticeDef>(pMsg);
            for (int i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == dice.cMainPlayer)
                {
                    m_iMainPlayer = i;
                    m_iCurSendPlayer = i;
                    Logger.Log("HandleDicePointNotice: MainPlayer(" + m_iCurSendPlayer + ")");
                    break;
                }
                if(m_pTablePlayer[i] == null)
                {
                    Logger.Log("HandleDicePointNotice1: MainPlayer(" + i + ")");
                }
            }
            
            m_iRoomType = (int)dice.cRoomType;
			m_iQuanFengValue = (int)dice.cQuanFengValue;
            m_iRoundNum = dice.iRoundNum;

            _setRankInfo();

			if(CompeteTipsDlg.Instance() != null)
			{
				CompeteTipsDlg.Instance().Hide();
			}
			
            CardCounter cardcounter = CardCounter.GetCardCounter();
            if (cardcounter != null)
            {
                if (m_iMainPlayer >= 0 && m_iMainPlayer < 4)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // Seats after the dealer get FD_EAST + 1, + 2 and + 3 in turn order.
                        int index = (m_iMainPlayer + i) % 4;
                        if (index == m_iMainPlayer)
                        {
                            cardcounter.SetFengDir(index, FENG_DIR.FD_EAST);
                        }
                        else
                        {
                            cardcounter.SetFengDir(index, (FENG_DIR) (FENG_DIR.FD_EAST + i + 1));
                        }
                    }
                }
            }
            // The server sends iTime in network byte order.
            m_iTimes = System.Net.IPAddress.NetworkToHostOrder(dice.iTime);
            m_iDiMoney = (int) dice.iDiMoney;
            m_iEachTaiMoney = (int) dice.iEachTaiMoney;

            SetCurBasePoint(m_iEachTaiMoney);
        }
        catch
        {
			MessageBox.Instance().ShowCommonError("0x100088");
        }
    }
    
	/// <summary>
	/// Resets everything for a new round. Each seat's hand is cleared and its flowers and ready
	/// flags reset. The 144 tiles are shuffled, made fresh (not in hand, no owner, not selected)
	/// and put back as the wall. Every round index, stake and selection goes back to its start
	/// value.
	/// </summary>
	public override void ClearTable()
    {
        m_mjPublic.Clear();
        m_curSpecialResult.Clear();
        m_selfInHandBak.Clear();
		
        for (int i = 0; i < 4; i++)
        {
            m_iFlowers[i].Clear();
            if (m_cRHands[i] != null)
            {
                m_cRHands[i].ClearTable();
            }
            m_bIfTing[i] = false;
        }
		
        // Swaps each tile with one at a random index; Random.Range(0, Count) with ints never
        // returns Count.
        for (int i = 0; i < m_mjAllBak.Count; i++)
        {
            int newPos = UnityEngine.Random.Range(0, m_mjAllBak.Count);
            if (i == newPos)
            {
                continue;
            }
            GameObject tmp = (GameObject) m_mjAllBak[i];
            m_mjAllBak[i] = m_mjAllBak[newPos];
            m_mjAllBak[newPos] = tmp;
        }
		
        for (int i = 0; i < m_mjAllBak.Count; i++)
        {
            MJValue mjv = ((GameObject) m_mjAllBak[i]).GetComponent<MJValue>();
            mjv.m_bInHand = false;
            mjv.m_iPlayer = -1;
            mjv.SetSelected(false);
            m_mjPublic.Add((GameObject) m_mjAllBak[i]);
        }
        m_Cards2Flowers.Clear();
        m_iReadyPlayerNum = 0;
        m_iMainPlayer = -1;
        m_iCurSendPlayer = -1;
        m_iCurSpecialPlayer = -1;
        m_bCanSpecialAction = false;
        m_curSpecialResult.Clear();
        m_curJudgeCardResult.Clear();
        m_iExpireCount = 0;
        m_chooseStatus = CHOOSE_STATUS.CS_NULL;
        m_chooseList.Clear();
        m_tingList.Clear();
        m_iRoomType = 0;
        m_iQuanFengValue = -1;
        m_iRoundNum = -1;
        m_iTimes = -1;
        m_iDiMoney = -1;
        m_iEachTaiMoney = -1;
        m_strGameNum = string.Empty;
        m_r1 = 0;
        m_r2 = 0;
        m_iStartPos = 0;
        m_bFirstAddCard = false;
        m_iCardAddedCount = 0;
        m_lastHandOutCard = null;
        m_lastDispatchCard = null;
        m_mjInHand.Clear();
        m_selfInHandBak.Clear();
        m_newSkin.ShowBtnSort(false);
        CardCounter cardcounter = CardCounter.GetCardCounter();
        if (cardcounter != null)
        {
            cardcounter.Clear();
        }
        Logger.Log("clear table called.");
        m_newSkin.ShowOtherTingCard(false);
        for (int i = 0; i < 4; i++)
        {
            m_newSkin.SetOtherTingCard(i, null);
        }
        for (int i = 0; i < PLAYER_NUM; i++)
        {
            m_bFirstSendCard[i] = true;
        }
        m_bAgainLogin = false;

        m_bIsBoy = false;
        m_iAniIndex = 0;
        sexChoosed = false;
        aniChoosed = false;
    }
	
    /// <summary>
    /// Frees a seat. Its portrait is destroyed, its two hands are cleared, hidden and pooled when
    /// both exist or destroyed otherwise, and it is marked not ready, online and absent.
    /// </summary>
    public override void ClearPlayer(int i)
    {
        if (i >= 0 && i <= m_iMaxPlayerNum)
        {
            if (m_pCharacter[i] != null)
            {
                m_pCharacter[i].DestroyCharater();
            }
            
            if (m_cRHands[i] != null)
            {
                HandCacheItem cache = new HandCacheItem();
                cache.isBoy = m_cRHands[i].m_bIsBoy;
                cache.rightHand = m_cRHands[i].gameObject;
                GameObject lhand = m_cRHands[i].GetLeftHand();

                cache.leftHand = lhand;
                if (cache.leftHand != null && cache.rightHand != null)
                {
                    cache.leftHand.GetComponent<LhandScript>().Clear();
                    cache.leftHand.GetComponent<LhandScript>().Show(false);
                    cache.leftHand.SetActive(false);
                    cache.leftHand.name = "LHAND";

                    cache.rightHand.GetComponent<AnimateScript>().Clear();
                    cache.rightHand.GetComponent<AnimateScript>().Show(false);
                    cache.rightHand.name = "RHAND";
                    cache.rightHand.SetActive(false);
                    m_listHandCache.Add(cache);
                }
                else
                {
                    if (lhand != null)
                    {
                        Destroy(lhand);
                    }
                    Destroy(m_cRHands[i].gameObject);
                }
                m_cRHands[i] = null;
            }
            _setHandOK(i, false);
            m_bOffLine[i] = false;
            NewSkinScript.Instance().SetWeedOutNotice(m_bOffLine);
            NewSkinScript.Instance().SetPlayerExist(i, false);
            Logger.Log("ClearPlayer: index=" + i);
        }
    }
    
	/// <summary>
	/// Starts a round: state 3, dice values, game number, the 13 own tiles and the wall position
	/// where dealing begins. Messages are held until AddCardTimer finishes. If all hands exist the
	/// tiles are walled now; otherwise the last hand build does it when it sees state 3.
	/// </summary>
	public void HandleDealCardsServer(byte[] pMsg, int len)
    {
        try
        {
            OnNewGameStart();
            AppInfo.iGameState = 3;
            DealCardsServerDef deal = (DealCardsServerDef) XConvert.ToObject<DealCardsServerDef>(pMsg);
            m_r1 = (int) deal.cPoint0[0];
            m_r2 = (int) deal.cPoint0[1];
            m_strGameNum = StandardUtil.ByteArray2Str(deal.cGameNum);
            int playerIndex = -1;
            for (int i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == deal.cFirstMoPlayer)
                {
                    playerIndex = i;
                    break;
                }
            }
            if (playerIndex == 4)
            {
                MessageBox.Instance().ShowCommonError("0x100089", String.Empty + playerIndex);
                return;
            }
            for (int i = 0; i < ADD_CARD_COUNT; i++)
            {
                m_selfInHandBak.Add((int) deal.cCards[i]);
            }
            // Each seat owns 36 wall places, and dealing starts 2 × (18 - cFirstMoIndex) into the
            // first drawer's part. Seat 2 with index 5 gives 72 + 26 = 98.
            m_iStartPos = playerIndex*(36/2)*2 + (36/2 - deal.cFirstMoIndex)*2;
            Logger.Log("startPos:" + m_iStartPos);
            LockDelayMsg(true);
            if (_isAllHandOK())
            {
                CheckLoadJewelry();
                WallCard(true);
            }
        }
        catch (System.Exception ex)
        {
            Logger.Log(ex.Message);
			MessageBox.Instance().ShowCommonError("0x100090");
        }
    }
    
	/// <summary>
	/// Reads the flower deal: the local replacement values and each seat's flowers, eight slots per
	/// server seat with 0 ending a list. It then runs FlowerCard for every seat from the dealer on.
	/// State 4 is set first.
	/// </summary>
	public void HandleDealFlower(byte[] pMsg, int len)
    {
        try
        {
            AppInfo.iGameState = 4;
            DealFlowerServerDef req = (DealFlowerServerDef) XConvert.ToObject<DealFlowerServerDef>(pMsg);
            for (int i = 0; i < 8; i++)
            {
                // The local slots start at 8 × the local server seat, so server seat 2 reads slots
                // 16 to 23.
                if (req.cChangeCard[8*m_pTablePlayer[1].cTableNumExtra + i] == 0)
                {
                    break;
                }
                m_Cards2Flowers.Add((int) req.cChangeCard[8*m_pTablePlayer[1].cTableNumExtra + i]);
            }
            for (int j = 0; j < 4; j++)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (req.cFlowerCard[8*m_pTablePlayer[j].cTableNumExtra + i] == 0)
                    {
                        break;
                    }
                    m_iFlowers[j].Add((int) req.cFlowerCard[8*m_pTablePlayer[j].cTableNumExtra + i]);
                }
                Logger.Log("HandleDealFlower: player=" + j + " flowers=" + m_iFlowers[j].Count);
            }
            for (int i = 0; i < 4; i++)
            {
                int playerIndex = (m_iMainPlayer + i) % m_iMaxPlayerNum;
                FlowerCard(playerIndex);
            }
            AssetUpdate.ExchangeMem();
            AssetUpdate.SplashWindow();
        }
        catch (System.Exception ex)
        {
            Logger.Log(ex.Message);
            MessageBox.Instance().ShowCommonError("0x100091");
        }
    }
	/// <summary>
	/// Adds the award to the local money, YB count and award tips; a parse failure is only logged.
	/// </summary>
	public override void HandleEnergyAwardNotice(byte[] pMsg, int len)
	{
		try
		{
			int offset = 0;
			FactoryMessage.EnergyAwardNoticeDef notice = XConvert.ToObject<FactoryMessage.EnergyAwardNoticeDef>(pMsg, ref offset);
            if (m_pTablePlayer[1] != null)
            {
                m_pTablePlayer[1].iFirstMoney += notice.iFirstMoney;
                m_pTablePlayer[1].iSecondMoney += notice.iSecondMoney;
                PackDlg.Instance().SetToolItem((int) ToolItemID.ID_BK, m_pTablePlayer[1].iSecondMoney);
            }
            Logger.Log("getEnergyAward: first_money="+notice.iFirstMoney);
			AppInfo.SetNewYBCount(AppInfo.GetNewYBCount() + notice.iYBNum);
            CompeteTipsDlg.Instance().SetEnergyAward(notice.iSecondMoney, notice.iYBNum, notice.iFirstMoney, notice.iDressID, notice.iDressTM);
		}
        catch
        {
            Logger.Log("exception threw..");
        }
	}
    public override void HandleExtraUserInfoRes(byte[] pMsg, int len)
    {
        base.HandleExtraUserInfoRes(pMsg, len);
    }
	
    public int GetCurSendPlayer()
    {
        return m_iCurSendPlayer;
    }

    public int GetCurSpecialPlayer()
    {
        return m_iCurSpecialPlayer;
    }
    
    /// <summary>
    /// Starts or restarts the kick timer for a seat: 40 s the first time since the table was
    /// cleared, 25 s after that. Seats outside 0 to 3 are ignored.
    /// </summary>
    private void SetKickOtherPlayerTimer(int playerindex)
    {
        if (playerindex < 0 || playerindex >= PLAYER_NUM)
        {
            return;
        }
        m_iKickPlayerIndex = playerindex;
        if (IsInvoking("OnKickOtherPlayerTimer"))
        {
            CancelInvoke("OnKickOtherPlayerTimer");
        }
        if(m_bFirstSendCard[m_iKickPlayerIndex])
        {
	        m_bFirstSendCard[m_iKickPlayerIndex] = false;
	        Invoke("OnKickOtherPlayerTimer", 40);
		}
		else
		{
	        Invoke("OnKickOtherPlayerTimer", 25);
		}
    }

    /// <summary>
    /// Stops the kick timer and forgets the watched seat.
    /// </summary>
    private void KillKickOtherPlayerTimer()
    {
        CancelInvoke("OnKickOtherPlayerTimer");
        m_iKickPlayerIndex = -1;
    }
    
    /// <summary>
    /// Sends a delay-kick request for the watched seat when it is still occupied. iLockInfo is
    /// negated after a reconnect and iDelayTime when a proxy address is stored. The timer is then
    /// cleared.
    /// </summary>
    private void OnKickOtherPlayerTimer()
    {
        TablePlayerDelayKickDef req = new TablePlayerDelayKickDef();
        if (m_iKickPlayerIndex >= 0 && m_iKickPlayerIndex < PLAYER_NUM && m_pTablePlayer[m_iKickPlayerIndex] != null)
        {
            req.iUserID = m_pTablePlayer[m_iKickPlayerIndex].iUserID;
            
            string proxy = PlayerPrefsRW.GetProxyIP();
            if (m_bAgainLogin)
            {
                req.iLockInfo = -req.iLockInfo;
            }
            
            if (proxy != null && proxy != String.Empty)
            {
                req.iDelayTime = -req.iDelayTime;
            }

            SendClientMsg(req, (byte) MSG_ID.TABLE_PLAYER_DELAY_KICK_PROTOCOL);
        }
        KillKickOtherPlayerTimer();
    }

    /// <summary>
    /// Gives a seat its turn. The first turn fades the walls and moves from state 4 to 5. The card
    /// counter and kick timer follow the seat. A cCard of 0 means a turn without a draw, as after a
    /// chi or peng, and discarding is allowed at once. Otherwise the drawn tile is dispatched with
    /// messages held.
    /// </summary>
    public void HandleSendCardsServer(byte[] pMsg, int len)
    {
        if (AppInfo.iGameState == 4)
        {
            FadeOutTiledCard(true);
        }
        AppInfo.iGameState = 5;
        SendCardsServerDef sendSer = (SendCardsServerDef) XConvert.ToObject<SendCardsServerDef>(pMsg);
        int i = 0;

        for (i = 0; i < 4; i++)
        {
            if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == sendSer.cTableNumExtra)
            {
                break;
            }
        }
        if (i == 4)
        {
            MessageBox.Instance().ShowCommonError("0x100092");
            return;
        }

        m_iCurSendPlayer = i;
        AnimateScript ani = m_cRHands[i];
        CardCounter cardcounter = CardCounter.GetCardCounter();
        if (cardcounter != null)
        {
            cardcounter.SetCurrentTurn(i);
            // The counter excludes the tile about to be drawn.
            cardcounter.SetCardCount(m_mjPublic.Count - 1);
        }
        if (i == 1)
        {
            AssetUpdate.SplashWindow();
        }
        SetKickOtherPlayerTimer(i);
        if (sendSer.cCard == 0)
        {
            if (i == 1)
            {
                SetAutoPlayTimer();
                NewSkinScript.Instance().ShowCountDown(true, 1);
            }
            ani.m_bCanPlayCard = true;
        }
        else
        {
            if (i == 1)
            {
                AddLogicCard(sendSer.cCard);
            }
            LockDelayMsg(true);
            DispatchCard(sendSer.cCard, i);
        }
    }

    /// <summary>
    /// Unless the hand can already declare ready, sends the tiles the hand needs and the tiles it
    /// would give up. The needed list is de-duplicated, sorted and cut to 15, and a request goes
    /// out only when it differs from the last one sent.
    /// </summary>
    public void JudgeSendNeedCardMsg()
    {
        // The logic hand is converted to JudgeCard numbers before judging.
        int[] mjarray = m_mjInHand.ToArray(typeof (int)) as int[];
        for (int i = 0; i < mjarray.Length; i++)
        {
            mjarray[i] = JudgeCard.MakeCharToCardNum((sbyte) mjarray[i]);
        }
        List<int> m_iNeedCard = new List<int>();
        List<int> m_iToSendCard = new List<int>();
        ResultTingInfo info = new ResultTingInfo(0);
        JudgeCard.JudgePlayTingInfo(mjarray, mjarray.Length, m_curSpecialResult, ref info, true);
        if (info.iTingNum > 0)
        {
            return;
        }
        JudgeNeedTing.AnalyseHandCard(mjarray, mjarray.Length, ref m_iNeedCard, ref m_iToSendCard);
        HashSet<int> set1 = new HashSet<int>(m_iNeedCard);
        m_iNeedCard.Clear();
        foreach (int enum_i in set1)
        {
            m_iNeedCard.Add(enum_i);
        }
        m_iNeedCard.Sort();
        if (m_iNeedCard.Count > 15)
        {
            m_iNeedCard.RemoveRange(15, m_iNeedCard.Count - 15);
        }
        bool bNeedSend = false;
        if(m_iNeedCard.Count != m_lNeedCard.Count)
        {
            bNeedSend = true;
        }
        else
        {
            for (int i = 0; i < m_iNeedCard.Count; i++)
            {
                if (m_lNeedCard[i] != m_iNeedCard[i])
                {
                    bNeedSend = true;
                    break;
                }
            }
        }
        if (bNeedSend)
        {
            m_lNeedCard.Clear();
            m_lNeedCard.AddRange(m_iNeedCard);

            m_iWantSendCard.Clear();
            m_iWantSendCard.AddRange(m_iToSendCard);
			
            if (m_iNeedCard.Count > 0)
            {
                NeedCardsReqDef req = new NeedCardsReqDef();
                for (int i = 0; i < m_iNeedCard.Count; i++)
                {
                    if (i >= 15)
                    {
                        break;
                    }
                    req.cNeedCards[i] = (sbyte) JudgeCard.MakeCardNumToChar((int) m_iNeedCard[i]);
                }
                for (int i = 0; i < m_iToSendCard.Count; i++)
                {
                    if (i >= 15)
                    {
                        break;
                    }
                    req.cWandSendCards[i] = (sbyte) JudgeCard.MakeCardNumToChar((int) m_iToSendCard[i]);
                }
                SendClientMsg(req, (byte) MSG_ID.MSG_NEEDCARDSREQ);
            }
        }
    }

    /// <summary>
    /// Animates a seat's discard. For the local seat t_card is the tile PlayCard chose. The
    /// server's later echo arrives with a null t_card and only updates the need-cards request. For
    /// other seats a hidden tile is picked to show the discard. A seat not on turn shows an error.
    /// </summary>
    public void HandleSendCardsNotice(byte[] pMsg, int len, GameObject t_card)
    {
        try
        {
            KillKickOtherPlayerTimer();
            SendCardsNoticeDef recv = (SendCardsNoticeDef) XConvert.ToObject<SendCardsNoticeDef>(pMsg);
            int i = 0;

            for (i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == recv.cTableNumExtra)
                {
                    break;
                }
            }
            if (i == 4 || i != m_iCurSendPlayer)
            {
                MessageBox.Instance().ShowCommonError("0x100093");
                return;
            }

            if (m_iCurSendPlayer == -1)
            {
                Logger.Log("error curSendPlayer==-1");
                m_iCurSendPlayer = i;
            }
            if (i == 1 && t_card == null)
            {
                JudgeSendNeedCardMsg();
                return;
            }
            AnimateScript ani = m_cRHands[m_iCurSendPlayer];
            int index = -1;

            // A suit-4 discard is added to the seat's flowers and shown from the newly drawn tile.
            if (((recv.cCard & 0xF0) >> 4) == 0x04)
            {
                m_iFlowers[i].Add((int) recv.cCard);
            }
            else
            {
                if (!m_bIfTing[i] && m_mjPublic.Count > 0)
                {
                    // Int Random.Range excludes the top, giving -1 to count - 2; -1 plays the
                    // newly drawn tile and other values a hidden one. A ready hand or an empty
                    // wall keeps -1.
                    index = UnityEngine.Random.Range(-1, ani.m_mjInHand.Count - 1);
                }
            }
            GameObject card = null;
            if (index == -1 && ani.m_mjInNew != null)
            {
                card = ani.m_mjInNew;
            }
            else
            {
                index = UnityEngine.Random.Range(0, ani.m_mjInHand.Count - 1);
                card = ((MJValue) ani.m_mjInHand[index]).gameObject;
            }
            if (i == 1)
            {
                card = t_card;
            }
            if (card == null)
            {
                MessageBox.Instance().ShowCommonError("0x100094");
                return;
            }
            // Opponents' tiles are face value 0 until here; the discard gets its real value.
            card.GetComponent<MJValue>().SetValue((int) recv.cCard);
            _playCard(card, m_iCurSendPlayer);
        }
        catch
        {
            MessageBox.Instance().ShowCommonError("0x100095");
        }
    }

    /// <summary>
    /// Counts copies of a tile value not yet visible to the local player. Visible copies are each
    /// seat's discards, 3 per peng and 4 per exposed gang of it, TYPE_NULL action tiles, and the
    /// local hand with its new tile. With two discarded and one in the own hand the result is 1.
    /// Negative results are clamped to 0.
    /// </summary>
    private int _getHandoutCardCount(int iValue)
    {
        int num = 0;
        for (int j = 0; j < m_iMaxPlayerNum; j++)
        {
			if(m_cRHands[j] == null)
			{
				continue;
			}
            for (int k = 0; k < m_cRHands[j].m_abortList.Count; k++)
            {
                if (((GameObject)m_cRHands[j].m_abortList[k]).GetComponent<MJValue>().m_iValue == iValue)
                {
                    num++;
                }
            }
            for (int i = 0; i < m_cRHands[j].m_actionList.Count; i++)
            {
                ActionInfo info = (ActionInfo)m_cRHands[j].m_actionList[i];
                if ((info.at == ActionInfo.ACTION_TYPE.TYPE_PENG)
                    || (info.at == ActionInfo.ACTION_TYPE.TYPE_EXPLICIT_GANG))
                {
                    if (info.cards != null && info.cards[0] != null && info.cards[0].GetComponent<MJValue>().m_iValue == iValue)
                    {
                        if (info.at == ActionInfo.ACTION_TYPE.TYPE_PENG)
                        {
                            num += 3;
                        }
                        else
                        {
                            num += 4;
                        }
                    }
                }
                else if (info.at == ActionInfo.ACTION_TYPE.TYPE_NULL)
                {
                    for (int m = 0; m < 3; m++)
                    {
                        if (info.cards != null && info.cards[m] != null && info.cards[m].GetComponent<MJValue>().m_iValue == iValue)
                        {
                            num++;
                        }
                    }
                }
            }
            if (j == 1 && m_cRHands[1] != null)
            {
                for (int k = 0; k < m_cRHands[1].m_mjInHand.Count; k++)
                {
                    if (((MJValue)m_cRHands[1].m_mjInHand[k]).m_iValue == iValue)
                    {
                        num++;
                    }
                }
                if (m_cRHands[1].m_mjInNew != null && m_cRHands[1].m_mjInNew.GetComponent<MJValue>().m_iValue == iValue)
                {
                    num++;
                }
            }
        }
        num = 4 - num;
        if (num < 0)
        {
            num = 0;
        }
        else if (num > 4)
        {
            num = 0;
        }
        return num;
    }
    
	/// <summary>
	/// In the final stage, the rank is 1 plus the number of other seated players with at least the
	/// local points. With own 1200 against 1500, 1200 and 900 the rank is 3.
	/// </summary>
	private void _setRankInfo()
    {
		if (m_competeInfo.iStepState != CompeteLogic.COMPETE_STATUS.FINAL_RUNNING || m_pTablePlayer[1] == null)
		{
			return;
		}
        int self_point = m_pTablePlayer[1].iCompeteAmount;
        int rank = 1;
        for (int i = 0; i < PLAYER_NUM; i++)
        {
            if (i != 1 && m_pTablePlayer[i] != null)
            {
                if (m_pTablePlayer[i].iCompeteAmount >= self_point)
                {
                    rank++;
                }
            }
        }
        SetCurRank(rank);
        SetLeftPlayer(m_iMaxPlayerNum);
    }
	
	/// <summary>
	/// In the final stage, sorts seats by points after the result and writes a ranking table into
	/// the chat, with the local row marked. The local rank is then updated. Equal points place the
	/// local player below the other seat.
	/// </summary>
	private void _addSysChatResult(GameResultServerDef msg)
	{
		if(m_competeInfo.iStepState != CompeteLogic.COMPETE_STATUS.FINAL_RUNNING)
		{
			return ;
		}
		int[] sorter = {0, 1, 2, 3};
		for (int i = 0; i < 4; i++)
		{
			for (int j = i+1; j < 4; j++)
			{
				if (m_pTablePlayer[sorter[i]] != null && m_pTablePlayer[sorter[j]] != null)
				{
					if (m_pTablePlayer[sorter[i]].iCompeteAmount < m_pTablePlayer[sorter[j]].iCompeteAmount)
					{
						int tmp = sorter[i];
						sorter[i] = sorter[j];
						sorter[j] = tmp;
					}
					else if (m_pTablePlayer[sorter[i]].iCompeteAmount == m_pTablePlayer[sorter[j]].iCompeteAmount
						  && sorter[i] == 1)
					{
						int tmp = sorter[i];
						sorter[i] = sorter[j];
						sorter[j] = tmp;
					}
				}
			}
		}
		NewSkinScript.Instance().ClearChat();
		// Pads each header to a fixed width so the columns line up with the rows below.
		string text = StandardUtil.GetStringByWidth("排名", 10, -1) ;
		text += StandardUtil.GetStringByWidth("昵称", 17, -1);
        text += StandardUtil.GetStringByWidth("输赢", 10, -1);
		text += "积分";
		NewSkinScript.Instance().AddChat(text,0);
		for (int i = 0; i < 4; i++)
		{
			if (m_pTablePlayer[sorter[i]] != null)
			{
				string text2 = string.Empty;
				string text_rank = StandardUtil.GetStringByWidth((i+1).ToString(),10, -1);
				string text_name = StandardUtil.GetStringByWidth(PLAYER_NAME[sorter[i]],17, -1);
                string text_inout = StandardUtil.GetStringByWidth(msg.iAmountResult[m_pTablePlayer[sorter[i]].cTableNumExtra].ToString(), 10, -1);
                string text_point = m_pTablePlayer[sorter[i]].iCompeteAmount.ToString();
				text2 = text_rank + text_name + text_inout + text_point;
                NewSkinScript.Instance().AddChat(text2, sorter[i] == 1 ? 1 : 0);
				if (sorter[i] == 1)
				{
					SetCurRank(i+1);
				}
			}
		}
		SetLeftPlayer(m_iMaxPlayerNum);
	}
	
    /// <summary>
    /// Chooses the win effect from the total fan: 32 and up, 24, 20, 14, 10, 6, or the common
    /// effect below 6.
    /// </summary>
    private void _checkAndSetHuEffect(int totalBet, int maxBet, int playerindex)
    {
        if (totalBet >= 32)
        {
            m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_QINGLONG_02);
        }
        else if (totalBet >= 24)
        {
            m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_BAIHU_01);
        }
        else if (totalBet >= 20)
        {
            m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_ZHUQUE_02);
        }
        else if (totalBet >= 6)
        {
            UnityEngine.Random.seed=(int)Time.time*10;
            int rm=1;
            if (playerindex == 1 && rm == 0)
            {
                m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_LONGFENG_01);
            }
            else if (totalBet >= 14)
            {
                m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_XUANWU_01);
            }
            else if (totalBet >= 10)
            {
                m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_QINGLONG_01);
            }
            else
            {
                m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_ZHUQUE_01);
            }
        }
        else
        {
            m_cRHands[playerindex].SetHuEffect(AnimateScript.EFFECT_NAME.EN_COMMON_HU_01);
        }
    }
    
	/// <summary>
	/// For each seated opponent other than the winner, finds its server seat, reads up to 14 hand
	/// tiles (0 ends the list), asks JudgeCard for its winning tiles and shows them.
	/// </summary>
	private void _calcAndShowOtherTingCard(GameResultServerDef msg, int hu_index)
    {
        List<int> cards = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (j == 1 || hu_index == j)
                {
                    continue;
                }
                if (m_pTablePlayer[j] != null && m_pTablePlayer[j].cTableNumExtra == i)
                {
                    int outi = 0;
                    for (; outi < 14; outi++)
                    {
                        if (msg.cHandCards[i * 14 + outi] > 0)
                        {
                            cards.Add(JudgeCard.MakeCharToCardNum(msg.cHandCards[i * 14 + outi]));
                        }
                        else
                        {
                            break;
                        }
                    }
                    ResultTingInfo ting_info = new ResultTingInfo(0);
                    JudgeCard.JudgePlayTingInfo(cards.ToArray(), cards.Count, msg.resultType[i], ref ting_info, true);
                    List<int> ting_cards = new List<int>();
                    outi = 0;
                    for (; outi < ting_info.iTingHuCardNum.Length; outi++)
                    {
                        if (ting_info.iTingHuCardNum[outi] != -1)
                        {
                            ting_cards.Add(JudgeCard.MakeCardNumToChar(ting_info.iTingHuCardNum[outi]));
                        }
                    }
                    cards.Clear();
                    m_newSkin.SetOtherTingCard(j, ting_cards);
                    Logger.Log("j=" + j + ", hu_card=" + ting_cards.Count);
                    break;
                }
            }
        }
    }
    
	/// <summary>
	/// Ends a hand. It sets state 20, holds messages, adds task points, finds the winner and the
	/// player who dealt in, plays the local voice, and reveals concealed gangs. With a winner it
	/// fills the result dialog and updates points. It then reveals the winner's and opponents'
	/// hands and plays a normal or big win animation. Without a winner it reveals all hands and
	/// pushes them down.
	/// </summary>
	public void HandleGameResultServer(byte[] pMsg, int len)
    {
        try
        {
            m_newSkin.m_bShowAutoHu = false;
            m_newSkin.m_bAutoHu = false;
            m_iGameRoundCount++;
            LockDelayMsg(true);
            KillKickOtherPlayerTimer();
            OnMouseOver(-1, null);
            AppInfo.iGameState = 20;
            m_iPushDownCount = 0;
            GameResultServerDef msg = (GameResultServerDef) XConvert.ToObject<GameResultServerDef>(pMsg);
            AppInfo.iTaskPoint += msg.iTaskPoint;
            RoleDlg.Instance().GetRolePage().SetTaskPoint(AppInfo.iTaskPoint);
            int i = 0;
            // i stays 4 when no seat matches, which means no winner.
            for (i = 0; i < 4; i++)
            {
                if (m_pTablePlayer[i] != null && m_pTablePlayer[i].cTableNumExtra == msg.cHuNumExtra)
                {
                    break;
                }
            }
            //计算其他玩家可听牌信息
            _calcAndShowOtherTingCard(msg, i);
            int paoer = -1;
            for (int j = 0; j < 4; j++)
            {
                if (m_pTablePlayer[j] != null && m_pTablePlayer[j].cTableNumExtra == msg.cPaoNumExtra)
                {
                    paoer = j;
                    break;
                }
            }
			NewSkinScript.Instance().ShowCountDown(false, -1);
            for (int j = 0; j < 4; j++)
            {
                if (m_pTablePlayer[j] != null && m_cRHands[j] != null)
                {
                    m_cRHands[j].ShowAGangCard();
                }
            }

            // The local winner gets one voice for a self-drawn win (no dealer-in found) and
            // another for a win on a discard.
            if (i == 1)
            {
                if (paoer == -1)
                {
                    if (m_pTablePlayer[1].cSexType % 2 == 0)
                    {
                        SoundController.Instance().PlayEffect("esound/man/180",1);
                    }
                    else
                    {
                        SoundController.Instance().PlayEffect("esound/woman/180",1);
                    }
                }
                else
                {
                    if (m_pTablePlayer[1].cSexType % 2 == 0)
                    {
                        SoundController.Instance().PlayEffect("esound/man/44",1);
                    }
                    else
                    {
                        SoundController.Instance().PlayEffect("esound/woman/44",1);
                    }
                }
            }
            if (i != 4) //winner exist
            {

                m_bNotLiuJu = true;
                AccountDlg m_cAccountDlg = m_newSkin.GetAccountDlg();
				m_cAccountDlg.SetTaskPoint(AppInfo.iTaskPoint, msg.iTaskPoint);
                m_cAccountDlg.ClearWinType();
                m_cAccountDlg.SetWinPlayer(i);
                m_cAccountDlg.SetPaoPlayer(paoer);
                m_cAccountDlg.SetWinFlowersCount(m_cRHands[i].m_flowerList.Count);
                int totalBet = 0;
                int maxBet = 0;
                // Fan slots 1 to 82 are read; the total sets the effect and the dialog's total.
                for (int j = 1; j <= 82; j++)
                {
                    if (msg.cFanResult[j] > 0)
                    {
                        m_cAccountDlg.AddWinType(j);
                        totalBet += (int) msg.cFanResult[j];
                        if (msg.cFanResult[j] > maxBet)
                        {
                            maxBet = (int) msg.cFanResult[j];
                        }
                    }
                }
                _checkAndSetHuEffect(totalBet, maxBet, i);
                m_cAccountDlg.SetTotalBet(totalBet);
                ResultInfo res;
                res = new ResultInfo();
                for (int j = 1; j <= 4; j++)
                {
                    // j % 4 gives seats 1, 2, 3, 0, so the local player fills the first result
                    // row.
                    res.indexInClient = j%4;
                    res.name = PLAYER_NAME[res.indexInClient];
                    res.iPoint = m_pTablePlayer[res.indexInClient].iCompeteAmount;
                    res.iPointAdded = Math.Abs(msg.iAmountResult[m_pTablePlayer[res.indexInClient].cTableNumExtra]);
                    res.iPointAddedBak = (msg.iAmountResult[m_pTablePlayer[res.indexInClient].cTableNumExtra]);
                    // The dialog gets the points from before the change; the stored points are
                    // updated afterwards.
                    m_pTablePlayer[res.indexInClient].iCompeteAmount += msg.iAmountResult[m_pTablePlayer[res.indexInClient].cTableNumExtra];
                    m_cAccountDlg.SetResultInfo(j - 1, res);
                    NewSkinScript.Instance().SetPlayerPoint(res.indexInClient, m_pTablePlayer[res.indexInClient].iCompeteAmount);
                }
				_addSysChatResult(msg);
                if (i != 1)
                {
                    ArrayList realHand = new ArrayList();
                    for (int j = 0; j < 14; j++)
                    {
                        if (msg.cHandCards[msg.cHuNumExtra * 14 + j] > 0)
                        {
                            realHand.Add((int) msg.cHandCards[msg.cHuNumExtra * 14 + j]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // On a self-drawn win the last listed tile becomes the drawn tile and the rest
                    // fill the hand.
                    if (msg.cPaoNumExtra == -1)
                    {
                        m_lastDispatchCard.GetComponent<MJValue>().SetValue((int) realHand[realHand.Count - 1]);
                        realHand.RemoveAt(realHand.Count - 1);
                    }
                    realHand.Sort(new IntSorter(true));
                    for (int j = 0; j < realHand.Count; j++)
                    {
                        ((MJValue) m_cRHands[i].m_mjInHand[j]).SetValue((int) realHand[j]);
                    }
                }
                for (int j = 0; j < m_iMaxPlayerNum; j++)
                {
                    if (j != 1 && j != i)
                    {
                        ArrayList cardtable = new ArrayList();
                        for (int curpos = 0; curpos < 14; curpos++)
                        {
                            if (msg.cHandCards[m_pTablePlayer[j].cTableNumExtra*14 + curpos] > 0)
                            {
                                cardtable.Add((int) msg.cHandCards[m_pTablePlayer[j].cTableNumExtra*14 + curpos]);
                            }
                            else
                            {
                                break;
                            }
                        }
                        cardtable.Sort(new IntSorter(true));
                        // Equal counts fill the hidden hand directly; one extra tile goes to the
                        // drawn tile. Other counts show an error.
                        if (cardtable.Count == m_cRHands[j].m_mjInHand.Count)
                        {
                            string strValue = String.Empty;
                            for (int curpos = 0; curpos < cardtable.Count; curpos++)
                            {
                                ((MJValue) m_cRHands[j].m_mjInHand[curpos]).SetValue((int) cardtable[curpos]);
                                strValue += ((int) cardtable[curpos]).ToString("X2") + " ";
                            }
                            Logger.Log("table(" + j + ") " + strValue);
                        }
                        else if (cardtable.Count == m_cRHands[j].m_mjInHand.Count + 1 && m_cRHands[j].m_mjInNew != null)
                        {
                            string strValue = String.Empty;
                            for (int curpos = 0; curpos < cardtable.Count - 1; curpos++)
                            {
                                ((MJValue) m_cRHands[j].m_mjInHand[curpos]).SetValue((int) cardtable[curpos]);
                                strValue += ((int) cardtable[curpos]).ToString("X2") + " ";
                            }
                            m_cRHands[j].m_mjInNew.GetComponent<MJValue>().SetValue(
                                (int) cardtable[cardtable.Count - 1]);
                            m_cRHands[j].m_bNeedClearValue = false;
                            Logger.Log("table(" + j + ") " + strValue + "new " +
                                ((int) cardtable[cardtable.Count - 1]).ToString("X2"));
                        }
                        else
                        {
                            MessageBox.Instance().ShowCommonError("0x100096",
                                                                  cardtable.Count + " " + m_cRHands[j].m_mjInHand.Count);
                        }
                    }
                }
                // The big animation is chosen when the total is at least 30 or any fan entry holds
                // a value from 1 to 27.
                if (_checkIsGreatHu(totalBet, msg.cFanResult))
                {
                    AnimationCallBackParam parm = new AnimationCallBackParam();
                    if (msg.cPaoNumExtra == -1)
                    {
                        parm.boolParam1 = false;
                        parm.objParam1 = m_cRHands[i].m_mjInNew;
                        m_lastDispatchCard = m_cRHands[i].m_mjInNew;
                    }
                    else
                    {
                        parm.boolParam1 = true;
                        parm.objParam1 = m_lastHandOutCard;
                    }
                    parm.intParam1 = i;
                    OnAnimationPlayed(parm);
                }
                else if (msg.cPaoNumExtra == -1)
                {
                    m_lastDispatchCard = m_cRHands[i].m_mjInNew;
                    m_cRHands[i].HuSelf(m_lastDispatchCard);
                }
                else
                {
                    m_cRHands[i].HuOther(m_lastHandOutCard);
                }
                m_newSkin.ShowHuAnimation(i, (msg.cPaoNumExtra == -1));
            }
            else //no winner exist
            {
                m_bNotLiuJu = false;
				AccountLiujuDlg.Instance().SetTaskPoint(AppInfo.iTaskPoint, msg.iTaskPoint);
                for (int j = 0; j < m_iMaxPlayerNum; j++)
                {
                    ArrayList cardtable = new ArrayList();
                    for (int curpos = 0; curpos < 14; curpos++)
                    {
                        if (msg.cHandCards[m_pTablePlayer[j].cTableNumExtra*14 + curpos] > 0)
                        {
                            cardtable.Add((int) msg.cHandCards[m_pTablePlayer[j].cTableNumExtra*14 + curpos]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    cardtable.Sort(new IntSorter(true));
                    if (cardtable.Count == m_cRHands[j].m_mjInHand.Count)
                    {
                        string strValue = String.Empty;
                        for (int curpos = 0; curpos < cardtable.Count; curpos++)
                        {
                            ((MJValue) m_cRHands[j].m_mjInHand[curpos]).SetValue((int) cardtable[curpos]);
                            strValue += ((int) cardtable[curpos]).ToString("X2") + " ";
                        }
                        Logger.Log("table(" + j + ") " + strValue);
                    }
                    else if (cardtable.Count == m_cRHands[j].m_mjInHand.Count + 1 && m_cRHands[j].m_mjInNew != null)
                    {
                        string strValue = String.Empty;
                        for (int curpos = 0; curpos < cardtable.Count - 1; curpos++)
                        {
                            ((MJValue) m_cRHands[j].m_mjInHand[curpos]).SetValue((int) cardtable[curpos]);
                            strValue += ((int) cardtable[curpos]).ToString("X2") + " ";
                        }
                        m_cRHands[j].m_mjInNew.GetComponent<MJValue>().SetValue((int) cardtable[cardtable.Count - 1]);
                        m_cRHands[j].m_bNeedClearValue = false;
                        Logger.Log("table(" + j + ") " + strValue + "new " +
                            ((int) cardtable[cardtable.Count - 1]).ToString("X2"));
                    }
                    else
                    {
                        MessageBox.Instance().ShowCommonError("0x100097",
                                                              cardtable.Count + " " + m_cRHands[j].m_mjInHand.Count);
                    }
                    m_newSkin.ShowOtherTingCard(true);
                    m_cRHands[j].PushDownCard();
                }
                // No point refresh follows a round without a winner.
                return;
            }
            for (i = 0; i < 4; i++)
            {
                m_newSkin.SetPlayerPoint(i, m_pTablePlayer[i].iCompeteAmount);
            }
        }
        catch (System.Exception ex)
        {
            Logger.Log(ex.Message);
			MessageBox.Instance().ShowCommonError("0x100098");
        }
    }

    /// <summary>
    /// Returns true for a total of 30 or more, or when any entry of fanBets holds a value from 1 to
    /// 27.
    /// </summary>
    private bool _checkIsGreatHu(int iTotalBet, sbyte[] fanBets)
    {
        if (iTotalBet >= 30)
        {
            return true;
        }
        for (int i = 0; i < fanBets.Length; i++)
        {
            if (fanBets[i] > 0 && (fanBets[i] <= 27))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays the big win on a discard when boolParam1 is true, otherwise the big self-drawn win,
    /// for the seat in intParam1.
    /// </summary>
    public void OnAnimationPlayed(AnimationCallBackParam param)
    {
        if (param.boolParam1)
        {
            m_cRHands[param.intParam1].HuOtherBig((GameObject) param.objParam1);
        }
        else
        {
            m_cRHands[param.intParam1].HuSelfBig((GameObject) param.objParam1);
        }
    }

    /// <summary>
    /// Plays the flower voice for the seat's sex; an empty seat is skipped.
    /// </summary>
    public void PlayFlowerSound(int index)
    {
        if (index >= 0 && index <= m_iMaxPlayerNum && m_pTablePlayer[index] != null)
        {
            if (m_pTablePlayer[index].cSexType % 2 == 0)
            {
                SoundController.Instance().PlayEffect("esound/man/45",1);
            }
            else
            {
                SoundController.Instance().PlayEffect("esound/woman/45",1);
            }
        }
    }

    /// <summary>
    /// Plays the ready voice for the seat's sex; an empty seat is skipped.
    /// </summary>
    public void PlayTingSound(int index)
    {
        if (index >= 0 && index <= m_iMaxPlayerNum && m_pTablePlayer[index] != null)
        {
            if (m_pTablePlayer[index].cSexType % 2 == 0)
            {
                SoundController.Instance().PlayEffect("esound/man/46",1);
            }
            else
            {
                SoundController.Instance().PlayEffect("esound/woman/46",1);
            }
        }
    }
    
	/// <summary>
	/// Places a heat-wave effect at the point only when its bundle is already loaded; otherwise
	/// false and nothing is shown.
	/// </summary>
	public bool CreateWaveEffect(Vector3 vec)
    {
        IResource res = ResourceManager.Instance().LoadAssets(PathConfig.GetEffectPath("heatwave"), 1);
        if (res.m_bIsLoaded && !res.m_bIsError)
        {
            GameObject gameObj = (GameObject) GameObject.Instantiate(res.assetBundle.mainAsset);
            gameObj.transform.localPosition = vec;
            return true;
        }
        return false;
    }
    
    public void OnLiujuContinue()
    {
        OnAccountContinue();
    }
    
    public void OnLiujuCancel()
    {
        OnAccountQuit();
    }
	
    /// <summary>
    /// Rebuilds a running round from the reconnect message. If any hand is missing, the message is
    /// stored and replayed when the last hand is built. Each server seat is mapped to its client
    /// seat, and its melds, flowers, hand and discards are rebuilt from wall tiles. The last
    /// discard is restored, then the wind directions and the wall count.
    /// </summary>
    public override void CallBackAgainLoginRes(byte[] pMsg, int offset, int len)
    {
        m_msgAgainLoginOffset = offset;
        AgainGameLoginResDef again_login =
                (AgainGameLoginResDef) XConvert.ToObject<AgainGameLoginResDef>(pMsg, ref offset);
        ResetTableState();
        m_bStartFromAgainLogin = true;
        if (!_isAllHandOK())
        {
            m_msgAgainLogin = pMsg;
            LockDelayMsg(true);
            return;
        }
        CheckLoadJewelry();
        LockDelayMsg(false);

        m_bAgainLogin = true;
        m_iTimes = System.Net.IPAddress.NetworkToHostOrder(again_login.iTime);
        m_iQuanFengValue = again_login.cQuanFengValue;
        m_iRoundNum = again_login.iRoundNum;
        m_iDiMoney = again_login.iDiMoney;
        m_iEachTaiMoney = again_login.iEachTaiMoney;
        SetCurBasePoint(m_iEachTaiMoney);
		CompeteTipsDlg.Instance().SetSTPoint(m_iEachTaiMoney);
		if(m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.FINAL_RUNNING)
		{
			CompeteTipsDlg.Instance().SetGamesInRound(m_competeInfo.iCompeteCountInRound);
		}
        m_iRoomType = (int)again_login.cRoomType;
        _setRankInfo();

        GameObject last_handcard_go = null; //last out card
        ActionInfo action = null;
        int i;
        for (i = 0; i < 4; i++)
        {
            // Client seat = server seat - own server seat + 1, wrapped into 0 to 3: server seat 2
            // with own seat 3 gives 0.
            int playerIndex = i - AppInfo.cTableNumExtra + 1;
            if (playerIndex < 0)
            {
                playerIndex += 4;
            }
            else if (playerIndex > 3)
            {
                playerIndex -= 4;
            }
            if (again_login.bTingPai[i] != 0)
            {
                m_bIfTing[playerIndex] = true;
            }
            else
            {
                m_bIfTing[playerIndex] = false;
            }
            if (again_login.cMainPlayer == i)
            {
                m_iMainPlayer = playerIndex;
            }
            int j = 0;
            // Melds with rank 0 are skipped; iGangType 1 is an exposed gang, 2 a concealed gang,
            // and anything else a peng. Gangs get a fourth tile.
            for (int k = 0; k < again_login.resultType[i].iPengNum; k++)
            {
                if (again_login.resultType[i].pengType[k].iValue != 0)
                {
                    action = new ActionInfo();
                    if (again_login.resultType[i].pengType[k].iGangType == 1)
                    {
                        action.at = ActionInfo.ACTION_TYPE.TYPE_EXPLICIT_GANG;
                    }
                    else if (again_login.resultType[i].pengType[k].iGangType == 2)
                    {
                        action.at = ActionInfo.ACTION_TYPE.TYPE_HID_GANG;
                    }
                    else
                    {
                        action.at = ActionInfo.ACTION_TYPE.TYPE_PENG;
                    }

                    int value = ((again_login.resultType[i].pengType[k].iType) << 4 |
                                    (again_login.resultType[i].pengType[k].iValue));
                    for (j = 0; j < 3; j++)
                    {
                        action.cards[j] = GetNextMJFromWallCard();
                        action.cards[j].GetComponent<MJValue>().SetValue(value);
                    }
                    if (action.at != ActionInfo.ACTION_TYPE.TYPE_PENG)
                    {
                        action.cards[3] = GetNextMJFromWallCard();
                        action.cards[3].GetComponent<MJValue>().SetValue(value);
                    }
                    m_cRHands[playerIndex].RlAddSpecialResult(action);
                }
            }
            for (j = 0; j < again_login.resultType[i].iChiNum; j++)
            {
                if (again_login.resultType[i].chiType[j].iFirstValue != 0)
                {
                    action = new ActionInfo();
                    action.at = ActionInfo.ACTION_TYPE.TYPE_CHI;
                    int value = ((again_login.resultType[i].chiType[j].iType) << 4 |
                                    (again_login.resultType[i].chiType[j].iFirstValue));
                    Logger.Log(String.Empty + value);
                    for (int k = 0; k < 3; k++)
                    {
                        action.cards[k] = GetNextMJFromWallCard();
                        action.cards[k].GetComponent<MJValue>().SetValue(value++);
                    }
                    m_cRHands[playerIndex].RlAddSpecialResult(action);
                }
            }
            if (playerIndex == 1)
            {
                // The local melds replace m_curSpecialResult for later judging.
                m_curSpecialResult = again_login.resultType[i];
            }
            for (j = 0; j < 8; j++)
            {
                if (again_login.cHandHuaCards[i*8 + j] != 0)
                {
                    last_handcard_go = GetNextMJFromWallCard();
                    last_handcard_go.GetComponent<MJValue>().SetValue(again_login.cHandHuaCards[i*8 + j]);
                    m_cRHands[playerIndex].RlAddFlowerCard(last_handcard_go);
                }
            }
            // Only the local hand gets real values and fills m_mjInHand; other hands stay at 0.
            // The last tile of the seat that just drew becomes its new tile.
            for (j = 0; j < again_login.cHandCardsNum[i]; j++)
            {
                last_handcard_go = GetNextMJFromWallCard();
                if (playerIndex == 1)
                {
                    last_handcard_go.GetComponent<MJValue>().SetValue(again_login.cHandCards[i*14 + j]);
                    m_mjInHand.Add((int) again_login.cHandCards[i*14 + j]);
                }
                else
                {
                    last_handcard_go.GetComponent<MJValue>().SetValue(0);
                }
                if (j == again_login.cHandCardsNum[i] - 1 && again_login.cCurGetPlayer == i)
                {
                    m_cRHands[playerIndex].RlSetNewCard(last_handcard_go);
                }
                else
                {
                    m_cRHands[playerIndex].RlAddHandCard(last_handcard_go);
                }
            }
            // Each server seat has 22 discard slots. At the first empty slot of the seat holding
            // the table card, the previous discard must equal cTableCard, otherwise the rebuild
            // stops with an error. The last tile in that seat's discard row becomes
            // m_lastHandOutCard.
            for (j = 0; j < 22; j++)
            {
                if (again_login.cSendCards[i*22 + j] != 0)
                {
                    last_handcard_go = GetNextMJFromWallCard();
                    last_handcard_go.GetComponent<MJValue>().SetValue(again_login.cSendCards[i*22 + j]);
                    m_cRHands[playerIndex].RlAddSendCard(last_handcard_go);
                }
                else if (i == again_login.cTableCardPlayer)
                {
                    if (again_login.cSendCards[i*22 + j - 1] != again_login.cTableCard)
                    {
                        MessageBox.Instance().ShowCommonError("0x100099",
                                                              again_login.cSendCards[i*22 + j - 1] + " " +
                                                              again_login.cTableCard);
                        return;
                    }
                    if (m_cRHands[playerIndex].m_abortList.Count > 0)
                    {
                        m_lastHandOutCard = (GameObject) m_cRHands[playerIndex].m_abortList[
                                                                                            m_cRHands[playerIndex].
                                                                                                m_abortList.Count - 1
                                                                                                ];
                        m_lastHandOutCard.GetComponent<MJValue>().m_iPlayer = playerIndex;
                    }
                    else
                    {
						Logger.Log("againlogin error: msg.cTableCardPlayer = " + again_login.cTableCardPlayer + " abortCardCount=0");
                    }
                    break;
                }
            }
        }
        CardCounter cardcounter = CardCounter.GetCardCounter();
        if (cardcounter != null)
        {
            if (m_iMainPlayer >= 0 && m_iMainPlayer < 4)
            {
                for (int j = 0; j < 4; j++)
                {
                    int index = (m_iMainPlayer + j)%4;
                    if (index == m_iMainPlayer)
                    {
                        cardcounter.SetFengDir(index, FENG_DIR.FD_EAST);
                    }
                    else
                    {
                        cardcounter.SetFengDir(index, (FENG_DIR) (FENG_DIR.FD_EAST + j + 1));
                    }
                }
            }
        }
        if (cardcounter != null)
        {
            cardcounter.SetCardCount(m_mjPublic.Count);
        }

        if (m_bIfTing[1])
        {
            m_newSkin.m_bShowAutoHu = true;
        }
    }
    
	/// <summary>
	/// Turn time from hand size: 13 or more tiles give 10 s, 10 to 12 give 8, 7 to 9 give 7, fewer
	/// give 6.
	/// </summary>
	private int GetWaitTime(int iHandCardNum)
    {
        if (iHandCardNum >= ADD_CARD_COUNT)
        {
            return 10;
        }
        else if (iHandCardNum >= 10)
        {
            return 8;
        }
        else if (iHandCardNum >= 7)
        {
            return 7;
        }
        return 6;
    }
    
    /// <summary>
    /// Plays the voice for a discarded tile. The clip number is rank plus 0, 10, 20 or 30 for suits
    /// 0 to 3; tile 0x25 plays clip 25. Other suits play nothing. Clips 11, 21, 41 and 42 have two
    /// variants picked at random.
    /// </summary>
    public void JudgePlayMusicOnSendCard(int iCardValue,int playerindex)
	{
		int iType = (iCardValue >> 4) & 0x0F;
        iCardValue &= 0x0F;
        string musicName = string.Empty;

        if (m_pTablePlayer[playerindex] != null)
        {
            if (m_pTablePlayer[playerindex].cSexType%2 == 0)
            {
                musicName += "esound/man/";
            }
            else
            {
                musicName += "esound/woman/";
            }
        }
        int suffix = -1;
        switch (iType)
        {
            case (0):
                suffix = iCardValue;
                break;
            case (1):
                suffix = (0x0A + iCardValue);
                break;
            case (2):
                suffix = (0x14 + iCardValue);
                break;
            case (3):
                suffix = (0x1E + iCardValue);
                break;
            default:
			    return;
        }
		
        if (suffix == 0x0B || suffix == 0x15 || suffix == 0x29 || suffix == 0x2A)
        {
			int ar = UnityEngine.Random.Range(0,100)%2;
			musicName = musicName + suffix  + "_" + ar + string.Empty;
        }
		else
		{
        	musicName = musicName + suffix + string.Empty; 
		}
        if (musicName != string.Empty)
        {
            SoundController.Instance().PlayEffect(musicName,1);
        }
	}

    /// <summary>
    /// Starts the turn clock from hand size, cut to 5 s after one timeout in a row and 3 s after
    /// more.
    /// </summary>
    public void SetAutoPlayTimer()
    {
        int time = GetWaitTime(m_mjInHand.Count);
        if (m_iExpireCount == 1)
        {
            time = 5;
        }
        else if (m_iExpireCount > 1)
        {
            time = 3;
        }
        SetAutoPlayTimer(time);
    }

    /// <summary>
    /// Restarts the one-second countdown with the given seconds and records the real-time start.
    /// </summary>
    public void SetAutoPlayTimer(int seconds)
    {
        m_fLastClockAbsTime = (long)(Time.realtimeSinceStartup * 10000000);
        m_iClockCount = seconds;
        NewSkinScript.Instance().SetClockCount(m_iClockCount);
        if (IsInvoking("OnAutoPlayTimer"))
        {
            CancelInvoke("OnAutoPlayTimer");
        }
        InvokeRepeating("OnAutoPlayTimer", 1.0f, 1.0f);
    }
    
    public void ContinuePlayTimer()
    {
    }

    /// <summary>
    /// Stops the countdown; with reset the remaining time is set to 0.
    /// </summary>
    public void KillAutoPlayTimer(bool reset)
    {
        if (reset)
        {
            m_iClockCount = 0;
        }
        CancelInvoke("OnAutoPlayTimer");
    }

    /// <summary>
    /// Counts down by real elapsed seconds (Unity's real-time clock) measured in ticks (10,000,000
    /// per second) so slow frames do not stretch the timer. Jumps of 5 s or more either way count as one second.
    /// </summary>
    public void OnAutoPlayTimer()
    {
        long curTime = (long)(Time.realtimeSinceStartup * 10000000);
        int d = (int) ((curTime - m_fLastClockAbsTime)/10000000);//unit: seconds
        if (d <= -5 || d >= 5)
        {
            m_fLastClockAbsTime = curTime;
            d = 1;
        }
        else
        {
            // The base moves by whole seconds so fractions carry over: after 1.7 s, d is 1 and 0.7
            // s stays for the next tick.
            m_fLastClockAbsTime += d*10000000;
        }
        m_iClockCount -= d;

        if (m_iClockCount <= 0)
        {
            // The expired clock is shown as -1 before AutoPlayCard acts.
            m_iClockCount = -1;
            NewSkinScript.Instance().SetClockCount(m_iClockCount);
            AutoPlayCard();
        }
        else
        {
            // The last three seconds tick audibly.
            if (m_iClockCount <= 3)
            {
                SoundController.Instance().PlayEffect("esound/effect/clock",1);
            }
            NewSkinScript.Instance().SetClockCount(m_iClockCount);
        }
    }

    public int GetClockCount()
    {
        return m_iClockCount;
    }
    
	/// <summary>
	/// Acts for the player when the clock expires. An open claim is declined through
	/// OnTimeoutCancel, and the clock stops when it is not the player's turn. On the own turn it
	/// discards the newly drawn tile, or else the last tile in hand. Each expiry raises
	/// m_iExpireCount, which shortens the next clock.
	/// </summary>
	public void AutoPlayCard()
    {
        m_iExpireCount++;
        Logger.Log("m_iExpireCount=" + m_iExpireCount);
        bool cancelResult = false;
        if (m_iCurSpecialPlayer == 1)
        {
            cancelResult = OnTimeoutCancel();
            if (m_iCurSendPlayer != 1) //not my send card time, we should kill it
            {
                KillAutoPlayTimer(true);
            }
        }
        if (m_iCurSendPlayer == 1 && m_cRHands[1].m_bCanPlayCard && !cancelResult)
        {
            KillAutoPlayTimer(true);
            GameObject card = null;
            int index = 0;
            if (m_cRHands[1].m_mjInNew != null)
            {
                index = 0;
                card = m_cRHands[1].m_mjInNew;
            }
            else
            {
                card = ((MJValue) m_cRHands[1].m_mjInHand[m_cRHands[1].m_mjInHand.Count - 1]).gameObject;
                index = 1;
            }
            if (card == null)
            {
                Logger.Log("autoplaycard error, card=" + index);
                MessageBox.Instance().ShowCommonError("0x100100");
                return;
            }
            PlayCard(card);
        }
    }
    
	/// <summary>
	/// Passes the contest start time to the contest info dialog once the base class stores it.
	/// </summary>
	public override void SetCompeteStartTime(float tm_dif)
    {
        base.SetCompeteStartTime(tm_dif);

        CompeteInfoDlg info_dlg = NewSkinScript.Instance().GetCompeteInfoDlg();
        if (info_dlg != null)
        {
            info_dlg.SetCompeteStartTime(GetCompeteStartTime());
        }
    }
    
    /// <summary>
    /// Picks a tile to discard from up to 14 values, compared in the given order. A suit-4 tile is
    /// returned first. Equal neighbours are kept, and neighbours one apart outside suit 3 are kept.
    /// The first unkept tile is returned. {0x11, 0x11, 0x15, 0x23, 0x24} returns 0x15. It returns
    /// -1 for an empty list or when all are kept.
    /// </summary>
    public static int SearchSendCard(ArrayList iAllCardsNum)
    {
        int[] iAvailableCards = new int[14];
        Array.Sort(iAvailableCards);
        for (int i = 0; i < 14; i++)
        {
            iAvailableCards[i] = 0;
        }
        int pudai = 0;
        for (int i = 0; i < iAllCardsNum.Count; i++)
        {
            iAvailableCards[pudai] = (int) iAllCardsNum[i];
            pudai++;
        }
        if (pudai == 0)
        {
            return -1;
        }
        bool[] ifNeed = new bool[14];

        for (int i = 0; i < 14; i++)
        {
            ifNeed[i] = false;
        }
        for (int i = 0; i < pudai; i++)
        {
            if ((iAvailableCards[i] >> 4) == 4)
            {
                return iAvailableCards[i];
            }
        }
        for (int i = 0; i < pudai - 1; i++)
        {
            if (iAvailableCards[i] == iAvailableCards[i + 1])
            {
                ifNeed[i] = true;
                ifNeed[i + 1] = true;
            }
        }
        int tag = 0;
        for (int i = 0; i < pudai - 1; i++)
        {
            if ((iAvailableCards[i] - iAvailableCards[i + 1] == 1)
                || (iAvailableCards[i] - iAvailableCards[i + 1] == -1))
            {
                tag = (iAvailableCards[i] >> 4);
                if (tag == 4)
                {
                    return iAvailableCards[i];
                }
                if (tag != 3)
                {
                    ifNeed[i] = true;
                    ifNeed[i + 1] = true;
                }
            }
        }
        for (int i = 0; i < pudai; i++)
        {
            if (!ifNeed[i])
            {
                return iAvailableCards[i];
            }
        }
        return -1;
    }
	
	/// <summary>
	/// On disconnect the reconnect flag is updated. A close by the server also logs the disconnect
	/// and shows an error whose close leads to OnGameStatusDisconnect.
	/// </summary>
	public override void OnDisConnect(int iCloseByServer)
	{
        CheckSetAgainLoginFlag();
		if(iCloseByServer == 1)
        {
            if (m_pTablePlayer[1] != null)
            {
                CheckSendDisconnectLog(AppInfo.iUserID, m_pTablePlayer[1].szUserName, AppInfo.iGameID, m_iGameRoundCount,
                                       AppInfo.iRoomTypeID, false);
            }
			MessageBox.Instance().Show("网络连接错误,请重启客户端。[0x100110]",OnGameStatusDisconnect);
		}
	}
	
	/// <summary>
	/// During a contest (SIGNUP_CHECK up to PLAYER_OVER) the game is reloaded from its resource
	/// path with one trailing slash removed, so the player can rejoin; otherwise the application
	/// quits.
	/// </summary>
	public void OnGameStatusDisconnect()
	{
        if ((int)m_competeInfo.iStepState >= (int)CompeteLogic.COMPETE_STATUS.SIGNUP_CHECK
            && (int)m_competeInfo.iStepState < (int)CompeteLogic.COMPETE_STATUS.PLAYER_OVER)
        {
            LobbyLevelLoader loader = (LobbyLevelLoader) LevelLoader.Instance();
            string path = ResourceManager.GAME_RESOURCE_PATH;
            if (path[path.Length - 1] == '\\' || path[path.Length - 1] == '/')
            {
                path = path.Substring(0, path.Length - 1);
            }
            loader.LoadGame(path);
        }
        else
        {
            AssetUpdate.Quit();
        }
	}
	
	/// <summary>
	/// Marks the second connection down; a close by the server is handled like OnDisConnect.
	/// </summary>
	public override void OnAllStackDisConnect(int iCloseByServer)
	{
        SetAllStackConnected(false);
		if(iCloseByServer == 1)
        {
            if (m_pTablePlayer[1] != null)
            {
                CheckSendDisconnectLog(AppInfo.iUserID, m_pTablePlayer[1].szUserName, AppInfo.iGameID, m_iGameRoundCount,
                                       AppInfo.iRoomTypeID, false);
            }
			MessageBox.Instance().Show("网络连接错误,请重启客户端。[0x100111]",OnGameStatusDisconnect);
		}
	}
	
    /// <summary>
    /// Online, sends through the base class and shows a network error on a negative result.
    /// Offline, the message goes to AutoServer and 1 is returned.
    /// </summary>
    public override int SendClientMsg(object obj, byte type)
    {
		if (!AUTO_PLAY_VERSION)
		{
	        int result = base.SendClientMsg(obj, type);
	        if (result < 0)
	        {
	            MessageBox.Instance().Show("网络连接错误,请重启客户端。[0x100112]", OnGameStatusDisconnect);
	        }
	        return result;
 		}
        else
		{
			GameObject camera = GameObject.Find("Camera");
			camera.GetComponent<AutoServer>().OnRecv(type, obj , 1);
			return 1;
		}
    }
    
    /// <summary>
    /// Asks for the player's achievements in the given game.
    /// </summary>
    public override void SendGetAchieveInfoMsg(int gameID)
    {
        RadiusMsg.RadiusGetAchievementInfoDef radius_get_achieve = new RadiusMsg.RadiusGetAchievementInfoDef();
        radius_get_achieve.iUserID = AppInfo.iUserID;
        radius_get_achieve.iGameID = gameID;
        SendClientMsg(radius_get_achieve, (byte)MSG_ID.RADIUS_GET_ACHIEVEMENT_INFO_PROTOCOL);
    }

    /// <summary>
    /// False while seat 1 is empty; otherwise the sex is read from the parity of cSexType.
    /// </summary>
    public override bool IsBoy()
    {
        if (m_pTablePlayer[1] == null)
        {
            return false;
        }
        return ((m_pTablePlayer[1].cSexType % 2) == 0);
    }

    /// <summary>
    /// Null for seats outside the table.
    /// </summary>
    public override Character2 GetCharacter(int i)
    {
        if (i >= 0 && i < m_iMaxPlayerNum)
        {
            return m_pCharacter[i];
        }
        return null;
    }

    /// <summary>
    /// The local player's first money, 0 while seat 1 is empty; the setter ignores an empty seat
    /// too.
    /// </summary>
    public override int GetFirstMoney()
    {
        if (m_pTablePlayer[1] != null)
        {
            return m_pTablePlayer[1].iFirstMoney;
        }
        return 0;
    }

    public override void SetFirstMoney(int money)
    {
        if (m_pTablePlayer[1] != null)
        {
            m_pTablePlayer[1].iFirstMoney = money;
        }
    }

    /// <summary>
    /// Shows the rank and the elimination warning. In the final stage, ranks below 2 warn. Before
    /// signup ends, a rank worse than circle 1's prePerson warns. A room without a circle 1 or
    /// without a config shows an error.
    /// </summary>
    public override void SetCurRank(int iRank)
    {
		Logger.Log("current rank=" + iRank);
        NewSkinScript.Instance().SetCurRank(iRank);
        if(m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.FINAL_RUNNING)
        {
            if (iRank > 2)
            {
				NewSkinScript.Instance().GetCompeteInfoDlg().ShowBlood(true);
            }
            else
            {
				NewSkinScript.Instance().GetCompeteInfoDlg().ShowBlood(false);
            }
        }
		else if((int)m_competeInfo.iStepState < (int)CompeteLogic.COMPETE_STATUS.SIGNUP_END)
		{
	        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
	        {
	            RegistConfig r = m_dicCompeteInfo[AppInfo.iRoomTypeID];
	
	            for (int i = 0; i < r.m_listCircle.Count; i++)
	            {
	                if (r.m_listCircle[i].circle == 1)
	                {
	                    if (r.m_listCircle[i].prePerson < iRank)
	                    {
	                        //到达淘汰区
	                        NewSkinScript.Instance().GetCompeteInfoDlg().ShowBlood(true);
	                    }
	                    else
	                    {
	                        //未到达淘汰区
	                        NewSkinScript.Instance().GetCompeteInfoDlg().ShowBlood(false);
	                    }
	                    return;
	                }
	            }
	            MessageBox.Instance().ShowCommonError("0x100101", AppInfo.iRoomTypeID + string.Empty);
	            return;
	        }
	        else
	        {
	            MessageBox.Instance().ShowCommonError("0x100102",
	                                                  AppInfo.iRoomTypeID + string.Empty);
	            return;
	        }
		}
    }
	
    /// <summary>
    /// Returns the contest circle whose prePerson equals the player count, 0 before the final
    /// stage, and -1 with an error when no circle or room matches.
    /// </summary>
    public override int CalcRoundNumByCurPlayer(int playerCount)
    {
        if((int)m_competeInfo.iStepState < (int)CompeteLogic.COMPETE_STATUS.FINAL_RUNNING)
        {
            return 0;
        }
        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            RegistConfig r = m_dicCompeteInfo[AppInfo.iRoomTypeID];
            for (int i = 0; i < r.m_listCircle.Count; i++)
            {
                if (r.m_listCircle[i].prePerson == playerCount)
                {
                    Logger.Log("CalcRoundNumByCurPlayer: round=" + r.m_listCircle[i].circle + " playercount="+playerCount);
                    return r.m_listCircle[i].circle;
                }
            }
            MessageBox.Instance().ShowCommonError("0x100103", AppInfo.iRoomTypeID + " " + playerCount);
            return -1;
        }
        else
        {
            Logger.Log("CalcRoundNumByCurPlayer error.");
            MessageBox.Instance().ShowCommonError("0x100104",
                                                  AppInfo.iRoomTypeID + string.Empty);
            return -1;
        }
    }

    /// <summary>
    /// Both forward to the skin.
    /// </summary>
    public override void SetLeftPlayer(int iCount)
    {
        NewSkinScript.Instance().SetLeftPlayer(iCount);
    }

    public void SetCurBasePoint(int point)
    {
        NewSkinScript.Instance().SetCurBasePoint(point);
    }

    /// <summary>
    /// Shows the contest stage: the preliminary start with its rules text, the wait after signup,
    /// or the wait before final round round + 1; round 4 shows nothing.
    /// </summary>
    public override void OnEnterCompeteStatus(int round, bool bAgainLogin)
    {
        if (m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.SIGNUP_CHECK)
        {
            if (!bAgainLogin)
            {
                FadeOutTiledCard(false);
            }
            bool showreback = false;
            // A LONGZHU registration fee switches the numbers in the rules text from 40 and 32 to
            // 20 and 16.
            if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID) &&
                m_dicCompeteInfo[AppInfo.iRoomTypeID].registerFeeType == RegistConfig.AWARD_TYPE.LONGZHU)
            {
                showreback = true;
            }
            CompeteTipsDlg.Instance().ShowPreCompete();
            NewSkinScript.Instance().ClearChat();
            NewSkinScript.Instance().AddChat("预赛开始，打立出局，负分淘汰制，初始积分" +
                                             (((bAgainLogin)&&(m_bFromSignupAgain))? 10000: 10000) + "，剩余" + (showreback ? "20" : "40") + "人结束预赛，取积分前" + (showreback ? "16" : "32") + "名晋级决赛，并且预赛积分按比例规则折算后作为决赛的初始积分，预祝您取得好成绩。", 0);
            m_bFromSignupAgain = false;
        }
        else if (m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.SIGNUP_END)
        {
            NewSkinScript.Instance().ShowWaitDesk(false);
            CompeteTipsDlg.Instance().ShowPreWaiting();
            m_newSkin.GetCompeteInfoDlg().ShowCompeteTime(false);
        }
        else if (m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.FINAL_RUNNING)
        {
            if (round == 4)
            {
                Logger.Log("round=" + (round+1) + " should not show.");
                return;
            }
            CompeteTipsDlg.Instance().ShowFinalWait(round + 1);
        }
    }
    
	/// <summary>
	/// The player is out at place order. The rank band with maxRank &lt;= order &lt;= minRank gives
	/// the experience, which is shown and previewed in level and experience. Then the failed tips
	/// show before signup ends, or the result tips after. A missing band or room shows an error
	/// instead.
	/// </summary>
	public override void OnContestFailed(int order, int canSignup)
    {
        RegistConfig.RankItem ri = null;
        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            RegistConfig r = m_dicCompeteInfo[AppInfo.iRoomTypeID];
            for (int i = 0; i < r.m_listRank.Count; i++)
            {
                if (r.m_listRank[i].maxRank <= order && r.m_listRank[i].minRank >= order)
                {
                    ri = r.m_listRank[i];
                    break;
                }
            }
            if (ri != null)
            {
                int totalExp = ri.exp + r.iBaseExp;

                CompeteTipsDlg.Instance().SetExpChanging(m_pTablePlayer[1].iExpValue, totalExp);
                RoleDlgPage_Role rolePage = RoleDlg.Instance().GetRolePage();
                rolePage.SetLevel(CalcLevelByExp(m_pTablePlayer[1].iExpValue + totalExp));
                int iCurExp = 0, iTotalExp = 0;
                CalcExpLeftAndTotal(m_pTablePlayer[1].iExpValue + totalExp, ref iCurExp, ref iTotalExp);
                rolePage.SetCurExp(iCurExp);
                rolePage.SetTotalExp(iTotalExp);
            }
            else
            {
                MessageBox.Instance().ShowCommonError("0x100105", AppInfo.iRoomTypeID + " " + order);
                return;
            }
        }
        else
        {
            MessageBox.Instance().ShowCommonError("0x100106", AppInfo.iRoomTypeID + string.Empty);
            return;
        }
        if (m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.SIGNUP_END ||
            m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.SIGNUP_CHECK)
        {
            SetCurRank(order);
            CompeteTipsDlg.Instance().ShowFailed(order, canSignup);
        }
        else
        {
            // A visible mini game is hidden first.
            if (LittleGameLogic.Instance().IsVisible())
            {
                LittleGameLogic.Instance().DelayHide();
            }
            CompeteTipsDlg.Instance().ShowWin(order, canSignup);
        }
    }
    
	/// <summary>
	/// Shows entry to final round round. Round 1 also shows the pass message unless after a
	/// reconnect. The chat gets the round's rules from the matching circle: the final text with the
	/// player's points, or the prePerson-to-nextPerson text.
	/// </summary>
	public override void OnFinalContestBrevet(int round, bool bAgainLogin)
    {
        if (round == 1)
        {
            if (!bAgainLogin)
            {
                CompeteTipsDlg.Instance().ShowPrePass();
            }
        }
        NewSkinScript.Instance().GetCompeteInfoDlg().SetInFinal(true);
        CompeteTipsDlg.Instance().SetSTPoint(0);
        CompeteTipsDlg.Instance().ShowFinalCompete(round);
        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            RegistConfig regist = m_dicCompeteInfo[AppInfo.iRoomTypeID];
            RegistConfig.CircleItem circle = null;
            for (int i = 0; i < regist.m_listCircle.Count; i++)
            {
                if (regist.m_listCircle[i].circle == round)
                {
                    circle = regist.m_listCircle[i];
                    break;
                }
            }
            if (circle != null)
            {
                NewSkinScript.Instance().ClearChat();
                if (circle.bFinal)
                {
                    SoundController.Instance().PlayMusic("sound/final",1, OnBackgroundMusicPlayer);
                    NewSkinScript.Instance().AddChat(
                        "总决赛开始，同桌固定打2局后进行积分最终排名。您的总决赛初始积分为" +
                        m_competeInfo.iCompeteAmount + " 。", 0);
                }
                else
                {
                    NewSkinScript.Instance().AddChat(
                        "决赛" + circle.prePerson + "进" + circle.nextPerson + "开始，定局淘汰制，同桌固定打2局后积分前2名晋级。您的本轮初始积分为" +
                        m_competeInfo.iCompeteAmount + "。", 0);
                }
            }
            else
            {
                Logger.Log("cannot find registConfig with id=" + AppInfo.iRoomTypeID + " and round=" + round);
            }
        }
        else
        {
            Logger.Log("cannot find registConfig with id=" + AppInfo.iRoomTypeID);
        }
    }
    
    public void AddSignupAgainCount()
    {
        m_iSignupAgainCount++;
    }
    
    /// <summary>
    /// Fee for a repeat signup: 75% the first time and half after that, with integer division. A
    /// 1000 fee gives 750, then 500; 0 without a room config.
    /// </summary>
    public int GetSignupAgainMoney()
    {
        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            RegistConfig regist = m_dicCompeteInfo[AppInfo.iRoomTypeID];
            if (m_iSignupAgainCount == 0)
            {
                return regist.registerFee * 75 / 100;
            }
            else
            {
                return regist.registerFee / 2;
            }

        }
        return 0;
    }
    
    /// <summary>
    /// Like OnContestFailed for the end of the whole contest: experience from the rank band, then
    /// the result tips with no repeat signup.
    /// </summary>
    public override void OnCompeteOver(int order)
    {
        if (m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            RegistConfig r = m_dicCompeteInfo[AppInfo.iRoomTypeID];
            RegistConfig.RankItem ri = null;
            for (int i = 0; i < r.m_listRank.Count; i++)
            {
                if (r.m_listRank[i].maxRank <= order && r.m_listRank[i].minRank >= order)
                {
                    ri = r.m_listRank[i];
                    break;
                }
            }
            if (ri != null)
            {
                int totalExp = ri.exp + r.iBaseExp;

                CompeteTipsDlg.Instance().SetExpChanging(m_pTablePlayer[1].iExpValue, totalExp);
                RoleDlgPage_Role rolePage = RoleDlg.Instance().GetRolePage();
                rolePage.SetLevel(CalcLevelByExp(m_pTablePlayer[1].iExpValue + totalExp));
                int iCurExp = 0, iTotalExp = 0;
                CalcExpLeftAndTotal(m_pTablePlayer[1].iExpValue + totalExp, ref iCurExp, ref iTotalExp);
                rolePage.SetCurExp(iCurExp);
                rolePage.SetTotalExp(iTotalExp);
            }
            else
            {
                MessageBox.Instance().ShowCommonError("0x100107", AppInfo.iRoomTypeID + " " + order);
                return;
            }
        }
        else
        {
            MessageBox.Instance().ShowCommonError("0x100108", AppInfo.iRoomTypeID + string.Empty);
            return;
        }
        CompeteTipsDlg.Instance().ShowWin(order, 0);
    }
    
    /// <summary>
    /// Shows each seat's rank and pass state in its info dialog with messages held until all four
    /// report back. ret marks the current final circle as the last one. A missing dialog shows an
    /// error and leaves the lock set.
    /// </summary>
    public override void CallBackBrevetNotice(bool[] tag, bool[] pass, int[] rank)
    {
        bool ret = false;
        if (m_competeInfo.iStepState == CompeteLogic.COMPETE_STATUS.FINAL_RUNNING &&
            m_dicCompeteInfo.ContainsKey(AppInfo.iRoomTypeID))
        {
            RegistConfig regist = m_dicCompeteInfo[AppInfo.iRoomTypeID];
            for (int i = 0; i < regist.m_listCircle.Count; i++)
            {
                if (regist.m_listCircle[i].circle == m_competeInfo.iFinalCurRoundIndex)
                {
                    if (regist.m_listCircle[i].bFinal)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }
        }
        LockDelayMsg(true);
        m_iPlayerInfoCount = 0;

        for (int i = 0; i < PLAYER_NUM; i++)
        {
            PlayerInfoDlg pid = NewSkinScript.Instance().GetPlayerInfoDlg(i);
            if (pid == null)
            {
                MessageBox.Instance().ShowCommonError("0x100109");
                Logger.Log(
                    "CallBackFinalBrevetNotice(" + i + ", " + rank[i] + ", " +
                    pass[i] + ") error");
                return;
            }
            pid.SwitchSpecialStatus(rank[i], pass[i], ret, tag[i], 2,
                                    new PlayerInfoDlg.CallBackFunType(OnPlayerInfoShowed));
        }
    }

    /// <summary>
    /// The fourth report releases the message lock.
    /// </summary>
    private void OnPlayerInfoShowed()
    {
        m_iPlayerInfoCount++;
        if (m_iPlayerInfoCount == 4)
        {
            LockDelayMsg(false);
        }
		Logger.Log("OnPlayerInfoShowed: m_iPlayerInfoCount=" + m_iPlayerInfoCount);
    }
    
	/// <summary>
	/// Holds messages and shows the wait screen for two seconds; a second call restarts the two
	/// seconds.
	/// </summary>
	public override void OnBeginWaitDesk()
    {
        Logger.Log("begin wait desk.");
        LockDelayMsg(true);
        NewSkinScript.Instance().ShowWaitDesk(true);
        if (IsInvoking("UnLockMsg"))
        {
            CancelInvoke("UnLockMsg");
        }
        Invoke("UnLockMsg", 2);
    }
	
    private void UnLockMsg()
    {
        LockDelayMsg(false);
    }

    private void HidePlayerInfoDlg()
    {
        LockDelayMsg(false);
    }
    
    /// <summary>
    /// Stores whether the game should log back in on next start: set during a contest with a known
    /// user, cleared otherwise, and saved either way.
    /// </summary>
    public void CheckSetAgainLoginFlag()
    {
        if ((int)m_competeInfo.iStepState >= (int)CompeteLogic.COMPETE_STATUS.SIGNUP_CHECK
            && (int)m_competeInfo.iStepState < (int)CompeteLogic.COMPETE_STATUS.PLAYER_OVER)
        {
            if (AppInfo.iUserID != 0)
            {
				PlayerPrefsRW.SetAgainLoginFlag();
            }
        }
        else
        {
			PlayerPrefsRW.ClearAgainLoginFlag();
        }
        PlayerPrefsRW.Save();
    }
    
	/// <summary>
	/// Asks before leaving. During a contest, leaving sends an escape message; otherwise it quits.
	/// </summary>
	public override void OnExternalClickClose()
	{
        if ((int) m_competeInfo.iStepState > (int) CompeteLogic.COMPETE_STATUS.NOTHING
            && (int) m_competeInfo.iStepState < (int) CompeteLogic.COMPETE_STATUS.PLAYER_OVER)
        {
            MessageBox.Instance().Show("比赛还未结束, 确定要离开吗?", OnCheckQuit, MessageBox.NullCallBack);
        }
        else
        {
            MessageBox.Instance().Show("确定要离开游戏吗?", OnCheckQuit2, MessageBox.NullCallBack);
        }
	}
    
	private void OnCheckQuit()
    {
        SendEscapeMsg(1);
    }
    
	private void OnCheckQuit2()
    {
        AssetUpdate.Quit();
    }
    
	/// <summary>
	/// Disconnects both network clients and stores the reconnect flag on quit.
	/// </summary>
	public override void CallbackApplicationQuit()
    {
        Logger.Log("application to quit.....");
        if (GetNetClient() != null)
        {
            GetNetClient().Disconnect();
        }
        if (GetAllStackNetClient() != null)
        {
            GetAllStackNetClient().Disconnect();
        }
        CheckSetAgainLoginFlag();
    }

    /// <summary>
    /// Chains background tracks. After a numbered track a random one from 02 to 05 follows; drawing
    /// the finished one moves it to (index + 1) % 4 + 2, so 03 becomes 02 and 05 becomes 04. The
    /// final track repeats itself.
    /// </summary>
    public void OnBackgroundMusicPlayer(string name)
    {
        if(name.Substring(0,7) == "sound/0")
        {
            int index = UnityEngine.Random.Range(2, 6);
            string nextsound = "sound/0" + index;
            if (name == nextsound)
            {
                nextsound = "sound/0" + ((index + 1)%4 + 2);
            }
            SoundController.Instance().PlayMusic(nextsound, 1, OnBackgroundMusicPlayer);
        }
        else if (name == "sound/final")
        {
            SoundController.Instance().PlayMusic("sound/final", 1, OnBackgroundMusicPlayer);
        }
    }
    
	/// <summary>
	/// Connection state lives in CommonData so it outlives the scene; the setters for the clients
	/// do nothing here.
	/// </summary>
	public override NetClient GetNetClient()
    {
        return CommonData.m_cGameClient;
    }

    public override void SetNetClient(NetClient client)
    {
    }

    public override bool IsClientConnected()
    {
        return CommonData.m_bGameConnected;
    }

    public override void SetClientConnected(bool connect)
    {
        CommonData.m_bGameConnected = connect;
    }

    public override NetClient GetAllStackNetClient()
    {
        return CommonData.m_cNetAllStack;
    }

    public override void SetAllStackNetClient(NetClient client)
    {
    }

    public override void SetAllStackConnected(bool connect)
    {
        CommonData.m_bAllStackConnected = connect;
    }

    public override bool IsAllStackConnected()
    {
        return CommonData.m_bAllStackConnected;
    }
    
    public override bool IsAgainLogin()
    {
        return CommonData.m_bIsAgainLogin;
    }

    /// <summary>
    /// Returns the contest state message kept in CommonData.
    /// </summary>
    public override byte[] GetTmpMsg()
    {
        return CommonData.m_msgCompeteState;
    }
}
