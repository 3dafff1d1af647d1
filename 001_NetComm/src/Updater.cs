/*
 * Bridges this Unity game and its host client (MFC) through Application.ExternalEval in both
 * directions. SendMessage turns an outgoing message into "id,payload". On a web player, ids 1 to 3
 * wait in three queues that Update drains in timed batches, and other ids are sent at once. On
 * other platforms a canned reply is built instead and fed back to OnMessage one per frame.
 * OnMessage splits "command,payload" and dispatches to ResourceManager, AssetUpdate or MessageBox.
 * UrlData requests a form through ResourceManager and parses the response lines into key/value
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Base class to unity updater which receives msg from MFC client.
public class Updater : MonoBehaviour
{
    /// <summary>
    /// Minimum real time in seconds between two queue drains.
    /// </summary>
    const float INTERVAL        = 0.08f;
    /// <summary>
    /// Budget shared by all three queues for one drain.
    /// </summary>
    const int   SEND_COUNT      = 5;

    /// <summary>
    /// Index is the message id minus one, from NeedInQueue; Update drains index 2 first, so id 3
    /// goes out before ids 2 and 1.
    /// </summary>
    Queue<string>[]    m_listMsg    = new Queue<string>[3] { new Queue<string>(), new Queue<string>(), new Queue<string>() };
    /// <summary>
    /// Measured with realtimeSinceStartup, so the spacing ignores Time.timeScale.
    /// </summary>
    float              m_fLastSend  = 0.0f;
    /// <summary>
    /// Set false on each enqueue and true only when one drain empties all three queues within its
    /// budget.
    /// </summary>
    bool               m_bEmpty     = true;

    void Awake()
    {
		// The first instance stays registered; later instances log and leave m_pSelf unchanged.
		if(m_pSelf != null) {
			Logger.Log("Updater.Awake inited multi times.");
			return;
		}
        m_pSelf = this;
    }
    
    /// <summary>
    /// Maps ids 1, 2, 3 to queue indexes 0, 1, 2, e.g. 3 gives 2; -1 means the message is not
    /// queued.
    /// </summary>
    public static int NeedInQueue(int msgID)
    {
        if(msgID >= 0x01 && msgID <= 0x03) return msgID - 1;
        return -1;
    }

    /// <summary>
    /// Drops everything up to the first comma, the outgoing id, and prefixes a reply code. E.g.
    /// UNITY_UPDATE with "5,foo" gives "1,foo", and 0x11 prints as "17". CONFIG_SAVE, RETURN_LOBBY
    /// and unlisted messages keep "100,".
    /// </summary>
    private static string _makeTestResString(UNITY_MESSAGE message, string str) {
        string ret = "100,";
        str = str.Substring(str.IndexOf(",") + 1);
        switch (message) {
            case UNITY_MESSAGE.UNITY_START:             ret = 0x0 + "," + str; break;
            case UNITY_MESSAGE.UNITY_UPDATE:            ret = 0x1 + "," + str; break;
            case UNITY_MESSAGE.UNITY_SEC_IMP_UPDATE:    ret = 0x2 + "," + str; break;
            case UNITY_MESSAGE.UNITY_IMP_UPDATE:        ret = 0x3 + "," + str; break;
            case UNITY_MESSAGE.UNITY_FILE_CHECK:        ret = 0x4 + "," + str; break;
            case UNITY_MESSAGE.UNITY_CONFIG_REQ:        ret = 0x7 + "," + str; break;
            case UNITY_MESSAGE.UNITY_CONFIG_SAVE:                              break;
            case UNITY_MESSAGE.UNITY_RETURN_LOBBY:                             break;
            case UNITY_MESSAGE.UNITY_CHECK_SETUP:       ret = 0xE + "," + str; break;
            case UNITY_MESSAGE.UNITY_GAME_SETUP:        ret = 0x11 + "," + str; break;
            case UNITY_MESSAGE.UNITY_GAME_VER:          ret = 0x13 + "," + str; break;
        }
        return ret;
    }

    private static string _escapeJs(string str) {
        if (str == null) return str;
        // Backslashes are doubled first so the escapes added afterwards are not doubled again; the
        // result is safe inside a single-quoted JavaScript literal.
        return str.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public static void SendMessage(UNITY_MESSAGE message, string str) {
        // Wire format is the numeric enum value, a comma, then the payload.
        string sendMsg = (int)message + "," + str;
        // Outside the web players there is no host page, so the message is answered locally.
        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer) {
            // Editor test code ( not real to MFC )
            m_listTmpRecallMsg.Add(_makeTestResString(message, sendMsg));
            return;
        }
        
        // Fix: EX) START 메시지 보냈을때 MD5 파일 받아지기 전에 Start 요청해서 로딩 에러 발생
        int msgID = NeedInQueue((int)message);
        // Queued only once an instance has registered in Awake and NeedInQueue gave an index;
        // otherwise it is sent now, guarded by a window.external check.
        if(m_pSelf != null && msgID >= 0 && msgID <= m_pSelf.m_listMsg.Length) {
            m_pSelf.m_bEmpty = false;
            m_pSelf.m_listMsg[msgID].Enqueue(sendMsg);
        }
        else
            Application.ExternalEval(@"if(window && window.external){ window.external.SendMessage('"+_escapeJs(sendMsg)+"'); }");
    }

    void Update()
    {
        // Example: 3 messages in queue 2 and 4 in queue 0 send 3 plus 2 now, then return; 0.08s
        // later the last 2 go and m_bEmpty turns true.
        if(m_bEmpty == false && Time.realtimeSinceStartup - m_fLastSend >= INTERVAL) {
            m_fLastSend = Time.realtimeSinceStartup;
            int cnt = SEND_COUNT;
            for(int i = m_listMsg.Length - 1; i >= 0; --i) {
                while(m_listMsg[i].Count > 0) {
                    if(cnt > 0) {
                        --cnt;
                        string toSend = m_listMsg[i].Dequeue();
                        Application.ExternalEval(@"window.external.SendMessage('"+_escapeJs(toSend)+"')");
                    }
                    else
                        return;
                }
                if(i == 0 && m_listMsg[i].Count == 0) {
                    m_bEmpty = true;
                    return;
                }
            }
        }
        
        // Reached only when the drain above did not return early; test replies go back first-in
        // first-out, one per frame.
        if (m_listTmpRecallMsg.Count > 0) {
            GameObject obj = m_pSelf.gameObject;
            // Looks up the Updater component on the registered object by its type name.
            Updater updater = (Updater)obj.GetComponent("Updater");
            updater.OnMessage(m_listTmpRecallMsg[0]);
            m_listTmpRecallMsg.RemoveAt(0);
        }
    }

    /// <summary>
    /// Message from MFC. ONLY update it to file related.
    /// </summary>
    public void OnMessage(string str)
    {
        // Any exception, such as a non-numeric command or a failing handler, is logged and the
        // message is dropped.
        try {
            if( null == str ) return;
            int type = str.IndexOf(',');
            if( -1 == type ) return;
            // Text before the first comma is the command; Convert.ToInt32 throws on non-numbers,
            // which the catch below handles.
            int command = Convert.ToInt32(str.Substring(0, type));
            str = str.Substring(type + 1);
            string param = str;

            if( -1 != type ) {
                // str carries the payload prefixed with the asset bundle base, except an http name,
                // which ResourceManager keys as it is. param keeps the raw payload for handlers that
                // need it unprefixed.
                if (!str.StartsWith("http"))
                    str = ResourceManager.AssetbundleBase + str;
                // Commands without a case are ignored.
                switch ((MFC_MESSAGE)command) 
                {
                    ///////////////////////////////////////////////////////////
                    // 1. 기본 업무 Message ( Update )
                    case MFC_MESSAGE.MFC_READMD5:
                        ResourceManager.Instance().InitUpdate();
                        break;
        
                    case MFC_MESSAGE.MFC_UPDATE:
                        ResourceManager.Instance().StartLoadResource(str);
                        break;
        
                    case MFC_MESSAGE.MFC_IMP_UPDATE:
                        ResourceManager.Instance().StartLoadResource(str);
                        break;
        
                    case MFC_MESSAGE.MFC_SEC_IMP_UPDATE:
                        ResourceManager.Instance().StartLoadResource(str);
                        break;

                    /////////////////////////////////////////////////////////// 
                    // 2. 기타 MFC -> UI Message
                    case MFC_MESSAGE.MFC_CLOSE_NOTIFY:
                        AssetUpdate.OnExternalRequestClose();   // quit_confirm에 대해서 처리.
                        break;
                    case MFC_MESSAGE.MFC_USERINFO_RES:          // return UIID 
                        AssetUpdate.OnUserInfoRes(param);
                        break;
                    case MFC_MESSAGE.MFC_CONFIG_RES:
                        AssetUpdate.OnConfigRes(param);
                        break;

                    /////////////////////////////////////////////////////////// 
                    // 3. Exception & Debug handling.
                    case MFC_MESSAGE.MFC_READMD5_ERROR:
                        // Shows a fixed text; the payload is not used.
                        MessageBox.Instance().Show("版本信息文件加载失败, 请检查网络并重试!");
                        break;
        
                    case MFC_MESSAGE.MFC_UPDATE_ERROR:
                        // Error cases pass the prefixed name, the same key StartLoadResource
                        // received.
                        ResourceManager.Instance().SetResourceLoadError(str);
                        break;
        
                    case MFC_MESSAGE.MFC_IMP_UPDATE_ERROR:
                        ResourceManager.Instance().SetResourceLoadError(str);
                        break;
        
                    case MFC_MESSAGE.MFC_SEC_IMP_UPDATE_ERROR:
                        ResourceManager.Instance().SetResourceLoadError(str);
                        break;

                    case MFC_MESSAGE.MFC_UPDATE_STATUS_INFO:
                        AssetUpdate.SetFileLoading( param );
                        break;

                    /////////////////////////////////////////////////////////// 
                    // 4. Full Check message
                    case MFC_MESSAGE.MFC_FILE_CHECK_OK:
                        // File check results pass the raw payload with the pass or fail flag.
                        ResourceManager.Instance().NotifyFileCached( param, true );
                        break;
                    case MFC_MESSAGE.MFC_FILE_CHECK_ERROR:
                        ResourceManager.Instance().NotifyFileCached( param, false );
                        break;

                    /////////////////////////////////////////////////////////// 
                    // 5. Check Setup program
                    case MFC_MESSAGE.MFC_CHECK_SETUP_OK:
                        // Setup and version handlers get the command value itself as the result
                        // code.
                        AssetUpdate.OnCheckSetupResult((int)MFC_MESSAGE.MFC_CHECK_SETUP_OK);
                        break;

                    case MFC_MESSAGE.MFC_CHECK_SETUP_ERROR:
                        AssetUpdate.OnCheckSetupResult((int)MFC_MESSAGE.MFC_CHECK_SETUP_ERROR);
                        break;

                    case MFC_MESSAGE.MFC_GAME_SETUP_INFO:
                        AssetUpdate.OnStartSetupInfo( param );
                        break;

                    case MFC_MESSAGE.MFC_GAME_SETUP_OK:
                        AssetUpdate.OnStartSetupResult((int)MFC_MESSAGE.MFC_GAME_SETUP_OK);
                        break;

                    case MFC_MESSAGE.MFC_GAME_SETUP_ERROR:
                        AssetUpdate.OnStartSetupResult((int)MFC_MESSAGE.MFC_GAME_SETUP_ERROR);
                        break;

                    ///////////////////////////////////////////////////////////
                    // 6. GetGameVer message

                    case MFC_MESSAGE.MFC_GAME_VER_OK:
                        AssetUpdate.OnGameVerResult((int)MFC_MESSAGE.MFC_GAME_VER_OK);
                        break;

                    case MFC_MESSAGE.MFC_GAME_VER_ERROR:
                        AssetUpdate.OnGameVerResult((int)MFC_MESSAGE.MFC_GAME_VER_ERROR);
                        break;

                    ///////////////////////////////////////////////////////////
                    // 7. call from setting page
                    case MFC_MESSAGE.MFC_COPY_CLIPBOARD:
                        AssetUpdate.OnCopyClipboardRes(param);
                        break;
                }
            }
        }
        catch ( Exception ex ) {
            Logger.Log("OnMessage: " + ex.Message);
        }
    }
    
    static Updater  m_pSelf = null;
    static List<string> m_listTmpRecallMsg = new List<string>();
}

/// <summary>
/// Holds one form request and its parsed result; poll IsReady before reading IsError, GetErrorInfo
/// or the values.
/// </summary>
public class UrlData
{
    bool isReady    = false;
    bool isError    = false;
    string errorInfo = "";

    List<Dictionary<string, string>> dataList   = new List<Dictionary< string, string>>();

    public void Request(string url, bool bImportant)
    {
        // The resource is kept so GetErrorInfo can read its www error later.
        res = ResourceManager.Instance().RequestForm(url, null, new OnLoadDone(CallBackFunc), 0);
    }

    /// <summary>
    /// Returns true in every case, whether parsing succeeded or threw.
    /// </summary>
    public bool CallBackFunc(IResource res, Parameter param) {
        try {
            _Parse(System.Text.Encoding.UTF8.GetString(res.bytes));
        }
        catch (Exception) {
            isError = true;
        }
        // isReady is set after parsing, and a parse that throws is reported as an error.
        isReady = true;
        return true;
    }

    IResource res;
    public bool IsReady()
    {
        return isReady;
    }

    public bool IsError()
    {
        return isError;
    }

    /// <summary>
    /// Precedence: not ready, then the transport error from www, then the error text sent in the
    /// body.
    /// </summary>
    public string GetErrorInfo()
    {
        if(isReady == false) return "WWW is not ready!";
        if(null != res.www.error) return res.www.error;
        return errorInfo;
    }

    public int GetLines()
    {   return dataList.Count;  }

    /// <summary>
    /// Returns an empty string for an out-of-range line or missing key, so callers cannot tell that
    /// apart from an empty value.
    /// </summary>
    public string GetValue(int line, string name)
    {
        if(line < 0 || line >= dataList.Count) return "";
        if(false == dataList[line].ContainsKey(name)) return "";

        Dictionary<string, string> kvList = dataList[line];
        return kvList[name];
    }

    private void _Parse(string data)
    {
        // A body starting with 'E' is an error whose text starts at the third character, e.g.
        // "E:timeout" gives "timeout". An empty body makes data[0] throw, which CallBackFunc
        // reports as an error.
        if(data[0] == 'E') {
            isError = true;
            errorInfo = data.Substring(2);
        }
        else {
            System.IO.StringReader reader = new System.IO.StringReader(data);


            string strLine = null;

            while((strLine = reader.ReadLine()) != null) {
                _ParseLine(strLine);
            }
        }
    }

    private void _ParseLine(string line)
    {
        // Everything before the first '|' is ignored; lines without one add no entry.
        int idxHr = line.IndexOf('|');

        if(idxHr == -1) {
            return;
        }

        string data = line.Substring(idxHr + 1);

        string[] items = data.Split(new char[] { '&' });
        if(items.Length == 0) {
            return;
        }

        Dictionary<string, string> keyValues    = new Dictionary<string, string>();

        foreach(string item in items) {
            // Only items with exactly one '=' are kept, so "a=b=c" and "flag" are dropped.
            string[] valPair = item.Split(new char[] { '=' });
            
            if(valPair.Length == 2) {
                // A repeated key makes Add throw; CallBackFunc then marks the request as an error,
                // keeping earlier lines.
                keyValues.Add( valPair[ 0 ], valPair[ 1 ] );
            }
        }

        // Added even when no pair survived, so line indexes count every line that had a '|'.
        dataList.Add(keyValues);     
    }
}
