/*
 * Connects the game to the game centre. Each request method passes a UNITY_MESSAGE and a string to
 * Updater.SendMessage. Each On... method passes a reply of one kind to the callback stored for
 * that kind. Requests that expect an answer store their callback before they send, so a reply
 * arriving at once still finds it. Every reply kind keeps a single callback in a static field, and
 * nothing clears it, so it stays set until it is replaced. Quitting tells the game centre before
 * the application closes.
 */
using UnityEngine;

/// <summary>
/// The game's side of the link to the game centre: requests go out through Updater.SendMessage and
/// the replies that Updater.OnMessage hands on reach the callbacks registered here.
/// </summary>
public class AssetUpdate
{
    public delegate void EXTERNAL_CLOSE_CALLBACK();
    public delegate void RETURN_LOBBY_CALLBACK();
    public delegate void USERINFO_RES_CALLBACK(string str);
    public delegate void RESULT_CALLBACK(int result);

    /// <summary>
    /// Only Quit sets this to true. OnExternalRequestClose leaves it unchanged whenever a handler
    /// is registered.
    /// </summary>
    public static bool g_bCanQuit = false;
    public static EXTERNAL_CLOSE_CALLBACK g_pFunExternalCloseCallBack = null;

    /// <summary>
    /// There is one slot per reply kind. A second registration or request replaces the earlier
    /// callback, so two overlapping requests of one kind both report to the later caller's
    /// callback.
    /// </summary>
    static RETURN_LOBBY_CALLBACK g_pFunReturnLobby = null;
    static USERINFO_RES_CALLBACK g_pFunFileLoading = null;
    static USERINFO_RES_CALLBACK g_pFunConfigRes = null;
    static USERINFO_RES_CALLBACK g_pFunSetupInfo = null;
    static RESULT_CALLBACK g_pFunCheckSetup = null;
    static RESULT_CALLBACK g_pFunSetupResult = null;
    static RESULT_CALLBACK g_pFunGameVer = null;

    public static void SendMessage(UNITY_MESSAGE message, string str)
    {
        Updater.SendMessage(message, str);
    }

    /// <summary>
    /// The path of a file below the game centre's root: lobby files under "assetbundles/", game files
    /// under the game's own folder, and the executable's files at the root.
    /// </summary>
    public static string AssetPath(bool lobby, bool isExe)
    {
        // isExe is tested first, so it wins even when lobby is also true. Example: if
        // GAME_RESOURCE_PATH were "Game1/", a game file would give "game1/assetbundles/", because
        // the whole game path is lowercased.
        if (isExe) return "";
        if (lobby) return "assetbundles/";
        return (ResourceManager.GAME_RESOURCE_PATH + "assetbundles/").ToLower();
    }

    public static void Quit()
    {
        // The flag is set first, so it is already true when the quit message goes out and
        // Application.Quit runs.
        g_bCanQuit = true;
        SendMessage(UNITY_MESSAGE.UNITY_QUIT, "");
        Application.Quit();
    }

    public static void ForceQuit()
    {
        // Does exactly what Quit does.
        Quit();
    }

    public static void RegistReturnLobbyCallBack(RETURN_LOBBY_CALLBACK fun)
    {
        g_pFunReturnLobby = fun;
    }

    public static void RegistFileLoadingCallBack(USERINFO_RES_CALLBACK fun)
    {
        g_pFunFileLoading = fun;
    }

    public static void RegistExternalCloseCallBack(EXTERNAL_CLOSE_CALLBACK fun)
    {
        g_pFunExternalCloseCallBack = fun;
    }

    public static void SendConfigReq(USERINFO_RES_CALLBACK fun)
    {
        // The callback is stored before sending, so a reply handled straight after the send still
        // reaches it.
        g_pFunConfigRes = fun;
        SendMessage(UNITY_MESSAGE.UNITY_CONFIG_REQ, "");
    }

    public static void SendConfigSave(string config)
    {
        SendMessage(UNITY_MESSAGE.UNITY_CONFIG_SAVE, config);
    }

    public static void SendCheckSetup(string gameName, RESULT_CALLBACK fun)
    {
        g_pFunCheckSetup = fun;
        SendMessage(UNITY_MESSAGE.UNITY_CHECK_SETUP, gameName);
    }

    public static void SendStartSetup(string gameName, USERINFO_RES_CALLBACK info, RESULT_CALLBACK result)
    {
        // Setup reports through two slots: info receives text through OnStartSetupInfo, and result
        // receives the integer outcome through OnStartSetupResult.
        g_pFunSetupInfo = info;
        g_pFunSetupResult = result;
        SendMessage(UNITY_MESSAGE.UNITY_GAME_SETUP, gameName);
    }

    public static void SendCheckGameVer(string filesName, RESULT_CALLBACK fun)
    {
        g_pFunGameVer = fun;
        SendMessage(UNITY_MESSAGE.UNITY_GAME_VER, filesName);
    }

    public static void RequestPrintScreen(string name)
    {
        SendMessage(UNITY_MESSAGE.UNITY_PRINT_SCREEN, name);
    }

    public static void SplashWindow()
    {
        SendMessage(UNITY_MESSAGE.UNITY_SPLASH_WINDOW, "");
    }

    public static void ExchangeMem()
    {
        SendMessage(UNITY_MESSAGE.UNITY_EXCHANGE_MEM, "");
    }

    /// <summary>
    /// The game centre asks to close: the registered handler decides, else the game quits.
    /// </summary>
    public static void OnExternalRequestClose()
    {
        // A registered handler replaces the quit entirely. It has to call Quit itself if the game
        // should close.
        if (g_pFunExternalCloseCallBack != null)
            g_pFunExternalCloseCallBack();
        else
            Quit();
    }

    public static void OnUserInfoRes(string str)
    {
        // This reply is only logged; no callback is kept for it.
        Logger.Log("OnUserInfoRes: " + str);
    }

    public static void OnConfigRes(string str)
    {
        // With no callback stored, the reply is dropped. The callback stays set after use, so
        // later replies of this kind reach it too.
        if (g_pFunConfigRes != null) g_pFunConfigRes(str);
    }

    public static void SetFileLoading(string str)
    {
        if (g_pFunFileLoading != null) g_pFunFileLoading(str);
    }

    public static void OnCheckSetupResult(int result)
    {
        if (g_pFunCheckSetup != null) g_pFunCheckSetup(result);
    }

    public static void OnStartSetupInfo(string str)
    {
        if (g_pFunSetupInfo != null) g_pFunSetupInfo(str);
    }

    public static void OnStartSetupResult(int result)
    {
        if (g_pFunSetupResult != null) g_pFunSetupResult(result);
    }

    public static void OnGameVerResult(int result)
    {
        if (g_pFunGameVer != null) g_pFunGameVer(result);
    }

    public static void OnCopyClipboardRes(string str)
    {
        Logger.Log("OnCopyClipboardRes: " + str);
    }
}
