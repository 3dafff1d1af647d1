/*
 * Shows a scrollable list of coloured text lines inside a fixed rectangle, with a vertical
 * scrollbar to its left. AddText, Clear and SetWindowRect only mark the layout as changed; Render
 * recomputes the total text height when needed, then draws the scrollbar and each message below
 * the one before it. OnStart must run before Render, because the heights and the drawing use the
 * font render it creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageItem
{
    public string message;
    public int colorIndex;

    public MessageItem(string theMessage, int theColorIndex)
    {
        message = theMessage;
        colorIndex = theColorIndex;
    }
}

public class TitleScrollWindow
{
    List<MessageItem> m_aMessageItems = new List<MessageItem>();

    /// <summary>
    /// colorIndex picks one of these four colours; AddText turns any index outside 0–3 into 0,
    /// which is white.
    /// </summary>
    private Color []m_aColor = new Color[]{Color.white, Color.red, Color.green, Color.blue};

	private bool m_bInfoChanged = false;

	private Rect m_rcWindow = new Rect(-1,-1,-1,-1);

	private Rect m_rcLeftScroll;

    private float m_fCurValue = 0;

	private float m_fTotalHeight = 0;

	private bool m_bInited = false;

    private FontRender m_fontText = null;

	public TitleScrollWindow()
	{
	}

    public void OnStart()
	{
        m_fontText = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 12, FontStyle.Normal, TextAnchor.UpperLeft, Color.white, true, TextClipping.Clip);
	}

	public void SetWindowRect(Rect rc)
	{
		m_rcWindow = rc;

		// A 16-pixel bar placed 3 pixels to the left of the window and 2 pixels above it, 10
		// pixels taller than the window.
		m_rcLeftScroll = new Rect(m_rcWindow.x-16-3, m_rcWindow.y-2, 16, m_rcWindow.height+10);

		m_bInfoChanged = true;	
	}

	public void AddText(string str, int index)
	{
        if (index > 3 || index < 0)
        {
            index = 0;
        }

        m_aMessageItems.Add(new MessageItem(str, index));
		m_bInfoChanged = true;
	}

    public void Clear()
	{
		m_aMessageItems.Clear();

		m_bInfoChanged = true;
	}

	void _infoChanged()
	{
		float h=0;

        for (int i = 0; i < m_aMessageItems.Count; i++)
        {
            h += FontRender.CalcHeight(m_aMessageItems[i].message, m_rcWindow.width, m_fontText);
        }

		// The heights are summed first but thrown away when the window has no height. The changed
		// flag stays set so the next Render tries again, and Render returns false until one pass
		// gets past this point.
		if ( m_rcWindow.height <= 0)
		{
			return;
		}
		
		m_fTotalHeight = h;

		// The total is kept at least as tall as the window, so the scrollbar's range is never
		// smaller than the visible area.
		if (m_fTotalHeight < m_rcWindow.height)
			m_fTotalHeight = m_rcWindow.height;

		// After every change, the scroll value moves to the end of the range, where new messages
		// are added.
		m_fCurValue = m_fTotalHeight;

        m_bInfoChanged = false;

		if (!m_bInited)
		{
			m_bInited = true;
		}
	}
	
	public bool Render()
	{
		if (m_bInfoChanged)
		{
			_infoChanged();
		}
		
		if (!m_bInited)
		{
			return false;
		}

        m_fCurValue = GUI.VerticalScrollbar( m_rcLeftScroll, m_fCurValue, m_rcWindow.height, 0, m_fTotalHeight, "BULLTHUMB");

		// Items are laid out starting from 2 - m_fCurValue, each one starting where the previous
		// one ended; the first one adds a height of 0.
		Rect rc = new Rect( 0, 2-m_fCurValue, m_rcWindow.width, 0);

        GUI.BeginGroup(m_rcWindow, string.Empty, "BULLBACK");
        {
            MessageItem msg;
            for (int i = 0; i < m_aMessageItems.Count; i++)
            {
                msg = m_aMessageItems[i];
                if (msg != null)
                {
                    rc.y += rc.height;
                    rc.height = FontRender.CalcHeight(msg.message, m_rcWindow.width, m_fontText);

                    FontRender.DrawText(rc, msg.message, m_aColor[msg.colorIndex], m_fontText);
                }
            }
        }
		
		GUI.EndGroup();

        return true;
    }
}
