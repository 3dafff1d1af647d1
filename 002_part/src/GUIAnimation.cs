using UnityEngine;

/// <summary>
/// A sprite-sheet animation drawn with GUI: the frames are the cells of a texture (or of a skin
/// style's background) read left to right, top to bottom, one every interval seconds, drawn at a
/// position that moves from the start point to the end point over each pass.
/// </summary>
public class GUIAnimation
{
    public delegate void AnimationFinishedCallback(string name);

    public const int STATE_NONE = 0;
    public const int STATE_INITED = 1;
    public const int STATE_PLAYING = 2;
    public const int STATE_STOPPED = 3;
    public const int STATE_REMOVE = 5;

    public string name = "";
    public int state = STATE_NONE;

    Texture m_texture = null;
    int m_iColumns = 1;
    int m_iRows = 1;
    float m_fInterval = 0.1f;
    AnimationFinishedCallback m_fCallback = null;

    Vector2 m_vcBegin;
    Vector2 m_vcEnd;
    int m_iTotalCount = 1;
    int m_iPlayed = 0;
    bool m_bForever = false;
    bool m_bEndCall = false;
    bool m_bEndRemove = false;
    int m_iFrame = 0;
    float m_fLastTime = 0;

    public void Init(string name, GUISkin skin, string style, int columns, int rows, float interval)
    {
        Init(name, skin, style, columns, rows, interval, null);
    }

    public void Init(string name, GUISkin skin, string style, int columns, int rows, float interval, AnimationFinishedCallback callback)
    {
        GUIStyle s = skin != null ? skin.GetStyle(style) : null;
        Init(name, s != null ? s.normal.background : null, columns, rows, interval, callback);
    }

    public void Init(string name, Texture texture, int columns, int rows, float interval, AnimationFinishedCallback callback)
    {
        this.name = name;
        m_texture = texture;
        m_iColumns = Mathf.Max(1, columns);
        m_iRows = Mathf.Max(1, rows);
        m_fInterval = interval;
        m_fCallback = callback;
        state = texture != null ? STATE_INITED : STATE_NONE;
    }

    public bool IsInited()
    {
        return state != STATE_NONE;
    }

    /// <summary>
    /// Plays totalCount passes (for ever when forever is set). At the end the callback runs when
    /// endCall is set, and the animation is marked for removal when endRemove is set.
    /// </summary>
    public void Start(Vector2 begin, Vector2 end, int totalCount, bool forever, bool endCall, bool endRemove)
    {
        if (!IsInited()) return;
        m_vcBegin = begin;
        m_vcEnd = end;
        m_iTotalCount = totalCount;
        m_bForever = forever;
        m_bEndCall = endCall;
        m_bEndRemove = endRemove;
        m_iPlayed = 0;
        m_iFrame = 0;
        m_fLastTime = Time.time;
        state = STATE_PLAYING;
    }

    public void Stop()
    {
        Stop(false, false);
    }

    public void Stop(bool endCall)
    {
        Stop(endCall, false);
    }

    public void Stop(bool endCall, bool endRemove)
    {
        if (state != STATE_PLAYING) return;
        state = endRemove ? STATE_REMOVE : STATE_STOPPED;
        if (endCall && m_fCallback != null) m_fCallback(name);
    }

    public void Update()
    {
        if (state != STATE_PLAYING) return;
        while (Time.time - m_fLastTime >= m_fInterval && state == STATE_PLAYING)
        {
            m_fLastTime += m_fInterval;
            if (++m_iFrame < m_iColumns * m_iRows) continue;
            m_iFrame = 0;
            if (!m_bForever && ++m_iPlayed >= m_iTotalCount)
            {
                m_iFrame = m_iColumns * m_iRows - 1;
                Stop(m_bEndCall, m_bEndRemove);
            }
        }
    }

    public void OnGUI()
    {
        if (state != STATE_PLAYING || m_texture == null) return;
        int frames = m_iColumns * m_iRows;
        float t = (m_iFrame + (Time.time - m_fLastTime) / m_fInterval) / frames;
        Vector2 pos = Vector2.Lerp(m_vcBegin, m_vcEnd, t);
        float w = m_texture.width / (float)m_iColumns;
        float h = m_texture.height / (float)m_iRows;
        Rect uv = new Rect((m_iFrame % m_iColumns) / (float)m_iColumns, 1f - (m_iFrame / m_iColumns + 1) / (float)m_iRows, 1f / m_iColumns, 1f / m_iRows);
        GUI.DrawTextureWithTexCoords(new Rect(pos.x, pos.y, w, h), m_texture, uv);
    }
}
