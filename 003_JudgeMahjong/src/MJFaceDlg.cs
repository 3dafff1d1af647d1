/*
 * A sliding panel of ten face buttons that rises from the bottom-right of the screen, plus a face
 * animation shown at up to four seat positions. Awake builds the resource names and requests two
 * textures per face; OnTextureLoaded stores them by face index, and a button becomes clickable
 * only once both of its textures exist. Update moves the slide progress according to MOVE_STATUS
 * and ticks the four animation layers, while OnGUI draws the panel, the cooldown text, the active
 * animations and hover tips. A click goes through OnBtnFace, which applies the 30-second cooldown
 * that _draw also reads from m_fLastAniTime, plays the face at seat 1, sends the message and
 * slides the panel down.
 */
using UnityEngine;

/// <summary>
/// 表情弹出框
/// </summary>
public class MJFaceDlg : MonoBehaviour
{
    /// <summary>
    /// 一共有几个表情
    /// </summary>
    public const int FACE_COUNT = 10;

    /// <summary>
    /// 发送表情的间隔
    /// </summary>
    public const float DELAY_TIME = 30f;

    /// <summary>
    /// 弹出移动速度
    /// </summary>
    private const float MOVE_SPEED = 3f;

    /// <summary>
    /// 表情按钮数据定义
    /// </summary>
    private struct BUTTON_DATA
    {
        /// <summary>
        /// Name of the GUI skin style used to draw this face's button.
        /// </summary>
        public string btnSkin;
        public string btnAnimation;
        public string btnAniBack;
    }

    /// <summary>
    /// 表情的播放帧数
    /// </summary>
    private int[] m_iFrameCount = new int[] { 7, 10, 8, 6, 7, 6, 8, 8, 6, 6 };

    /// <summary>
    /// 表情对应的资源数据
    /// </summary>
    private BUTTON_DATA[] m_btnData = new BUTTON_DATA[FACE_COUNT];

    /// <summary>
    /// 开始的按钮编号
    /// </summary>
    private int m_iStartBtnIndex = 0;

    /// <summary>
    /// 动画的贴图
    /// </summary>
    private Texture[] m_texAnimation = new Texture[FACE_COUNT];
    /// <summary>
    /// Background textures, indexed by face id and filled when boolParam1 is false; a background's
    /// width also sets where its animation is placed.
    /// </summary>
    private Texture[] m_texAniBack = new Texture[FACE_COUNT];

    /// <summary>
    /// One animation layer per seat. Each layer is named with its seat index so that
    /// OnAnimationDone can parse the seat back.
    /// </summary>
    private GUIAnimation[] m_pAnimationLayer = {new GUIAnimation(),new GUIAnimation(),new GUIAnimation(),new GUIAnimation()};

    /// <summary>
    /// 面板上面的位置
    /// </summary>
    private Vector2 m_ptUp;

    /// <summary>
    /// 面板下面的位置
    /// </summary>
    private Vector2 m_ptDown;

    /// <summary>
    /// 当前的面板位置
    /// </summary>
    private float m_fMoveProgress = 0.0f;
    /// <summary>
    /// Screen rectangle of the panel, rebuilt by _setProgress. It is also the group origin for the
    /// button layout.
    /// </summary>
    private Rect m_rcMainBack;

    /// <summary>
    /// 动画播放的时间记录
    /// </summary>
    private float m_fLastAniTime = -DELAY_TIME;

    /// <summary>
    /// 动画播放的区域
    /// </summary>
    private Vector2[] m_pRectAnimation = {new Vector2(50,240),new Vector2(400,400),new Vector2(750,240),new Vector2(450,50)};

    /// <summary>
    /// Per-seat flag that ShowAnimation sets and the animation-done callback clears; _draw draws
    /// only the seats that have it set.
    /// </summary>
    private bool[] m_bIsShowing = new bool[4];
    private int[] m_iShowAniID = new int[4];

    /// <summary>
    /// Cached fullscreen state, which Update compares with Screen.fullScreen to decide when to
    /// recompute the anchors.
    /// </summary>
    private bool m_bFullScreen = false;

    private MJFaceDlg.MOVE_STATUS m_moveStatus = MOVE_STATUS.MS_NULL;

    /// <summary>
    /// Fetched lazily in Update; until then OnGUI draws nothing.
    /// </summary>
    private GUISkin m_mainSkin;

    /// <summary>
    /// Set by Up(), and cleared only when a downward slide reaches progress 0.
    /// </summary>
    private bool m_bShow = false;

    private static MJFaceDlg m_pSelf = null;
    /// <summary>
    /// Returns the component whose Awake ran last, or null before any Awake.
    /// </summary>
    public static MJFaceDlg Instance()
    {
        return m_pSelf;
    }


    //** 字体渲染
    private FontRender m_fontFaceDlg;

    private enum MOVE_STATUS
    {
        MS_NULL = 0,
        MS_UP = 1,
        MS_DOWN = 2,
    }


    // Use this for initialization
    void Awake()
    {
        m_pSelf = this;
        m_iStartBtnIndex = 0; //从第几个开始
        m_fMoveProgress = 0;

        for (int i = 0; i < FACE_COUNT; ++i)
        {
            // Face ids are zero-based, but the resource numbers are one-based with two digits. For
            // example, i=3 gives FACEDLG_ICON3, urge_04 and urge_back_04.
            m_btnData[i].btnSkin = "FACEDLG_ICON" + i.ToString("D");
            m_btnData[i].btnAnimation = "urge_"+(i+1).ToString("D2");
            m_btnData[i].btnAniBack = "urge_back_" + (i + 1).ToString("D2");
        }
        // With progress 0 the panel starts at m_ptDown, with its top on the screen's bottom edge.
        _updateRect();

        for (int i = 0; i < FACE_COUNT; ++i)
        {
            {
                Parameter param = new Parameter();
                // boolParam1 tells OnTextureLoaded which array to fill (true means the animation
                // sheet), and intParam1 carries the face index.
                param.boolParam1 = true;
                param.intParam1 = i;

                ResourceManager.Instance().LoadAssets(PathConfig.GetFacePath("urge_" + (i + 1).ToString("D2")), param, OnTextureLoaded, 2, true);
            }

            {
                Parameter param = new Parameter();
                param.boolParam1 = false;
                param.intParam1 = i;

                ResourceManager.Instance().LoadAssets(PathConfig.GetFacePath("urge_back_" + (i + 1).ToString("D2")), param, OnTextureLoaded, 2, true);
            }
        }

        m_fontFaceDlg = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 15, FontStyle.Normal, TextAnchor.MiddleCenter, Color.red);
    }

    /// <summary>
    /// Returns true on every path. On a load error or a bad index the texture stays null, so that
    /// button keeps showing the loading style and ShowAnimation refuses that face.
    /// </summary>
    private bool OnTextureLoaded(IResource res, Parameter param)
    {
        res.m_bCached = false;

        if (res.m_bIsError)
        {
            Logger.Log("load face ani error id=" + param.intParam1 + " is_back=" + (!param.boolParam1));
            return true;
        }
        if (param.intParam1 < 0 || param.intParam1 >= FACE_COUNT)
        {
            Logger.Log("load face ani error index=" + param.intParam1);
            return true;
        }
        if (param.boolParam1)
        {
            m_texAnimation[param.intParam1] = (Texture)res.assetBundle.mainAsset;
        }
        else
        {
            m_texAniBack[param.intParam1] = (Texture)res.assetBundle.mainAsset;
        }
        return true;
    }

    // Update is called once per frame
    void Update()
    {
        // 获取皮肤引用
        if (m_mainSkin == null && NewSkinScript.Instance() != null && NewSkinScript.Instance().m_cMainSkin != null)
        {
            m_mainSkin = NewSkinScript.Instance().m_cMainSkin;
        }

        // A fullscreen switch changes the screen size, so both anchors must be rebuilt.
        if (m_bFullScreen != Screen.fullScreen)
        {
            _updateRect();
        }

        if (m_moveStatus == MOVE_STATUS.MS_UP)
        {
            // Progress rises by 3 per second, so a full slide takes about a third of a second. At
            // 60 fps that is roughly 0.05 per frame.
            m_fMoveProgress += Time.deltaTime * MOVE_SPEED;

            // An overshoot past 1 only ends the movement here; _setProgress clamps the value back
            // to 1.
            if (m_fMoveProgress >= 1f)
            {
                m_moveStatus = MOVE_STATUS.MS_NULL;
            }

            _setProgress(m_fMoveProgress);
        }
        else if (m_moveStatus == MOVE_STATUS.MS_DOWN)
        {
            m_fMoveProgress -= Time.deltaTime * MOVE_SPEED;

            if (m_fMoveProgress <= 0f)
            {
                m_bShow = false;
                m_moveStatus = MOVE_STATUS.MS_NULL;
            }

            _setProgress(m_fMoveProgress);
        }

        // The layers are ticked even while the panel is hidden, so faces from other seats still
        // play.
        for (int i = 0; i < 4; ++i)
        {
            if (m_pAnimationLayer[i] != null)
            {
                m_pAnimationLayer[i].Update();
            }
        }

    }

    /// <summary>
    /// 是否完全弹出了
    /// </summary>
    /// <returns></returns>
    public bool IsUp()
    {
        // True only when the panel is at rest and past the halfway point.
        return (m_bShow && m_moveStatus == MOVE_STATUS.MS_NULL && m_fMoveProgress > 0.5f);
    }

    public bool IsVisible()
    {
        return m_bShow;
    }

    /// <summary>
    /// 切换显示状态，有动画
    /// </summary>
    public void ToggleShow()
    {
        // Toggling during a slide reverses direction from the current progress instead of jumping.
        if (m_moveStatus == MOVE_STATUS.MS_UP)
        {
            Down();
        }
        else if (m_moveStatus == MOVE_STATUS.MS_DOWN)
        {
            Up();
        }
        else
        {
            if (m_fMoveProgress > 0.5f)
            {
                Down();
            }
            else
            {
                Up();
            }
        }
    }


    /// <summary>
    /// 显示窗口
    /// </summary>
    public void Up()
    {
        m_bShow = true;
        m_moveStatus = MOVE_STATUS.MS_UP;
    }

    /// <summary>
    /// 隐藏窗口
    /// </summary>
    public void Down()
    {
        // m_bShow stays true until Update finishes the downward slide.
        m_moveStatus = MOVE_STATUS.MS_DOWN;
    }


    void OnGUI()
    {
        if (m_mainSkin == null)
        {
            return;
        }
        UnityEngine.GUI.skin = m_mainSkin;
        // In Unity a lower GUI.depth draws on top, so this value orders the panel against other
        // OnGUI scripts.
        UnityEngine.GUI.depth = 101;

        // This drawing runs even when hidden; at progress 0 the panel sits just below the screen's
        // bottom edge.
        _draw();
    }

    /// <summary>
    /// 发送表情的响应函数
    /// </summary>
    /// <param name="i">index of button pressed</param>
    public void OnBtnFace(int i)
    {
        if (i >= 0 && i < FACE_COUNT)
        {
            // m_fLastAniTime starts at -DELAY_TIME, so the first click always passes this check.
            if ((Time.time - m_fLastAniTime) >= DELAY_TIME)
            {
                m_fLastAniTime = Time.time;
                // The local player's own face is always played at seat 1.
                ShowAnimation(1, i);
                ((BaseClientLogic)MainLogic.Instance()).SendUrgeCardMsg(i);
                Down();
            }
        }
    }

    /// <summary>
    /// 播放表情动画
    /// </summary>
    /// <param name="playerindex"></param>
    /// <param name="id"></param>
    public void ShowAnimation(int playerindex, int id)
    {
        // The request is silently ignored if the seat or id is out of range, or if either texture
        // of that face has not loaded.
        if (playerindex >= 0 && playerindex < 4 && id >= 0 && id < FACE_COUNT &&
            m_texAnimation[id] != null && m_texAniBack[id] != null)
        {
            m_bIsShowing[playerindex] = true;
            m_iShowAniID[playerindex] = id;
            // Any animation already running at this seat is stopped first, so the new face
            // replaces it.
            m_pAnimationLayer[playerindex].Stop(false, false);
            m_pAnimationLayer[playerindex].Init(playerindex.ToString(), m_texAnimation[id], m_iFrameCount[id], 1, 0.2f, OnAnimationDone);

            // The animation is placed 40 px left of the background's right edge and 10 px higher.
            // For seat 0 at (50,240) with a 200-px background, this gives (210,230). Start and end
            // are the same, so it does not move.
            Vector2 vcPosition = new Vector2(m_pRectAnimation[playerindex].x + m_texAniBack[id].width - 40f, m_pRectAnimation[playerindex].y - 10f);
            m_pAnimationLayer[playerindex].Start(vcPosition, vcPosition, 2, false, true, false);
        }
    }

    private void OnAnimationDone(string name)
    {
        int pos = -1;
        if (int.TryParse(name, out pos) && pos >= 0 && pos < 4)
        {
            m_bIsShowing[pos] = false;
        }
    }

    private void _draw()
    {
        GUI.Label(m_rcMainBack, string.Empty, "FACEDLG_BACK");

        GUI.BeginGroup(m_rcMainBack, string.Empty);

        // The buttons are greyed out during the cooldown, and the later !GUI.enabled check shows
        // the countdown.
        if (Time.time - m_fLastAniTime >= DELAY_TIME)
        {
            GUI.enabled = true;
        }
        else
        {
            GUI.enabled = false;
        }

        for (int i = 0; i < FACE_COUNT; ++i)
        {
            if (m_btnData != null)
            {
                if (m_texAniBack[m_iStartBtnIndex + i] != null && m_texAnimation[m_iStartBtnIndex + i] != null && m_texAniBack[m_iStartBtnIndex + i] != null)
                {
                    // Five columns 54 px apart and rows 56 px apart; for example, i=7 is column 2,
                    // row 1, at (117,63). The tooltip carries the index for the hover tip.
                    if (GUI.Button(StandardUtil.MakeRect(9 + 54 * (i % 5), 7 + 56 * (i / 5), 55, 55), new GUIContent(string.Empty, i.ToString()), m_btnData[m_iStartBtnIndex + i].btnSkin))
                    {
                        OnBtnFace(m_iStartBtnIndex + i);
                    }
                }
                else
                {
                    GUI.Label(StandardUtil.MakeRect(9 + 54 * (i % 5), 7 + 56 * (i / 5), 55, 55), string.Empty, "FACEDLG_LOADING");
                }
            }
        }

        if (!GUI.enabled)
        {
            // The remaining time is truncated. With 12.7 s elapsed, (int)(30-12.7) shows 17.
            FontRender.DrawText(StandardUtil.MakeRect(0, 0, 287, 123), (int)(DELAY_TIME - Time.time + m_fLastAniTime)+" 秒后才可以继续发送表情!",m_fontFaceDlg);
        }

        // GUI.enabled is restored so that later GUI calls are not drawn disabled.
        GUI.enabled = true;

        GUI.EndGroup();

        GUI.Button(m_rcMainBack, string.Empty, new GUIStyle());

        for (int i = 0; i < 4; ++i)
        {
            // For each active seat the background is drawn first, then the animation frame on top
            // of it.
            if (m_pAnimationLayer[i] != null && m_bIsShowing[i])
            {
                if (m_texAniBack[i] != null && m_iShowAniID[i] >= 0 && m_iShowAniID[i] < FACE_COUNT)
                {
                    GUI.DrawTexture(StandardUtil.MakeRect(m_pRectAnimation[i].x, m_pRectAnimation[i].y, m_texAniBack[m_iShowAniID[i]].width, m_texAniBack[m_iShowAniID[i]].height), m_texAniBack[m_iShowAniID[i]]);
                }
                if (m_texAnimation[i] != null)
                {
                    m_pAnimationLayer[i].OnGUI();
                }
            }
        }

        // Tips 表情
        if (GUI.tooltip != null)
        {
            int index = -1;
            if (int.TryParse(GUI.tooltip, out index))
            {
                // The 68-wide tip is centred over the 55-px button and raised by 45 px. For index
                // 6 this gives (x+56, y+18) from the panel's origin.
                GUI.Label(StandardUtil.MakeRect(m_rcMainBack.x + 9 + 54 * (index % 5) + 27 - 34, m_rcMainBack.y + 7 + 56 * (index / 5) - 45, 68, 49), string.Empty, "FACEDLG_F_TIPS" + index);
            }
            // Cleared so the tip does not linger on the next pass.
            GUI.tooltip = null;
        }
		
    }



    private void _updateRect()
    {
        m_bFullScreen = Screen.fullScreen;

        // The up anchor is 500 px from the right and 200 px above the bottom. On a 1280x720 screen
        // this is (780,520), with the down anchor at (780,720).
        m_ptUp = new Vector2(Screen.width - 500, Screen.height - 200);
        m_ptDown = new Vector2(Screen.width - 500, Screen.height);

        // The current progress is reapplied so the panel keeps its relative slide position after a
        // resize.
        _setProgress(m_fMoveProgress);
    }

    private void _setProgress(float progress)
    {
        // 限制动态范围
        if (progress > 1.0f)
        {
            m_fMoveProgress = 1.0f;
        }
        else if (progress < 0)
        {
            m_fMoveProgress = 0f;
        }
        else
        {
            m_fMoveProgress = progress;
        }

        // Progress 0.5 on a 720-px-high screen gives y=620.
        Vector2 pt = Vector2.Lerp(m_ptDown, m_ptUp, m_fMoveProgress);
        m_rcMainBack = new Rect(pt.x, pt.y, 287, 123);
    }

}
