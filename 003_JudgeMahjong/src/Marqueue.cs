using UnityEngine;

/// <summary>
/// 文字飘动的动画组件
/// </summary>
public class Marqueue
{
	private string m_strText = string.Empty ;
	private string m_strStyle = "MarqueueBack" ;
	private Rect m_rcWindow = new Rect(0,0,0,0);

	private Vector2 m_vcMax = new Vector2(0,0);
	private Rect m_rcCurrent = new Rect(0,0,0,0);

	private GUIStyle m_cStyle ;

	/// <summary>
	/// speed of scroll (pixel/second)
	/// </summary>
	private float m_fSpeed ;

	private float m_fLast ;

	private bool m_bInfoChanged ;

	/// <summary>
	/// set rect to show these texts
	/// </summary>
	/// <param name="rect"></param>
	public void SetRect(Rect rect)
	{
		m_rcWindow = rect ;
		m_bInfoChanged = true ;
	}

	/// <summary>
	/// 设置底面背景贴图
	/// </summary>
	/// <param name="str"></param>
	public void SetStyle(string str)
	{
		m_strStyle = str ;
		m_bInfoChanged = true ;
	}

	public void SetText(string str)
	{
		m_strText = str ;
		m_bInfoChanged = true ;
	}

	/// <summary>
	/// Speed is in pixels per second and does not force a re-measure.
	/// </summary>
	public void SetSpeed(float spd)
	{
		m_fSpeed = spd ;
	}

	private void _infoChanged()
	{
		m_cStyle = GUI.skin.FindStyle(m_strStyle);
		if(m_cStyle == null)
		{
			m_vcMax = GUI.skin.label.CalcSize(new GUIContent(m_strText)) ;
		}
		else
		{
			m_vcMax = m_cStyle.CalcSize(new GUIContent(m_strText));
		}
		// Text starts just past the right edge of the window and scrolls left.
		m_rcCurrent = new Rect(m_rcWindow.width , 0 , m_vcMax.x , m_vcMax.y);

		m_fLast = Time.time;

		m_bInfoChanged = false ;
	}
	/// <summary>
	/// render this area, return true if current text is over
	/// </summary>
	/// <returns></returns>
	public bool Render()
	{
		if(m_bInfoChanged) _infoChanged() ;

		// Movement is applied only after at least 0.01 seconds have passed, using the full elapsed
		// time so speed stays per second.
		if(Time.time - m_fLast >= 0.01f)
		{
			m_rcCurrent.x -=	(Time.time - m_fLast) * m_fSpeed;
			m_fLast = Time.time ;
		}

		GUI.BeginGroup(m_rcWindow);

		if(m_cStyle != null)
		{
			GUI.DrawTexture(new Rect(0 , 0 , m_rcWindow.width , m_rcWindow.height) , m_cStyle.normal.background) ;
		}
		GUI.Label(m_rcCurrent , m_strText) ;
		GUI.EndGroup();

		// Once the text has fully left on the left side it wraps back to the right edge.
		if(m_rcCurrent.x < - m_vcMax.x) m_rcCurrent.x = m_rcWindow.width ;

		// This always returns false, so callers never see the text as finished.
		return false;
	}
}
