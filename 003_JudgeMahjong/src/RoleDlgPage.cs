/*
 * Base for role dialog pages; it holds the owning dialog, an index and the page rect. Its hooks do
 * nothing, and Render only draws an empty group styled "ROLEDLG_PAGE_BACK" plus the index.
 */
using UnityEngine;

public class RoleDlgPage  {

    protected RoleDlg m_pMainDlg = null;
    protected int m_iIndex = 0;
    protected Rect m_rcPageBack = default(Rect);

    public RoleDlgPage(RoleDlg dlg, int i)
    {
        m_pMainDlg = dlg;
        m_iIndex = i;
    }

    public void SetIndex(int i)
    {
        m_iIndex = i;
    }
    public virtual void SetRect(Rect rect)
    {
        m_rcPageBack = rect;
    }

    public virtual void OnBecameShow(bool bShow)
    {

    }

    public virtual void OnClickIcon(int id, int iconIndex, bool expire)
    {
       
    }

    public virtual Texture GetIconByDressID(int itemID)
    {        
        return null;
    }
    public virtual void Render()
    {
        GUI.BeginGroup(m_rcPageBack, string.Empty, "ROLEDLG_PAGE_BACK" + m_iIndex);
        GUI.EndGroup();
    }

    public virtual void RenderNoGroup()
    {

    }
}
