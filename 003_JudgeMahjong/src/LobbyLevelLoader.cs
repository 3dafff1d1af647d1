/*
 * Customizes the base LevelLoader's loading screen for the "mj" level. It sets the resource path,
 * client version and window title before base setup, and builds a font once resources exist. Each
 * GUI pass draws a full-screen background, a progress bar with a percentage, a rotating tip and
 * the current file name. OnUpdate moves the shown progress toward the target and hides the screen
 * once the target is reached and loading is over.
 */
using System;
using UnityEngine;

public class LobbyLevelLoader : LevelLoader
{
    public const string LEVEL_NAME = "mj";
    
    public Texture m_texMain;                    //  背景图
    public Texture m_texBack;
    public Texture m_texBar;
    public Texture m_texNum;
    public Texture m_texPercent;

    Rect m_rcProgressBack = new Rect( 0, 0, 313, 23 );
    Rect m_progressMask;
    Rect m_progressBar = new Rect( 0, 0, 313, 23 );
    Rect m_numRect = new Rect( 132, 5, 33, 14 );
    Rect m_texRect;

    Rect m_rcTips = new Rect(0, 0, 0, 20);
    Rect m_rcFiles = new Rect(0, 0, 0, 20);
    Rect m_rcMain = new Rect();

    GUIStyle NULLSTYLE = new GUIStyle();

    GUIStyle m_styleTips;
    float m_fLastTipsTime = 0.0f;
    int m_iCurrentTips = -1;
    FontRender m_fontRender = null;     //加载中用的字体

    protected override void OnPreAwake()
    {
        // Assigned before base.OnPreAwake runs, so the path is already in place during base setup.
        ResourceManager.GAME_RESOURCE_PATH = "3dmj/";
        //设置客户端版本
        SetClientVersion("V_C:1.6.1.11");
        //设置窗口标题
        SetWindowTitle("国标麻将");

		base.OnPreAwake();
	}

    public override string GetDefaultLevelName()
    {
        return LEVEL_NAME;
    }

    protected override void OnResourceManagerInited()
    {
		// The tip line checks FontRender.IsFontExist before drawing, because this render may be
		// absent until this callback has run.
		m_fontRender = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 14, FontStyle.Bold, TextAnchor.MiddleCenter, Color.white);
	}
    protected override void Render()
    {
        m_rcMain.width = Screen.width;
        m_rcMain.height = Screen.height;

        m_rcTips.y = Screen.height - 200;
        m_rcTips.width = Screen.width;

        m_rcFiles.y = Screen.height -33;
        m_rcFiles.width = Screen.width;
 

        GUI.BeginGroup(m_rcMain, string.Empty);
        GUI.Button(m_rcMain, string.Empty, NULLSTYLE);
        GUI.DrawTexture(m_rcMain, m_texMain);

        NewLoding( 0 );

        GUI.EndGroup();
    }
    void NewLoding(int id)
    {
        // Rebuilt on each pass because it depends on Screen.height. The group below clips the bar
        // to this 404x22 area.
        m_rcProgressBack = new Rect( 310, Screen.height - 61, 404, 22 );
        if ( null != m_texBar && null != m_texBack)
        {
            GUI.DrawTexture( StandardUtil.MakeRect(310, Screen.height - 53, 404, 6), m_texBack );

			GUI.BeginGroup(m_rcProgressBack);
			// A 51-pixel bar texture whose right edge sits at 404 * progress, so it slides rather
			// than stretches: at 0.5 it spans x 151 to 202 inside the group.
			GUI.DrawTexture( StandardUtil.MakeRect(404 * m_fProgress - 51, 0, 51, 22), m_texBar );
            GUI.EndGroup();

            Rect numRect = new Rect( 490, Screen.height - 133, 33, 9 );
            // Draws the percent digits and returns their width, which places the percent sign
            // right after them.
            float num_width = StandardUtil.DrawNumWithSingleStyleName(
                (int)(m_fProgress * 100),
                numRect, m_texNum, -1, -1
            );
            numRect.x += num_width;

            GUI.DrawTexture( StandardUtil.MakeRect(numRect.x, numRect.y, m_texPercent.width, m_texPercent.height), m_texPercent );
        }

		// The file name is drawn only while a valid tip index exists.
		if(m_iCurrentTips >= 0 && m_iCurrentTips < m_listTips.Count)
		{
			if(FontRender.IsFontExist(m_fontRender))
			{
				m_fontRender.DrawText(StandardUtil.MakeRect(0,Screen.height-200,Screen.width,20),m_listTips[m_iCurrentTips]);
			}
			if(m_strFileName != String.Empty)
			{
				FontRender.DrawText(StandardUtil.MakeRect(0,Screen.height-35,Screen.width,20),m_strFileName,m_fontRender);
			}
		}
    }
    void WinFun(int id)
    {
        // Centers a 313-wide bar. The mask group's width is 313 * progress and it clips the
        // full-width bar texture, so at 0.4 about 125 pixels show.
        m_rcProgressBack.x = (Screen.width - 313) / 2;
        m_rcProgressBack.y = Screen.height - 60;
        if ( null != m_texBar && null != m_texBack)
        {
            GUI.DrawTexture( m_rcProgressBack, m_texBack );

            m_progressMask.x = m_rcProgressBack.x;
            m_progressMask.y = m_rcProgressBack.y;
            m_progressMask.width = m_rcProgressBack.width * m_fProgress;
            m_progressMask.height = m_rcProgressBack.height;


            GUI.BeginGroup( m_progressMask, string.Empty );
            GUI.DrawTexture( m_progressBar, m_texBar );
            GUI.EndGroup();



            // m_numRect is relative to this group, so the digits follow the centered bar.
            GUI.BeginGroup( m_rcProgressBack, string.Empty );
            float num_width = StandardUtil.DrawNumWithSingleStyleName(
                (int)(m_fProgress * 100),
                m_numRect, m_texNum, -1, -1
            );
            m_texRect.x = m_numRect.x + num_width;
            m_texRect.y = m_numRect.y;
            m_texRect.width = m_texPercent.width;
            m_texRect.height = m_texPercent.height;

            GUI.DrawTexture( m_texRect, m_texPercent );

            GUI.EndGroup();


        }
        if(m_iCurrentTips >= 0 && m_iCurrentTips < m_listTips.Count)
        {
            if(FontRender.IsFontExist(m_fontRender))
            {
                m_fontRender.DrawText(m_rcTips, m_listTips[m_iCurrentTips]);
            }
            if(m_strFileName != String.Empty)
            {
                FontRender.DrawText(m_rcFiles, m_strFileName, m_fontRender);
            }
        }
    }
    /// <summary>
    /// Built on the first call and then reused.
    /// </summary>
    protected GUIStyle _getTipsStyle()
    {
        if(null == m_styleTips)
        {
            m_styleTips = new GUIStyle();
            m_styleTips.fontSize = 14;
            m_styleTips.fontStyle = FontStyle.Bold;
            m_styleTips.normal.textColor = Color.white;
            m_styleTips.alignment = TextAnchor.MiddleCenter;
        }

        return m_styleTips;
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_bShow)
        {
            // Every 3 seconds a new tip is picked at random, and the pick may repeat the current
            // one.
            if(m_iCurrentTips >= 0 && m_iCurrentTips < m_listTips.Count && (Time.time -  m_fLastTipsTime) > 3.0f)
            {
                m_fLastTipsTime = Time.time;
                m_iCurrentTips = UnityEngine.Random.Range(0, m_listTips.Count);
            }
            // Progress advances by PROGRESS_STEP per frame while the gap is at least two steps,
            // then snaps to the target, and any overshoot is clamped. Either way, the screen hides
            // on reaching the target only when loading has ended.
            if (Mathf.Abs(m_fProgress - m_fTargetProgress) >= 2.0f*PROGRESS_STEP)
            {
                m_fProgress += PROGRESS_STEP;
                if (m_fProgress > m_fTargetProgress)
                {
                    m_fProgress = m_fTargetProgress;
                    if (!m_bIsLoading)
                    {
                        m_bShow = false;
                    }
                }
            }
            else
            {
                m_fProgress = m_fTargetProgress;
                if (!m_bIsLoading)
                {
                    m_bShow = false;
                }
            }
        }
    }

    protected override void OnTipsLoadOK()
    {
        base.OnTipsLoadOK();
        if(m_listTips.Count > 0)
        {
            // The tick value is cast to int for the seed, so the first tip can vary between runs.
            UnityEngine.Random.seed = (int)DateTime.Now.ToBinary();
            m_iCurrentTips = UnityEngine.Random.Range(0, m_listTips.Count);
            m_fLastTipsTime = Time.time;
            Logger.Log("tips loaded("+m_listTips.Count+")");
        }
        else
        {
            // -1 turns off tip rotation in OnUpdate and both text lines while drawing.
            m_iCurrentTips = -1;
        }
    }
}
