/*
 * Draws one seat's sidebar plate with the player's name and point count. Seats 0 and 2 draw their
 * background in place, then rotate the GUI around the plate's centre to draw the text. Seats 1 and
 * 3 draw everything unrotated inside a group. Setting the name or the points marks the cached text
 * size stale, and the next Render measures it once before drawing. OnStart must run before Render
 * to create the font, and SetRect must run before it to place the plate and, for the rotated
 * seats, the pivot.
 */
using UnityEngine;

public class SidebarFloater
{
    public SidebarFloater(int index)
    {
        m_bVerticle = index;
    }

    public void OnStart()
    {
        m_fontSidebar = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 14, FontStyle.Normal, TextAnchor.MiddleCenter, Color.black);
    }

    /// <summary>
    /// Only seats 0 and 2 need the centre as a rotation pivot. It is kept in screen coordinates
    /// because those seats draw their text outside any group.
    /// </summary>
    public void SetRect(Rect rect)
    {
        m_rcWindow = rect;

        if (m_bVerticle == 0 || m_bVerticle == 2)
        {
            m_rcVertCenter.x = m_rcWindow.x + m_rcWindow.width / 2;
            m_rcVertCenter.y = m_rcWindow.y + m_rcWindow.height / 2;
        }
    }

    public void SetPlayerExist(bool bExist)
    {
        m_bPlayerExist = bExist;
    }

    public void SetPlayerStyle(string style)
    {
        m_strStyle = style;
    }

    public void SetPlayerPoint(int iPoint)
    {
        m_iPoint = iPoint;
        m_bUpdate = true;
    }

    public int GetPlayerPoint()
    {
        return m_iPoint;
    }

    public int GetPlayerLevel()
    {
        return m_iLevel;
    }

    public void SetPlayerLevel(int level)
    {
        m_iLevel = level;
    }

    public void SetPlayerName(string name)
    {
        m_strName = name;
        m_bUpdate = true;
    }

    public string GetPlayerName()
    {
        return m_strName;
    }

    /// <summary>
    /// Rect.Contains with a Vector3 tests only x and y and ignores z.
    /// </summary>
    public bool IsInRect(Vector3 pos)
    {
        if (m_rcWindow.Contains(pos))
        {
            return true;
        }

        return false;
    }

    public void Render()
    {
        if (m_bUpdate)
        {
            m_vc2Size = FontRender.CalcSize(m_strName, m_fontSidebar);
            m_bUpdate = false;
        }

        // Seat 0 turns by 90 degrees and seat 2 by 270, from (1 + index) × 90.
        if (m_bVerticle == 0 || m_bVerticle == 2)
        {
            GUI.BeginGroup(m_rcWindow, string.Empty, m_strStyle);
            GUI.EndGroup();

            // With no player, or an empty name, only the background plate is drawn.
            if (!m_bPlayerExist || m_strName == string.Empty)
            {
                return;
            }

            // Saves the matrix so the rotation applies only to this seat's text; it is restored at
            // the end.
            Matrix4x4 matSave = GUI.matrix;

            GUIUtility.RotateAroundPivot((1 + m_bVerticle) * 90, m_rcVertCenter);

            // The name's right edge sits at the plate's horizontal centre, the point label starts
            // 10 px to the right of it, and the number 40 px further on. For a plate at x 100 with
            // width 200 and a 60 px name, the name spans 140 to 200 and the label starts at 210.
            FontRender.DrawText(
                StandardUtil.MakeRect(
                    m_rcWindow.x + m_rcWindow.width / 2 - m_vc2Size.x,
                    m_rcWindow.y + (m_rcWindow.height - m_vc2Size.y) / 2 - 1,
                    m_vc2Size.x,
                    m_vc2Size.y),
                m_strName,
                m_fontSidebar);

            GUI.Label(
                StandardUtil.MakeRect(
                    m_rcWindow.x + m_rcWindow.width / 2 + 10,
                    m_rcWindow.y + (m_rcWindow.height - 15) / 2,
                    37,
                    15),
                    string.Empty, "SIDERBAR_POINT");

            StandardUtil.DrawNumWithSingleStyleName(
                m_iPoint,
                StandardUtil.MakeRect(
                    m_rcWindow.x + m_rcWindow.width / 2 + 10 + 40,
                    m_rcWindow.y + (m_rcWindow.height - 12) / 2,
                    8,
                    12),
                    "SIDERBAR_POINT_NUM");

            GUI.matrix = matSave;
        }
        else
        {
            // Inside the group, coordinates are relative, so this layout uses only the width and
            // height and not the plate's origin.
            GUI.BeginGroup(m_rcWindow, string.Empty, m_strStyle);

            if (m_bPlayerExist && m_strName != string.Empty)
            {
                FontRender.DrawText(
                    StandardUtil.MakeRect(
                        m_rcWindow.width / 2 - m_vc2Size.x,
                        (m_rcWindow.height - m_vc2Size.y) / 2 - 1,
                        m_vc2Size.x,
                        m_vc2Size.y),
                    m_strName,
                    m_fontSidebar);

                GUI.Label(
                    StandardUtil.MakeRect(
                        m_rcWindow.width / 2 + 10,
                        (m_rcWindow.height - 14) / 2,
                        37,
                        14),
                    string.Empty, "SIDERBAR_POINT");

                StandardUtil.DrawNumWithSingleStyleName(
                    m_iPoint,
                    StandardUtil.MakeRect(
                        m_rcWindow.width / 2 + 10 + 40,
                        (m_rcWindow.height - 11) / 2,
                        8,
                        11),
                        "SIDERBAR_POINT_NUM");
            }

            GUI.EndGroup();
        }
    }

    private string m_strName = string.Empty;
    private int m_iPoint;

    private int m_iLevel = -1;

    private string m_strStyle;

    /// <summary>
    /// The constructor index replaces this value; any value other than 0 or 2 takes the unrotated
    /// path.
    /// </summary>
    private int m_bVerticle = 3;    // 0 左侧上，1 右侧上，2 左侧下，3 右侧下

    private Rect m_rcWindow = new Rect(0, 0, 0, 0);
    private Vector2 m_rcVertCenter = new Vector2(0, 0);

    private bool m_bUpdate = true;

    private Vector2 m_vc2Size = new Vector2(0, 0);

    private bool m_bPlayerExist;

    private FontRender m_fontSidebar;
}
