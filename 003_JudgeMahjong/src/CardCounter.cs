using UnityEngine;

/// <summary>
/// The table's counter: the wall's remaining tiles, each seat's wind and whose turn it is, drawn
/// in a corner of the screen.
/// </summary>
public class CardCounter : MonoBehaviour
{
    static readonly string[] FENG_NAME = { "", "东", "南", "西", "北", "" };

    FENG_DIR[] m_eFengDir = new FENG_DIR[4];
    int m_iCurrentTurn = -1;
    int m_iCardCount = 0;

    public static CardCounter GetCardCounter()
    {
        GameObject obj = GameObject.Find("CardCounter");
        if (obj == null) obj = new GameObject("CardCounter");
        return obj.GetComponent<CardCounter>() ?? obj.AddComponent<CardCounter>();
    }

    public void SetFengDir(int seat, FENG_DIR dir)
    {
        m_eFengDir[seat] = dir;
    }

    public void SetCurrentTurn(int seat)
    {
        m_iCurrentTurn = seat;
    }

    public void SetCardCount(int count)
    {
        m_iCardCount = count;
    }

    public void Clear()
    {
        m_eFengDir = new FENG_DIR[4];
        m_iCurrentTurn = -1;
        m_iCardCount = 0;
    }

    void OnGUI()
    {
        string turn = m_iCurrentTurn >= 0 && m_iCurrentTurn < 4 ? FENG_NAME[(int)m_eFengDir[m_iCurrentTurn]] : "";
        GUI.Label(new Rect(Screen.width - 140, 10, 130, 20), "剩余" + m_iCardCount + "张" + (turn.Length > 0 ? " " + turn + "家出牌" : ""));
    }
}
