/*
 * Loads and caches game resources through a single ResourceManager component. Callers request a
 * file by name; _reqResource turns it into a lower-case full path used as the key, records the
 * resource and its OnLoadDone callbacks, and asks AssetUpdate to update the file. Reading only
 * starts when StartLoadResource is called with that key, which runs LoadWWWByVersion to mark the
 * IResource loaded or failed. Every 0.03 seconds Update delivers the callbacks, moves finished
 * resources from the loading map to the loaded map, and unloads uncached ones 60 seconds after
 * their last callback. A separate queue answers IsResourceCached checks when NotifyFileCached
 * reports back.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Returning true means the callback is finished and Update removes it; returning false keeps it,
/// so it is called again on the next update tick with the same resource.
/// </summary>
public delegate bool OnLoadDone(IResource res, Parameter param);
/// <summary>
/// Receives the original request string, whether the file check succeeded, and the caller's
/// Parameter.
/// </summary>
public delegate void OnCheckDone(string reqString, bool ok, Parameter param);

//返回资源
public class IResource
{
    /// <summary>
    /// File name as passed to _reqResource; for LoadAssets this is already lower-cased and may
    /// carry an added ".assetbundle" suffix.
    /// </summary>
    public string m_strFileName;
    /// <summary>
    /// Lower-cased full path or URL, identical to the key under which the resource sits in the
    /// loading or loaded map.
    /// </summary>
    public string m_strFullPath;
    /// <summary>
    /// Set once loading ends, also on failure, so Update delivers callbacks in both cases; callers
    /// must check m_bIsError as well.
    /// </summary>
    public bool m_bIsLoaded;
    public bool m_bIsError;
    WWW m_cResource;
    /// <summary>
    /// True when the full path contains ".assetbundle"; only such resources get their AssetBundle
    /// unloaded on kick-out and on quit.
    /// </summary>
    public bool m_bCompressed;
    /// <summary>
    /// False only for RequestForm resources; Update kicks out uncached resources and keeps cached
    /// ones.
    /// </summary>
    public bool m_bCached;
    /// <summary>
    /// Starts at -1 and is reset to 0 while a loaded resource is requested again; Update sets it to
    /// Time.time when the last callback finishes, and kick-out only considers values above 0.
    /// </summary>
    public float m_fLastCallBackTime;
    /// <summary>
    /// Set only on the decrypt path in LoadWWWByVersion; there www and www2 stay null, so bytes and
    /// texture return null for such resources.
    /// </summary>
    public AssetBundleCreateRequest m_cEncryptRes;
    CustomWWW m_cResource2;

    public IResource()
    {
        m_bIsLoaded = false;
        m_cResource = null;
        m_strFileName = "";
        m_strFullPath = "";
        m_bIsError = false;
        m_bCompressed = false;
        m_bCached = true;
        m_cEncryptRes = null;
        m_fLastCallBackTime = -1f;
        m_cResource2 = null;
    }

    //资源接口,对AB资源有效  [c#] 
    public AssetBundle assetBundle
    {
        get
        {
            // The decrypted request wins over the raw WWW download; a CustomWWW-loaded resource
            // only exposes a bundle through m_cEncryptRes.
            if (m_cEncryptRes != null)
                return m_cEncryptRes.assetBundle;
            else if (m_cResource != null)
                return m_cResource.assetBundle;
            else
                return null;
        }
        set
        {
            assetBundle = value;
        }
    }
    //返回字节流  [c#] 
    public byte[] bytes
    {
        get
        {
            // The WWW result takes priority over the CustomWWW result; at most one of them is set
            // by LoadWWWByVersion.
            if (m_cResource != null)
            {
                return m_cResource.bytes;
            }
            else if (m_cResource2 != null)
                return m_cResource2.bytes;
            else
                return null;
        }
    }
    //资源接口,对贴图资源有效  [c#] 
    public Texture texture
    {
        get
        {
            // Same priority as bytes: the WWW texture first, then the CustomWWW one.
            if (m_cResource != null)
            {
                return m_cResource.texture;
            }
            else if (m_cResource2 != null)
            {
                return m_cResource2.texture;
            }
            else
                return null;
        }
    }

    public WWW www
    {
        get
        {
            return m_cResource;
        }
        set
        {
            m_cResource = value;
        }
    }

    public CustomWWW www2
    {
        get
        {
            return m_cResource2;
        }
        set
        {
            m_cResource2 = value;
        }
    }
}

/// <summary>
/// One pending IsResourceCached request, kept until NotifyFileCached reports the result for its
/// path.
/// </summary>
public class CheckAndParam
{
    public OnCheckDone functionToCall = null;
    public Parameter param;
    public string reqString;

    public CheckAndParam(string str, OnCheckDone old, Parameter p)
    {
        reqString = str; 
        functionToCall = old;
        param = p;
    }
}

/// <summary>
/// General-purpose argument bag handed back unchanged to load and check callbacks; the meaning of
/// each field depends on the caller.
/// </summary>
public class Parameter
{
    public bool boolParam1 = false;
    public bool boolParam2 = false;
    public bool boolParam3 = false;
    public int intParam1 = 0;
    public int intParam2 = 0;
    public int intParam3 = 0;
    public float floatParam = 0;
    public string stringParam;
    public string stringParam1;

    /// <summary>
    /// Leaves boolParam3, intParam3 and stringParam1 at their field defaults; stringParam1 stays
    /// null here, unlike in the parameterless constructor.
    /// </summary>
    public Parameter(bool bool1, bool bool2, string str, int int1, int int2, float floatp)
    {
        boolParam1 = bool1;
        boolParam2 = bool2;
        intParam1 = int1;
        intParam2 = int2;
        stringParam = str;
        floatParam = floatp;
    }

    public Parameter()
    {
        boolParam1 = boolParam2 = false;
        intParam1 = intParam2 = 0;
        floatParam = 0f;
        stringParam = "";
        stringParam1 = "";
    }
}

/// <summary>
/// One registered load callback together with the Parameter it gets back when the resource is
/// delivered.
/// </summary>
public class FunctionAndParam
{
    public OnLoadDone functionToCall = null;
    public Parameter param;

    public FunctionAndParam(OnLoadDone old, Parameter p)
    {
        functionToCall = old;
        param = p;
    }
}

/// <summary>
/// All callbacks still waiting on one resource; Update drops the item once its function list is
/// empty.
/// </summary>
public class ResCallbackItem
{
    public IResource resource;
    public List<FunctionAndParam> functions;

    public ResCallbackItem()
    {
        resource = null;
        functions = new List<FunctionAndParam>();
    }
}

public class ResourceManager : MonoBehaviour
{
    public static bool MFC_WEB_VERSION = true;
    public static string GAME_RESOURCE_PATH = "";

    /// <summary>
    /// Minimum seconds between callback and kick-out passes in Update.
    /// </summary>
    const float UPDATE_INTERVAL = 0.03f;
    /// <summary>
    /// Seconds after the last completed callback before an uncached resource is unloaded.
    /// </summary>
    const float KICKOUT_DELAY_TIME = 60;
    /// <summary>
    /// Minimum seconds between two Resources.UnloadUnusedAssets and GC.Collect passes.
    /// </summary>
    const float UNLOAD_DELAY_TIME = 30;

    bool m_bAutoFreeup = true;
    bool m_bEncode = true;

    /// <summary>
    /// Pending file checks keyed by the full checked path; several requests for one path share a
    /// list.
    /// </summary>
    Dictionary<string, List<CheckAndParam>> m_mapFileCached = new Dictionary<string, List<CheckAndParam>>();
    /// <summary>
    /// Callbacks per resource still in m_cResLoading; RemoveCallBack can drop an entry early.
    /// </summary>
    Dictionary<IResource, ResCallbackItem> m_cCallBackMap = new Dictionary<IResource, ResCallbackItem>();
    /// <summary>
    /// Resources requested but not yet delivered, keyed by the lower-cased full path; a resource is
    /// in this map or in m_cResourceMap, never both.
    /// </summary>
    Dictionary<string, IResource> m_cResLoading = new Dictionary<string, IResource>();
    /// <summary>
    /// Delivered resources, keyed like m_cResLoading; requesting one again with bCallBackWhenExist
    /// moves it back to m_cResLoading.
    /// </summary>
    Dictionary<string, IResource> m_cResourceMap = new Dictionary<string, IResource>();
    float m_fTimeLast = 0;
    /// <summary>
    /// Set when a kick-out unloads something, so the next memory clean has a reason to run.
    /// </summary>
    bool m_bHasUnLoadedRes = false;
    float m_fLastUnLoadTime = 0;

    //Scene
    IResource m_sceneXml = null;
    /// <summary>
    /// Parsed scene.xml, built once in Update; IsInited reports whether it exists.
    /// </summary>
    XmlDocument m_xmlDocument;

    private static ResourceManager m_pSelf = null;
    private static string s_AssetbundlePath = null;

    void Awake()
    {
        // Only the first instance registers itself; a second one is treated as fatal and the
        // application is asked to quit.
        if (m_pSelf != null)
        {
            Logger.LogError("ChangeSkinScript is a singleton and should not be initilised multi times.");
            AssetUpdate.Quit();
        }
        else
        {
            m_pSelf = this;
            // Sends the start message with the asset path followed by "files".
            AssetUpdate.SendMessage(UNITY_MESSAGE.UNITY_START, AssetUpdate.AssetPath(false, true) + "files");
        }
    }

    public void InitUpdate()
    {
        // Uses the overload without callback, so nothing is called back; Update parses the file
        // once it is loaded without error.
        m_sceneXml = LoadAssets("scene.xml", 0);
    }

    public static ResourceManager Instance()
    {
        if (m_pSelf == null)
        {
            Exception e = new Exception("Singleton no initialised!");
            throw e;
        }

        return m_pSelf;
    }

    public bool IsInited()
    {
        return m_xmlDocument != null;
    }

    public void Load( CustomWWW w2 )
    {
        // Starts the coroutine by name, so it is stopped with this component like any other
        // coroutine started on it.
        StartCoroutine( "_loadFile", w2 );
    }

    /// <summary>
    /// Reads a file into w2.m_iBytes across frames, then marks w2 done; errors from opening the
    /// file end early with the message stored in m_bHasError.
    /// </summary>
    IEnumerator _loadFile(CustomWWW w2)
    {
        FileStream file = null;
        try
        {
            file = new FileStream(w2.m_strPath,FileMode.Open,FileAccess.Read);
            file.Seek(0,SeekOrigin.Begin);
            // The buffer is sized to the whole file up front; a file too large for one array fails
            // here and ends up in the catch.
            w2.m_iBytes = new byte[file.Length];
        }
        catch( Exception e )
        {
            Logger.Log("_loadFile: " + w2.m_strPath + " " + e.Message);
            w2.m_iLoadStatus = (int)CustomWWW.ENUM_STATUS.DONE;
            w2.m_bHasError = e.Message;
            yield break;
        }

        int start = 0;
        int read = 0;
        while( start < file.Length )
        {
            // Reads at most 1048576 bytes per frame: a 2.5 MiB file fills in three frames of 1, 1
            // and 0.5 MiB.
            read = file.Read(w2.m_iBytes,start, file.Length-start > 1048576 ? 1048576 : (int)(file.Length-start));
            // A zero read before the end stops the loop, leaving the rest of the buffer zeroed
            // while the status still becomes DONE.
            if( read <= 0 )
                break;
            start += read;
            yield return 0;
        }
        file.Close();

        w2.m_iLoadStatus = (int)CustomWWW.ENUM_STATUS.DONE;
    }

    /// <summary>
    /// Downloads one resource and marks it loaded or failed. Web players use WWW and other
    /// platforms read the file with CustomWWW through _loadFile. Plain files keep their loader on
    /// the IResource, while ".assetbundle" files are passed through Secure and turned into an
    /// AssetBundle request.
    /// </summary>
    IEnumerator LoadWWWByVersion(IResource res)
    {
        string strFile = res.m_strFullPath;
        int ver = -1;

        WWW www = null;
        CustomWWW www2 = null;
        if (!MFC_WEB_VERSION && ver != -1)
        {
            try
            {
                www = WWW.LoadFromCacheOrDownload(strFile, ver);
            }
            catch
            {

            }
        }
        else
        {
            try
            {
                if (Application.platform == RuntimePlatform.WindowsWebPlayer)
                {
                    www = new WWW(strFile);
                }
                else
                {
                    www2 = new CustomWWW(this, strFile);
                    Load(www2);
                }
            }
            catch
            {

            }
        }
        // Both loaders failed to start, so the resource is marked as failed.
        if (www == null && www2 == null)
        {
            res.m_bIsError = true;
            yield break;
        }

        if (www != null)
        {
            // Lower thread priority makes the download yield to other work; the loop yields
            // progress each frame until done.
            www.threadPriority = ThreadPriority.Low;
            while (!www.isDone)
            {
                yield return www.progress;
            }
        }
        else if (www2 != null)
        {
            // The CustomWWW is filled by the _loadFile coroutine, so this loop only waits for it.
            while (!www2.IsLoaded())
            {
                yield return 0;
            }
        }

        if (www != null && www.error != null)
        {
            Logger.Log(res.m_strFileName + ": " + www.error.ToString());
            res.m_bIsError = true;
            res.m_bIsLoaded = true;
        }
        else if (www2 != null && www2.IsError() != null)
        {
            Logger.Log(res.m_strFileName + ": " + www2.IsError());
            res.m_bIsError = true;
            res.m_bIsLoaded = true;
        }
        else if (m_bEncode && res.m_strFileName.EndsWith(".assetbundle"))
        {
            AssetBundleCreateRequest _req = null;
            byte[] encodedBytes = null ;
            try
            {
                if (null != www)
                {
                    // The WWW branch uses the array returned by Encrypt, while the CustomWWW
                    // branch passes its buffer to Encrypt2 and then builds the bundle from
                    // www2.bytes.
                    encodedBytes = Secure.Encrypt(www.bytes);
                }
                else
                {
                    Secure.Encrypt2(www2.bytes);
                    encodedBytes = www2.bytes;
                }
                // The request is stored before waiting so the assetBundle property can return it
                // once loading is marked done.
                _req = AssetBundle.CreateFromMemory(encodedBytes);
                res.m_cEncryptRes = _req;
            }
            catch (Exception e)
            {
                Logger.Log(res.m_strFileName + ": encode request except ! " + e.Message);
                res.m_bIsError = true;
                res.m_bIsLoaded = true;
                yield break;
            }
            if (null != _req)
            {
                while (!_req.isDone)
                {
                    yield return _req.progress;
                }
            }
            else
            {
                res.m_bIsError = true;
                res.m_bIsLoaded = true;
                yield break;
            }

            // A null bundle after the request finishes is logged with the input length and its
            // last byte, then flagged as an error; m_bIsLoaded is still set below.
            if ( null == _req.assetBundle)
            {
                if (null != www)
                {
                    Logger.Log(res.m_strFileName + "(" + www.bytes.Length + ")(" + www.bytes[www.bytes.Length - 1] + "): encode request assetbundle is null !");
                }
                else
                {
                    Logger.Log(res.m_strFileName + "(" + www2.bytes.Length + ")(" + www2.bytes[www2.bytes.Length - 1] + "): encode request assetbundle is null !");
                }
                res.m_bIsError = true;
            }
            res.m_bIsLoaded = true;
            encodedBytes = null;
            if (null != www)
            {
                www.Dispose();
                www = null;
            }
            else
                www2 = null;
        }
        else
        {
            // Non-bundle results keep their loader on the resource, so bytes and texture read from
            // it and kick-out can dispose it.
            res.www = www;
            res.www2 = www2;
            res.m_bIsLoaded = true;
        }
    }

    /// <summary>
    /// Normalizes the name into a key and handles three cases: already loaded, still loading, or
    /// new. Already loaded resources with bCallBackWhenExist are moved back to loading so Update
    /// calls back on its next tick, since m_bIsLoaded is still true. New resources are registered
    /// and an update message is sent with a priority chosen from iImport.
    /// </summary>
    IResource _reqResource(string temp, Parameter param, OnLoadDone funLoadDone, int iImport, bool bCallBackWhenExist, bool lobbyResource, bool bIsExe)
    {
        string strTmp = "";
        // Executable paths use AssetbundleBase, lobby paths AssetbundleBaseURL, and all other
        // paths AssetGameBundleURL; any of them keeps a name starting with "http".
        if (!bIsExe)
        {
            if (lobbyResource)
            {
                strTmp = _fixLobbyPath(temp);
            }
            else
            {
                strTmp = _fixPath2(temp);
            }
        }
        else
        {
            strTmp = _fixExePath(temp);
        }

        IResource res;
        ResCallbackItem callBack;
        if (m_cResourceMap.ContainsKey(strTmp))
        {
            if (bCallBackWhenExist)
            {
                res = m_cResourceMap[strTmp];
                m_cResourceMap.Remove(strTmp);
                m_cResLoading.Add(strTmp, res);

                callBack = new ResCallbackItem();
                callBack.resource = res;
                // Resetting the time to 0 keeps the kick-out pass from removing the resource while
                // it is back in the loading map.
                callBack.resource.m_fLastCallBackTime = 0;
                callBack.functions.Add(new FunctionAndParam(funLoadDone, param));
                m_cCallBackMap.Add(res, callBack);
                return res;
            }
            else
                return m_cResourceMap[strTmp];
        }
        else if (m_cResLoading.ContainsKey(strTmp))
        {
            // A loading resource without a callback entry, for example after RemoveCallBack
            // emptied it, gets a fresh entry here.
            if (!m_cCallBackMap.ContainsKey(m_cResLoading[strTmp]))
            {
                Logger.Log("error found int ResourceManager::LoadAssets");
                callBack = new ResCallbackItem();
                callBack.resource = m_cResLoading[strTmp];
                callBack.resource.m_fLastCallBackTime = 0;
                callBack.functions.Add(new FunctionAndParam(funLoadDone, param));
                m_cCallBackMap.Add(m_cResLoading[strTmp], callBack);

                return m_cResLoading[strTmp];
            }
            else
            {
                m_cCallBackMap[m_cResLoading[strTmp]].functions.Add(new FunctionAndParam(funLoadDone, param));
                return m_cResLoading[strTmp];
            }
        }
        else
        {
            res = new IResource();
            res.m_strFileName = temp;
            res.m_strFullPath = strTmp;
            // Uses the full path, whereas LoadWWWByVersion decides decryption from the file name.
            if (strTmp.IndexOf(".assetbundle") != -1)
                res.m_bCompressed = true;
            else
                res.m_bCompressed = false;
            m_cResLoading.Add(strTmp, res);

            callBack = new ResCallbackItem();
            callBack.resource = res;
            callBack.functions.Add(new FunctionAndParam(funLoadDone, param));
            m_cCallBackMap.Add(res, callBack);

            // iImport 0 asks for an important update, 1 for a second-level one, and any other
            // value, such as the default 2, for a normal update.
            if (iImport == 0)
            {
                AssetUpdate.SendMessage(UNITY_MESSAGE.UNITY_IMP_UPDATE, AssetUpdate.AssetPath(lobbyResource, bIsExe) + temp);
            }
            else if (iImport == 1)
            {
                AssetUpdate.SendMessage(UNITY_MESSAGE.UNITY_SEC_IMP_UPDATE, AssetUpdate.AssetPath(lobbyResource, bIsExe) + temp);
            }
            else
            {
                AssetUpdate.SendMessage(UNITY_MESSAGE.UNITY_UPDATE, AssetUpdate.AssetPath(lobbyResource, bIsExe) + temp);
            }


            return res;
        }

    }
    /// <summary>
    /// Marks a pending resource as failed and loaded, so Update delivers its callbacks with
    /// m_bIsError set; unknown paths are ignored.
    /// </summary>
    public void SetResourceLoadError(string path)
    {
        // Lower-cased like StartLoadResource, to match the keys stored by the _fix* helpers.
        path = path.ToLower();
        if (m_cResLoading.ContainsKey(path))
        {
            m_cResLoading[path].m_bIsError = true;
            m_cResLoading[path].m_bIsLoaded = true;
        }
    }

    /// <summary>
    /// The only place that starts LoadWWWByVersion; the name must match a key in m_cResLoading
    /// after lower-casing.
    /// </summary>
    public void StartLoadResource(string assetbundle)
    {
        if (null != assetbundle)
        {
            assetbundle = assetbundle.ToLower();
            if (m_cResLoading.ContainsKey(assetbundle))
            {
                StartCoroutine("LoadWWWByVersion", m_cResLoading[assetbundle]);
            }
            else
            {
                Logger.Log("error: " + assetbundle);
            }
        }
    }

    /// <summary>
    /// Answers at once with true when the resource is already loaded; otherwise it queues the
    /// callback and asks AssetUpdate to check the file, and NotifyFileCached answers later with the
    /// same path.
    /// </summary>
    public void IsResourceCached(string strRes, bool lobby, bool isExe, Parameter param, OnCheckDone load)
    {
        // The key is AssetUpdate.AssetPath plus the _fixPath name, so "UI\\Main" is looked up as
        // that prefix plus "ui/main.assetbundle".
        string path = AssetUpdate.AssetPath(lobby, isExe) + _fixPath(strRes);

        if (m_cResourceMap.ContainsKey(path))
        {
            if (load != null)
                load(path, true, param);
        }
        else
        {
            if (!m_mapFileCached.ContainsKey(path))
            {
                m_mapFileCached[path] = new List<CheckAndParam>();
            }
            // Each request adds to the list and sends its own check message, even if one for the
            // same path is already pending.
            m_mapFileCached[path].Add(new CheckAndParam(strRes, load, param));
            AssetUpdate.SendMessage(UNITY_MESSAGE.UNITY_FILE_CHECK, path);
        }
    }

    public void NotifyFileCached(string filename, bool ok)
    {
        if (m_mapFileCached.ContainsKey(filename))
        {
            List<CheckAndParam> list = m_mapFileCached[filename];
            //stop loop dead loop
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] != null && list[i].functionToCall != null)
                    list[i].functionToCall(list[i].reqString, ok, list[i].param);
                list.RemoveAt(i);
            }
            // The whole path entry is dropped, so a later check for it starts a new queue.
            m_mapFileCached.Remove(filename);
        }
    }

    /// <summary>
    /// Requests the name as given, without _fixPath, and never calls back for an already loaded
    /// resource. Marking it uncached lets Update unload it 60 seconds after its last callback.
    /// </summary>
    public IResource RequestForm(string httpName, Parameter param, OnLoadDone funLoadDone, int iImportant)
    {
        IResource res = _reqResource(httpName, param, funLoadDone, iImportant, false, false, false);
        res.m_bCached = false;
        res.m_bCompressed = false;
        return res;
    }

    /// <summary>
    /// Normalizes slashes and case and adds ".assetbundle" when the last path segment has no dot:
    /// "Ui\\Login" becomes "ui/login.assetbundle", while "data/a.xml" stays "data/a.xml".
    /// </summary>
    string _fixPath(string path)
    {
        string s2 = path.Replace("\\", "/");
        s2 = s2.ToLower();

        int end = s2.LastIndexOf("/");
        string tmp = "";
        if (end != -1)
            tmp = s2.Substring(end);
        else
            tmp = s2;

        if (tmp.IndexOf(".") == -1)
        {
            s2 += ".assetbundle";
        }
        return s2.ToLower();
    }

    string _fixExePath(string path)
    {
        string s2;

        // Paths starting with "http" in any case are kept as they are; the length check keeps
        // Substring from failing on short names.
        if (path.Length > 4 && path.Substring(0, 4).ToLower().Trim() == "http")
            s2 = path;
        else
        {
            // Slashes are only replaced in prefixed paths; both kinds are lower-cased on return.
            s2 = (AssetbundleBase + path).Replace("\\", "/");
        }

        return s2.ToLower();
    }

    string _fixPath2(string path)
    {
        string s2;

        // Same rule as _fixExePath, but relative names are placed under AssetGameBundleURL.
        if (path.Length > 4 && path.Substring(0, 4).ToLower().Trim() == "http")
            s2 = path;
        else
        {
            s2 = (AssetGameBundleURL + path).Replace("\\", "/");
        }

        return s2.ToLower();
    }

    string _fixLobbyPath(string path)
    {
        string s2;
        // Same rule again, with relative names placed under AssetbundleBaseURL.
        if (path.Length > 4 && path.Substring(0, 4).ToLower().Trim() == "http")
            s2 = path;
        else
            s2 = (AssetbundleBaseURL + path).Replace("\\", "/");
        return s2.ToLower();
    }



    /**
     * filename1: filename
     * param: on parameter
     * funLoadDone: callback function
     * iImportant: task importance! 0 most important, 1 second, others normal
     */
    public IResource LoadAssets(string filename1, Parameter param, OnLoadDone funLoadDone, int iImportant = 2, bool bCallBackWhenExist = true)
    {
        // The 5-argument form with bCallBackWhenExist true calls funLoadDone again even when the
        // file is already loaded; the 4-argument overload below passes false.
        string filename = _fixPath(filename1);
        IResource res = _reqResource(filename, param, funLoadDone, iImportant, bCallBackWhenExist, false, false);
        res.m_bCached = true;
        return res;
    }

    public IResource LoadLobbyAssets(string filename1, Parameter param = null, OnLoadDone funLoadDone = null, int iImportant = 2, bool bCallBackWhenExist = true)
    {
        string filename = _fixPath(filename1);
        IResource res = _reqResource(filename, param, funLoadDone, iImportant, bCallBackWhenExist, true, false);
        res.m_bCached = true;
        return res;
    }

    public IResource LoadWebGame(string filename)
    {
        // Loads by exact lower-cased name from the executable base with top priority and no
        // callback.
        IResource res = _reqResource(filename.ToLower(), null, null, 0, false, true, true);

        return res;
    }

    /// <summary>
    /// Removes every registration of loadDone from all pending resources and drops resources left
    /// with no callbacks; returns whether anything was removed.
    /// </summary>
    public bool RemoveCallBack(OnLoadDone loadDone)
    {
        bool bIsRemove = false;
        // Iterates over a copy of the keys because entries are removed inside the loop.
        foreach (IResource res in new List<IResource>(m_cCallBackMap.Keys))
        {
            for (int i = m_cCallBackMap[res].functions.Count - 1; i >= 0; i--)
            {
                if (m_cCallBackMap[res].functions[i].functionToCall == loadDone)
                {
                    m_cCallBackMap[res].functions.RemoveAt(i);
                    bIsRemove = true;
                }
            }

            if (m_cCallBackMap[res].functions.Count == 0)
            {
                m_cCallBackMap.Remove(res);
            }
        }
        return bIsRemove;
    }

    public IResource LoadAssets(string filename1, Parameter param, OnLoadDone funLoadDone, int iImportant)
    {
        // Unlike the optional-argument overload, an already loaded resource is returned without
        // calling funLoadDone.
        return LoadAssets(filename1, param, funLoadDone, iImportant, false);
    }

    public IResource LoadAssets(string filename, int iImportant)
    {
        return LoadAssets(filename, null, null, iImportant, false);
    }

    // 取得根目录
    static internal string AssetbundlePath
    {
        get
        {
            // Computed once and cached: the page URL up to its last slash, e.g.
            // ".../web/player.unity3d" becomes ".../web".
            if (null == s_AssetbundlePath)
            {
                s_AssetbundlePath = Application.absoluteURL;
                s_AssetbundlePath = s_AssetbundlePath.Replace("\\", "/");
                s_AssetbundlePath = s_AssetbundlePath.Remove(s_AssetbundlePath.LastIndexOf("/"));
            }
            return s_AssetbundlePath;
        }
    }

    static public string AssetbundleBase
    {
        get
        {
            // Web players use the page directory, the Windows player two folders above its data
            // folder, and every other platform one folder above it.
            if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                Application.platform == RuntimePlatform.OSXWebPlayer)
                return (AssetbundlePath + "/").ToLower();
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
                return (Application.dataPath + "/../../").ToLower();
            else	// Android or IOS ...
                return (Application.dataPath + "/../").ToLower();
        }
    }

    static public string AssetbundleBaseURL
    {
        get
        {
            // Same bases as AssetbundleBase with "assetbundles/" appended.
            if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                Application.platform == RuntimePlatform.OSXWebPlayer)
                return (AssetbundlePath + "/assetbundles/").ToLower();
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
                return (Application.dataPath + "/../../assetbundles/").ToLower();
            else	// Android or IOS ...
                return (Application.dataPath + "/../assetbundles/").ToLower();
        }
    }

    // 取得游戏资源根目录
    static public string AssetGameBundleURL
    {
        get
        {
            // GAME_RESOURCE_PATH goes directly before "assetbundles/", so a non-empty value needs
            // its own trailing slash.
            if (Application.platform == RuntimePlatform.WindowsWebPlayer ||
                Application.platform == RuntimePlatform.OSXWebPlayer)
                return (AssetbundlePath + "/" + GAME_RESOURCE_PATH + "assetbundles/").ToLower();
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
                return (Application.dataPath + "/../../" + GAME_RESOURCE_PATH + "assetbundles/").ToLower();
            else	// Android or IOS ...
                return (Application.dataPath + "/../" + GAME_RESOURCE_PATH + "assetbundles/").ToLower();
        }
    }

    /// <summary>
    /// Unloads the AssetBundles of loaded and loading resources with Unload(false), which keeps
    /// objects already taken from them, then empties both maps.
    /// </summary>
    public void CallBackApplicationQuit()
    {
        KeyValuePair<string, IResource> r;
        foreach( var k in m_cResourceMap )
        {
            r = k;
            if (r.Value.m_bCompressed && (null != r.Value.assetBundle))
                r.Value.assetBundle.Unload(false);
        }
        m_cResourceMap.Clear();

        foreach( var k in m_cResLoading )
        {
            r = k;
            if (r.Value.m_bCompressed && (null != r.Value.assetBundle))
                r.Value.assetBundle.Unload(false);
        }
        m_cResLoading.Clear();

        Logger.Log("ResourceManager::OnApplicationQuit() over....");
    }

    /// <summary>
    /// Throttles work to one pass per 0.03 seconds of game time: with the last pass at 1.00, a
    /// frame at 1.02 returns false and one at 1.03 returns true.
    /// </summary>
    bool _canUpdate()
    {
        float time = Time.time;
        if (time - m_fTimeLast >= UPDATE_INTERVAL)
        {
            m_fTimeLast = time;
            return true;
        }

        return false;
    }

    void Update()
    {
        string xmlString;
        // Parsing runs before the throttle check and once only, because m_xmlDocument is then no
        // longer null.
        if (m_xmlDocument == null && m_sceneXml != null && m_sceneXml.m_bIsLoaded && !m_sceneXml.m_bIsError)
        {
            m_xmlDocument = new XmlDocument();
            xmlString = Encoding.UTF8.GetString(m_sceneXml.bytes);
            m_xmlDocument.LoadXml(xmlString);
        }

        if (!_canUpdate())
            return;

        //call back
        IResource res;
        // Iterates a copy of the keys because delivered resources are moved to m_cResourceMap
        // inside the loop.
        foreach (string s1 in new List<string>( m_cResLoading.Keys ) )
        {
            res = m_cResLoading[s1];
            if ( res.m_bIsLoaded )
            {
                // A loaded resource without a callback entry is skipped and stays in the loading
                // map.
                if (!m_cCallBackMap.ContainsKey(res))
                {
                        continue;
                }
                ResCallbackItem cb = m_cCallBackMap[res];
                FunctionAndParam fp;
                // Iterating backwards keeps removals from shifting callbacks not yet visited;
                // callbacks returning false stay and run again next pass.
                for (int i = cb.functions.Count - 1; i >= 0; i--)
                {
                    fp = cb.functions[i];
                    if (fp.functionToCall == null)
                    {
                        cb.functions.RemoveAt(i);
                    }
                    else
                    {
                        try
                        {
                            if (fp.functionToCall(cb.resource, fp.param))
                            {
                                cb.functions.RemoveAt(i);
                            }
                        }
                        catch ( Exception ex )
                        {
                            Logger.Log(ex.Message == null ? "" : ex.Message);
                            // A throwing callback is logged and dropped, so one failure does not
                            // block the resource's other callbacks.
                            cb.functions.RemoveAt(i);
                        }
                    }
                }

                if (cb.functions.Count == 0)
                {
                    // The time of final delivery starts the kick-out countdown, and the resource
                    // moves to the loaded map only when no callbacks are left.
                    cb.resource.m_fLastCallBackTime = Time.time;
                    m_cResourceMap.Add(s1, res);
                    m_cResLoading.Remove(s1);
                    m_cCallBackMap.Remove(res);
                }
            }
        }

        //kick out unused form
        float totalTime = Time.time;
        foreach (string s1 in new List<string>(m_cResourceMap.Keys))
        {
            res = m_cResourceMap[s1];
            // With the last callback at 100, the resource becomes eligible at 160, but only if it
            // is uncached, loaded and not failed.
            if (res.m_fLastCallBackTime > 0 && totalTime - res.m_fLastCallBackTime >= KICKOUT_DELAY_TIME)
            {
                if (!res.m_bCached && !res.m_bIsError && res.m_bIsLoaded)
                {
                    m_cResourceMap.Remove(s1);
                    if (res.m_bCompressed && (res.assetBundle != null))
                    {
                        res.assetBundle.Unload(false);
                        res.m_cEncryptRes = null;
                    }
                    else if (res.www != null)
                    {
                        res.www.Dispose();
                    }
                    res.www = null;

                    m_bHasUnLoadedRes = true;
                }
            }
        }

        // The costly unload and collection run at most every 30 seconds, and only after something
        // was kicked out.
        if (m_bAutoFreeup && m_bHasUnLoadedRes
            && (Time.time - m_fLastUnLoadTime >= UNLOAD_DELAY_TIME) )
        {
            m_bHasUnLoadedRes = false;
            m_fLastUnLoadTime = Time.time;
            Resources.UnloadUnusedAssets();
            GC.Collect();
            Logger.Log("do memory clean.....");
        }
    }

    /// <summary>
    /// Runs the same cleanup on demand when a kick-out happened, without the 30-second wait; it
    /// leaves m_bHasUnLoadedRes set but resets m_fLastUnLoadTime, so Update's own pass waits
    /// another 30 seconds.
    /// </summary>
    public void MemoryClear()
    {
        if (m_bHasUnLoadedRes)
        {

            m_fLastUnLoadTime = Time.time;
            Resources.UnloadUnusedAssets();
            GC.Collect();
            Logger.Log("do memory clean.....");
        }
    }

    /// <summary>
    /// Turns Update's timed memory clean on or off; kick-out itself still happens.
    /// </summary>
    public void SetAutoFreeup(bool bAuto)
    {
        m_bAutoFreeup = bAuto;
    }

    /// <summary>
    /// Counts only delivered resources, not those still loading.
    /// </summary>
    public int GetResouceCount()
    {
        return m_cResourceMap.Count;
    }

    public XmlDocument GetSceneXmlDoc()
    {
        return m_xmlDocument;
    }
}
