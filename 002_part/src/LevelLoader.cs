/*
 * Abstract singleton MonoBehaviour that starts the client and drives scene and game loading. Awake
 * adds the Updater, MessageBox and ResourceManager components, registers AssetUpdate callbacks,
 * requests the config, and keeps the object across level loads. Every Update first polls
 * loadDefault until the subsystems report they are initialized; it then loads the tips and queues
 * the default level that the subclass names. Queued levels start in CheckAndLoad only once
 * m_bNeedWait is false: Start clears it off the web players, and on web players the page clears it
 * by calling SetDimension. On the Windows web player, LoadLobby and LoadGame run a coroutine that
 * checks or installs a game package and then loads it. The coroutine waits on status fields that
 * AssetUpdate callbacks fill in; on other platforms these methods quit instead. Subclasses hook in
 * through the virtual Pre/Post Awake/Start, OnUpdate, Render and OnTipsLoadOK methods.
 */
using UnityEngine;
using System;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using RRReaderWriter.Windows;

// class for load lobby & all unity3d files from the config file.
public abstract class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// These sizes are the resolution that OnFullScreen switches to.
    /// </summary>
    public const int SCREEN_WIDTH  = 1024;
    public const int SCREEN_HEIGHT = 703;

    #region init

    void Awake()
    {
        if (Application.platform != RuntimePlatform.WindowsWebPlayer)
        {
            RegRW.RegRW_SetConfigPath("Software\\GarviRix\\WELMEVIO\\");
        }

        // OnPreAwake runs before the singleton check, so it also runs on a duplicate instance.
        OnPreAwake();

        if (m_pSelf == null)
        {
            m_pSelf = this;
        }
        else
        {
            // A duplicate returns here: it adds no components, registers no callbacks and is not
            // kept across loads. m_pSelf keeps pointing to the first instance.
            Logger.Log("LevelLoader is singleton!");

            return;
        }

        gameObject.AddComponent<Updater>();
        gameObject.AddComponent<MessageBox>();

        AssetUpdate.RegistReturnLobbyCallBack(LoadLobby);      // for error handle.
        AssetUpdate.RegistFileLoadingCallBack(SetFileLoading); // for file loading.
        // The config reply arrives later in OnConfigRes.
        AssetUpdate.SendConfigReq(OnConfigRes);                // request config information

        gameObject.AddComponent<ResourceManager>();

        m_fProgress = 0.0f;
        m_fTargetProgress = 0.0f;
        Application.targetFrameRate = 50;
        // Keeping this object alive across LoadLevelAsync calls preserves the singleton and the
        // components added above.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);

        OnPostAwake();
    }

	void Start() {
        OnPreStart();

        // On web players m_bNeedWait stays true until the page answers through SetDimension. Until
        // then Update still runs loadDefault, which can queue the default level, but it returns
        // before CheckAndLoad starts the load.
        if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            Application.ExternalCall("getDimension()");
        }
        else
        {
            m_bNeedWait = false;
        }

        OnPostStart();
    }

    // only for Windows web player
    public virtual int HandleWindowMsg(IntPtr hWnd, UInt32 msg, UInt32 wParam, int lParam)
    {
        return 0;
    }

    /// <summary>
    /// The title is stored in AppInfo on every platform, but the native window title is set only
    /// off the Windows web player.
    /// </summary>
    public void SetWindowTitle(string title)
    {
        AppInfo.szGameName = title;

        if (Application.platform != RuntimePlatform.WindowsWebPlayer)
        {
            UnityWindowMsg.SetWindowTitle(title);
        }
    }

    public void SetClientVersion(string strVersion)
    {
        AppInfo.szClientVersion = strVersion;
    }

    /// <summary>
    /// If parsing fails, it shows a common error when the message box is ready and quits otherwise.
    /// A successful parse needs no further action here.
    /// </summary>
    void OnConfigRes(string strConfig)
    {
        if (! PlayerPrefsRW.ParseConfig(strConfig))
        {
            if (MessageBox.Instance() != null && MessageBox.Instance().IsInited())
            {
                MessageBox.Instance().ShowCommonError("0x000000");
            }
            else
			{
                AssetUpdate.Quit();
            }

            return;
        }
    }

    // web page's js call
    // param: "width height"
    public void SetDimension(string dim)
    {
        // Every rejected input, such as a token count other than two or a token that is not an
        // integer, still clears m_bNeedWait, so a bad reply never blocks loading.
        string[] slice = dim.Split(' ');      // width height

        if (slice.Length != 2)
        {
            m_bNeedWait = false;
            return;
        }

        int w, h;
        if (! int.TryParse(slice[0], out w))
        {
            m_bNeedWait = false;
            return;
        }

        if (! int.TryParse(slice[1], out h))
        {
            m_bNeedWait = false;
            return;
        }
        else
        {
            Logger.Log("您的分辨率为(" + w + "*" + h + "), 本游戏所需(" + Screen.width + "," + Screen.height + ")");
        }


        // Example: the page reports "1280 800" and the screen is 1024x703, so the screen fits and
        // only the wait ends. If the page reports "800 600", the screen is larger than the page,
        // so m_bNeedFullScreen is set as well.
        if (Screen.height <= h && Screen.width <= w)       // do not need to windowed (may be with black border?)
        {
            m_bNeedWait = false; 
        }
        else
        {
            m_bNeedFullScreen   = true;
            m_bNeedWait         = false; 
        }
    }

    void OnWindowed(Parameter param)
    {
        m_bNeedWait = false;
        m_bNeedFullScreen = false;
    }

    /// <summary>
    /// Switches to SCREEN_WIDTH x SCREEN_HEIGHT full screen and ends the wait, but leaves
    /// m_bNeedFullScreen as it was. OnWindowed clears both flags instead.
    /// </summary>
    void OnFullScreen(Parameter param)
    {
        Screen.SetResolution(LevelLoader.SCREEN_WIDTH, LevelLoader.SCREEN_HEIGHT, true);
        m_bNeedWait = false;
    }

    /// <summary>
    /// Runs on every Update but acts only once, because of m_bFirstEnter, and only after
    /// ResourceManager, MessageBox and PlayerPrefsRW all report they are initialized. The tips
    /// request goes out first, then the default level is queued, then the subclass hook runs.
    /// </summary>
    void loadDefault()
    {
        if (m_bFirstEnter && ResourceManager.Instance() != null && 
            ResourceManager.Instance().IsInited() &&
            MessageBox.Instance() != null && 
            MessageBox.Instance().IsInited() && 
            PlayerPrefsRW.IsInited())
        {
            m_bFirstEnter = false;
            _loadTips();
            _load(GetDefaultLevelName());
            OnResourceManagerInited();
        }
    }

    protected virtual void OnResourceManagerInited()
    {
    }

    #endregion init

    #region  singleton

    public static LevelLoader Instance()
    {
        return m_pSelf;
    }
    private static LevelLoader m_pSelf = null;

    #endregion

    #region progress method

    /// <summary>
    /// Only records the request and resets progress; the load itself starts in a later Update
    /// through CheckAndLoad. Calling it again before then replaces the queued name.
    /// </summary>
    void _load(string name)
    {
        m_fProgress = 0.0f;
        m_fTargetProgress = 0.0f;
        m_bNeedLoad = true;
        m_strLevelToLoad = name;
    }

    void CheckAndLoad()
    {
        if (m_bNeedLoad && null != m_strLevelToLoad)        // go!
        {
            // If the level cannot be streamed yet, the request stays queued and this check is
            // retried on every Update.
            if (Application.CanStreamedLevelBeLoaded(m_strLevelToLoad))
            {
                m_sMainOpr = Application.LoadLevelAsync(m_strLevelToLoad);
                m_bIsLoading = true;
                m_bShow = true;
                m_bNeedLoad = false;
                // The name becomes "" rather than null, so the null check above still passes. It
                // is m_bNeedLoad being false that stops the load from starting again.
                m_strLevelToLoad = "";
            }
        }
    }

    public void LoadLevelByName(string name)
    {
        _load(name);
    }

    public bool NeedFullScreen()
    {
        return m_bNeedFullScreen;
    }
    #endregion progress method

    void Update()
    {
        loadDefault();

        if (m_bNeedWait)
            return;

        CheckAndLoad();

        // The finished operation is only released here. m_bIsLoading stays true until
        // FinishLoadScene confirms the loaded level.
        if (m_bIsLoading)       // check if main scene has loaded
        {
            if (null != m_sMainOpr)
            {
                if (m_sMainOpr.isDone)
                {
                    m_sMainOpr = null;
                }
            }
        }

        OnUpdate();

        // check if print_screen pressed.
        StandardUtil.CheckPrintScreen();
    }

    public virtual float GetProgress()
    {
        return m_fTargetProgress;
    }

    /// <summary>
    /// Clamps the value to [0, 1], and only values already in range are logged. For example, 1.3
    /// stores 1.0 and -0.2 stores 0.0. GetProgress returns this target value, not m_fProgress.
    /// </summary>
    public virtual void SetProgress(float pro)
    {
        if (pro < 0.0f)
        {
            m_fTargetProgress = 0.0f;
        }
        else if (pro > 1.0f)
        {
            m_fTargetProgress = 1.0f;
        }
        else
        {
            Logger.Log("SetProgress: " + pro.ToString("F5"));
            m_fTargetProgress = pro;
        }
    }

    /// <summary>
    /// Only a name that matches Application.loadedLevelName completes the load. Any other name just
    /// logs, and the loading state is left unchanged.
    /// </summary>
    public void FinishLoadScene(string name)
    {
        if (name == Application.loadedLevelName)
        {
            m_fTargetProgress = 1.0f;
            m_bIsLoading = false;
        }
        else
        {
            Logger.Log("error called FinishLoadScene.");
        }
    }

    void OnGUI()
    {
        if (! m_bShow)
            return;

        // Unity draws GUI with a lower depth on top, so depth 10 places this loading screen behind
        // GUI with lower depth values.
        GUI.depth = 10;

        Render();
    }

    // cmd line from unity web player (from main lobby)
    public void SetCmdLine(string str)
    {
        m_strCmdLine = str;
        Logger.Log("cmdline from web page: " + str);
    }

    public void LoadLobby()
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
            // Stopping by name before starting means only one _loadWebPlayer runs at a time. The
            // string form of StartCoroutine is what allows StopCoroutine(string) to stop it. The
            // empty name makes the coroutine load the root WebPlayer.unity3d with no setup check.
            StopCoroutine("_loadWebPlayer");
		    StartCoroutine("_loadWebPlayer", "");
        }
        else
        {
            AssetUpdate.Quit();
        }
	}

    public void LoadGame(string gameName)
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            StopCoroutine("_loadWebPlayer");
            StartCoroutine("_loadWebPlayer", gameName);
        }
        else
        {
            AssetUpdate.Quit();
        }
    }

    void OnDownloadSetup()
    {
        m_iGameSetupStatus = 1;
    }

    /// <summary>
    /// Setting 0 lets the coroutine waiting on the download prompt stop with yield break.
    /// </summary>
    void OnNotDownloadSetup()
    {
        AssetUpdate.Quit();

        // can not return to lobby, because lobby will run the game web player once run....
        m_iGameSetupStatus = 0;
    }

    /// <summary>
    /// Any value other than -1 ends the coroutine's first wait. The value 15 sends it into the
    /// download prompt.
    /// </summary>
    void OnCheckSetup(int result)
    {
        Logger.Log("whether game be installed result=" + result);

        m_iGameSetupStatus = result;
    }

    void OnSetupInfo(string strSetupInfo) 
    {
        // The expected form is "received total", split on spaces or tabs. Example: "500 2000"
        // gives progress 0.25 and the text 0.50KB/2.00KB. A token that fails to parse counts as 0,
        // and once the received count reaches the total, the unpacking text is shown instead.
        string[] strs = strSetupInfo.Split(SPLITTER, StringSplitOptions.RemoveEmptyEntries);

        if (strs.Length != 2)
        {
            Logger.Log("setup information in bad format: " + strSetupInfo);
            return;
        }

        uint iRecv, iTotal;
        uint.TryParse(strs[0], out iRecv);
        uint.TryParse(strs[1], out iTotal);

        if (iRecv < iTotal)
        {
            if (iTotal != 0)
            {
                m_fProgress = (iRecv + 0.0f) / iTotal;
                m_fTargetProgress = m_fProgress;
            }

            float fRecv  = iRecv / 1000.0f;
            float fTotal = iTotal / 1000.0f;
            m_strFileName = "正在下载安装包: " + fRecv.ToString("F2") + "KB/" + fTotal.ToString("F2") + "KB";
        }
        else
        {
            m_strFileName = "正在解压安装包";
        }

        Logger.Log("onsetupinfo: " + strSetupInfo);
    }

    void OnSetupResult(int result) 
    {
        Logger.Log("install game result=" + result);

        m_iGameSetupStatus2 = result;
    }

    /// <summary>
    /// Clears the setup text and progress, so the resource download that follows starts from zero.
    /// </summary>
    void OnCheckGameVer(int result)
    {
        Logger.Log("game files.dat result=" + result);

        m_iGameSetupStatus3 = result;
        m_strFileName = "";
        m_fProgress = 0.0f; m_fTargetProgress = 0.0f;
    }

    /// <summary>
    /// The three status fields use -1 as "no answer yet". Each stage sends an AssetUpdate request
    /// and yields once per frame until its callback stores a value. Setup result 18 and version
    /// result 20 end the coroutine with a message. A null gameName does nothing.
    /// </summary>
    IEnumerator _loadWebPlayer(string gameName)			// load web-player from main server
    {
        if (gameName != null)
        {
            m_fProgress = 0.0f;
            m_fTargetProgress = 0.0f;
            m_bIsLoading = true;
            m_bShow = true;
            // Raising the loading flags and clearing any queued level keeps CheckAndLoad from
            // starting a scene load while the game package is being handled.
            m_bNeedLoad = false;
            m_strLevelToLoad = "";

            m_iGameSetupStatus = -1;
            m_iGameSetupStatus2 = -1;
            m_iGameSetupStatus3 = -1;

            if (gameName != "")
            {
                AssetUpdate.SendCheckSetup(gameName, OnCheckSetup);

                while (m_iGameSetupStatus == -1)
                {
                    yield return 0;
                }

                if (m_iGameSetupStatus == 15)    // not setup
                {
                    m_iGameSetupStatus = -1;

                    MessageBox.Instance().Show("游戏还未下载, 要下载安装包吗?", OnDownloadSetup, OnNotDownloadSetup);
                    while (m_iGameSetupStatus == -1)
                    {
                        yield return 0;
                    }

                    // 0 comes from OnNotDownloadSetup, which has already called AssetUpdate.Quit.
                    if (m_iGameSetupStatus == 0)
                    {
                        yield break;
                    }

                    AssetUpdate.SendStartSetup(gameName, new AssetUpdate.USERINFO_RES_CALLBACK(OnSetupInfo), OnSetupResult);

                    while (m_iGameSetupStatus2 == -1)
                    {
                        yield return 0;
                    }

                    if (m_iGameSetupStatus2 == 18)
                    {
                        MessageBox.Instance().Show("游戏安装失败, 即将关闭客户端!");
                        yield break;
                    }
                }
            }

            // now the game package has already downloaded, begin to load
            string strWebPlayerName, strFilesName;
            
            if (gameName != "")
            {
                strWebPlayerName = gameName + "/WebPlayer.unity3d";
                strFilesName     = gameName + "/files";
            }
            else
            {
                strWebPlayerName = "WebPlayer.unity3d";
                strFilesName = gameName + "/files";
            }

            // check if the dirFile.dat file has been downloaded
            AssetUpdate.SendCheckGameVer(strFilesName, OnCheckGameVer);
            while (m_iGameSetupStatus3 == -1)
            {
                yield return 0;
            }

            if (m_iGameSetupStatus3 == 20)
            {
                MessageBox.Instance().Show("游戏的版本信息加载失败!");
                yield break;
            }

            Logger.Log("Start to load game resource(" + gameName + ")......");
            IResource www = ResourceManager.Instance().LoadWebGame(strWebPlayerName);       // addr url
            // Waits until the resource has finished, whether it succeeded or failed, and only then
            // checks m_bIsError.
            while (! www.m_bIsLoaded)
            {
                yield return 0;
            }

            if (www.m_bIsError)
            {
                MessageBox.Instance().Show("游戏主程序加载失败, 请重新登录!");
            }
            else
            {
                Logger.Log("Start to load new game(" + gameName + ")......");

                www.www.LoadUnityWeb();
            }
        }
    }

    void _loadTips()
    {
        ResourceManager.Instance().LoadAssets("level_loader/tips.xml", null, OnTipsLoaded, 0);
    }

    /// <summary>
    /// The tips file is marked not cached. It always returns true, even on a load error, in which
    /// case the old list is kept. Each child element of root adds its value attribute. Any
    /// exception, such as a missing root, is logged and OnTipsLoadOK is skipped, which can leave
    /// the list partly filled.
    /// </summary>
    bool OnTipsLoaded(IResource res, Parameter param)
    {
        res.m_bCached = false;

        if (res.m_bIsError)
            return true;

        try
        {
            string xmlStr = Encoding.UTF8.GetString(res.bytes);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlStr);

            XmlNode root = doc.SelectSingleNode("root");
            m_listTips.Clear();
			
            foreach (XmlElement node in root.SelectNodes("*"))
            {
                m_listTips.Add(node.GetAttribute("value"));
            }

            OnTipsLoadOK();
        }
        catch (Exception e)
        {
			Logger.Log(e.Message);
        }

        return true;
    }
  
    #region rendering

    protected virtual void Render()
    {
    }

    #endregion

    #region c# functions

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnPreStart()
    {

    }

    protected virtual void OnPostStart()
    {

    }

    protected virtual void OnPreAwake()
    {

    }

    protected virtual void OnPostAwake()
    {

    }
    
    #endregion c# functions

    public void SetFileLoading(string str) {
        // AssetUpdate calls this through the registered file-loading callback. The setup callbacks
        // also overwrite the same field.
        m_strFileName = str;
    }

    #region tips

    protected virtual void OnTipsLoadOK()
    {
    }

    protected List<string> m_listTips = new List<string>();

    #endregion tips

    /// <summary>
    /// The subclass names the level that loadDefault queues first.
    /// </summary>
    public abstract string GetDefaultLevelName();

    protected     bool m_bNeedFullScreen = false;
    /// <summary>
    /// This starts true so that no level load begins before Start or SetDimension clears it.
    /// </summary>
    protected     bool m_bNeedWait  = true;
    protected     bool m_bIsLoading = true;        //是否正在loading过程中；
    protected     bool m_bNeedLoad  = false;       //是否需要开始loading过程；
    protected     int  m_iGameSetupStatus = -1;
    protected     int  m_iGameSetupStatus2 = -1;
    protected     int m_iGameSetupStatus3 = -1;
    public static string m_strCmdLine = "";
    protected     bool m_bFirstEnter = true;
    protected     bool m_bShow = true;

    protected     string       m_strLevelToLoad;
    protected     AsyncOperation m_sMainOpr;

    protected readonly float PROGRESS_STEP = 0.04f;
    protected float m_fProgress;
    protected float m_fTargetProgress;
    /// <summary>
    /// OnSetupInfo uses these separators, and RemoveEmptyEntries makes repeated separators act as
    /// one.
    /// </summary>
    private static char[] SPLITTER = { ' ', '\t' };
    protected string m_strFileName = "";
}
