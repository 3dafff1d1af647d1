/*
 * Base for a game's main screen. OnStart builds role, system and pack dialogs around the
 * subclass's client logic, and OnUpdate and OnRender drive them each frame. ShowCommonDlg,
 * OnShowFinished and OnHideFinished track one MJGuanCommonDlg as current and hide it before the
 * queued one is shown.
 */
using UnityEngine;

public abstract class BaseMainUI : MonoBehaviour
{


    public abstract BaseClientLogic GetMainLogic();
    public abstract void SetCurRank(int i);
    public abstract void SetLeftPlayer(int iCount);
    public abstract void SetCurBasePoint(int iPoint);

    private MJGuanCommonDlg m_cCurShowDlg;
    private MJGuanCommonDlg m_cNextShowDlg;
    protected RoleDlg m_cRoleDlg;
    protected SystemDlg m_cSysDlg;
    protected PackDlg m_cPackDlg;

    protected BaseClientLogic m_cMainLogic;

    public virtual void OnStart()
    {
        MJGuanCommonDlg.InitResource();
        m_cMainLogic = GetMainLogic();
        m_cRoleDlg = new RoleDlg(m_cMainLogic, this);
        m_cRoleDlg.OnStart();
		// This screen turns off the dress page, exchange and renaming on the role dialog.
		m_cRoleDlg.m_bShowDressPage = false;
        m_cRoleDlg.GetRolePage().m_bEnableExchange = false;
        m_cRoleDlg.GetRolePage().m_bEnableChangeName = false;

        m_cSysDlg = new SystemDlg(m_cMainLogic, this);
        m_cSysDlg.OnStart();

        m_cPackDlg = new PackDlg(m_cMainLogic, this);
        m_cPackDlg.OnStart();
 
    }

    public virtual void OnUpdate()
    {
        if (m_cRoleDlg != null)
        {
            m_cRoleDlg.Update();
        }
        if (m_cSysDlg != null)
        {
            m_cSysDlg.Update();
        }
        if (m_cPackDlg != null)
        {
            m_cPackDlg.Update();
        }
    }

    public virtual void OnRender()
    {
        // Unlike OnUpdate, there is no null check here, so OnStart must run first.
        m_cRoleDlg.Render();
        m_cSysDlg.Render();
        m_cPackDlg.Render();
    }

    public void OnShowFinished(MJGuanCommonDlg dlg)
    {
        m_cCurShowDlg = dlg;
        m_cNextShowDlg = null;
    }

    /// <summary>
    /// Only a hide of the current dialog advances the queue; the queued dialog, if any, is then
    /// shown.
    /// </summary>
    public void OnHideFinished(MJGuanCommonDlg dlg)
    {
        if (m_cCurShowDlg == dlg)
        {
            m_cCurShowDlg = null;
            if (m_cNextShowDlg != null)
            {
                m_cNextShowDlg.Show(true);
            }
        }
    }

    /// <summary>
    /// A hidden dialog is queued and shown once the current one finishes hiding, or at once when
    /// nothing is current; a visible dialog is hidden instead. Passing null hides the current
    /// dialog without showing another.
    /// </summary>
    public void ShowCommonDlg(MJGuanCommonDlg dlg)
    {
        if (dlg == null || !dlg.IsVisible())
        {
            m_cNextShowDlg = dlg;
            if (m_cCurShowDlg != null)
            {
                m_cCurShowDlg.Show(false);
            }
            else
            {
                OnHideFinished(null);
            }
        }
        else
        {
            dlg.Show(false);
        }
    }

	virtual public void OnBtnExchange()
	{
	}
}
