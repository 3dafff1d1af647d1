/*
 * Base class for the stage's immediate-mode dialogs. It holds the client logic and main UI it
 * belongs to, reports each change of visibility back to that UI, and owns one skin shared by every
 * dialog. InitResource starts the skin load, and callers poll IsInitialed, then HasError, before
 * they use GetCommonSkin. Subclasses override the empty OnStart, Update, Render and Show hooks.
 */
using UnityEngine;

public class MJGuanCommonDlg
{
    protected BaseMainUI m_pMainGUI;
    protected BaseClientLogic m_pMainLogic;

    protected bool m_bShow
    {
        get
        {
            return _bShow;
        }

        set
        {
            // Every assignment notifies the UI, even when the value does not change; nothing is
            // reported when no UI was given.
            _bShow = value;
            if (m_pMainGUI != null)
            {
                if (_bShow)
                {
                    m_pMainGUI.OnShowFinished(this);
                }
                else
                {
                    m_pMainGUI.OnHideFinished(this);
                }
            }
        }
    }

    public MJGuanCommonDlg(BaseClientLogic mainLogic, BaseMainUI mjgui)
    {
        m_pMainLogic = mainLogic;
        m_pMainGUI = mjgui;
    }

    static bool g_bHasError = false;
    static bool g_bInitialed = false;

    protected static GUISkin g_commonSkin;

    bool _bShow;

    public BaseClientLogic GetMainLogic()
    {
        return m_pMainLogic;
    }

    public BaseMainUI GetMainUI()
    {
        return m_pMainGUI;
    }

    static public void InitResource()
    {
        ResourceManager.Instance().LoadLobbyAssets(PathConfig.GetCommonDlgSkinPath(), null, OnSkinLoaded, 0, true);
    }

    static bool OnSkinLoaded(IResource res, Parameter param)
    {
        res.m_bCached = false;
        if (res.m_bIsError)
        {
            // g_bInitialed becomes true on every outcome, so it means the load has finished, not
            // that it succeeded.
            g_bHasError = true;
            g_bInitialed = true;
            return true;
        }

        try
        {
            // Instantiate makes a copy of the loaded skin asset; if the cast fails, control goes
            // to the catch below.
            g_commonSkin = (GUISkin)GameObject.Instantiate(res.assetBundle.mainAsset);

            g_bInitialed = true;
            g_bHasError = false;

            return true;
        }
        catch (System.Exception ex)
        {
            g_bHasError = true;
            g_bInitialed = true;
            Logger.Log(string.Empty + ex.Message);

            return true;
        }
    }

    static public bool IsInitialed()
    {
        return g_bInitialed;
    }

    static public bool HasError()
    {
        return g_bHasError;
    }

    virtual public void OnStart() { }

    virtual public void Update() { }

    virtual public void Render() { }

    virtual public void Show(bool bShow) { }

    virtual public bool IsVisible()
    {
        return m_bShow; 
    }

    static public GUISkin GetCommonSkin() { return g_commonSkin; }
}
