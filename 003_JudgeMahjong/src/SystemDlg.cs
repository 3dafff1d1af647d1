/*
 * Runs the settings dialog for graphics quality and music and effect volume, with defaults, OK and
 * close buttons. Show loads the current settings and starts growing the dialog from a zero-size
 * point at the screen's right edge to its centred rect. Update advances that animation each frame,
 * and hiding runs it in reverse. Slider changes play live through SoundController but are stored
 * only by OK, and every hide re-applies the saved volumes, so closing without OK undoes them.
 * OnStart must run before Show to compute both end rects.
 */
using UnityEngine;

public class SystemDlg : MJGuanCommonDlg
{
    public SystemDlg(BaseClientLogic mainLogic, BaseMainUI gui) : base(mainLogic, gui)
    {
        m_rcToggle = new Rect[5] {
            new Rect(142, 97, 16, 17),
            new Rect(205, 97, 16, 17),
            new Rect(250, 97, 16, 17),
            new Rect(316, 97, 16, 17),
            new Rect(363, 97, 16, 17)
        };
    }

    public override void OnStart()
    {
        // The full dialog is 467×349, centred and shifted 20 px up. The collapsed rect is a point
        // at the screen's right edge, 120 px above the bottom.
        m_rcMainBackMax = new Rect((Screen.width - 467) / 2, (Screen.height - 349) / 2 - 20, 467, 349);
        m_rcMainBackMin = new Rect(Screen.width, Screen.height - 120, 0, 0);
        m_rcMainBack = m_rcMainBackMin;
    }

    /// <summary>
    /// Scale mode −1 shrinks, +1 grows and 0 idles. Progress moves 6 units per second, so a full
    /// animation takes about a sixth of a second.
    /// </summary>
    public override void Update()
    {
        if (m_iScaleMode < 0)
        {
            m_fProgress -= Time.deltaTime * 6;
            if (m_fProgress < 0)
            {
                m_iScaleMode = 0;
                m_fProgress = 0;
                // m_bShow is cleared only once shrinking reaches 0, so Render keeps drawing the
                // dialog as it shrinks.
                m_bShow = false;
            }

            _setProgress(m_fProgress);
        }
        else if (m_iScaleMode > 0)
        {
            m_fProgress += Time.deltaTime * 6;
            if (m_fProgress > 1)
            {
                m_iScaleMode = 0;
                m_fProgress = 1;
            }

            _setProgress(m_fProgress);
        }
    }

    /// <summary>
    /// Interpolates each edge in a straight line between the collapsed and full rects. On a
    /// 1024-wide screen the full left edge is 278 and the collapsed one 1024, so at progress 0.5
    /// the left edge is 651.
    /// </summary>
    private void _setProgress(float f)
    {
        m_fProgress = f;

        m_rcMainBack = Rect.MinMaxRect(
            m_rcMainBackMax.x * m_fProgress + m_rcMainBackMin.x * (1 - m_fProgress),
            m_rcMainBackMax.y * m_fProgress + m_rcMainBackMin.y * (1 - m_fProgress),
            m_rcMainBackMax.xMax * m_fProgress + m_rcMainBackMin.xMax * (1 - m_fProgress),
            m_rcMainBackMax.yMax * m_fProgress + m_rcMainBackMin.yMax * (1 - m_fProgress));
    }

    public override void Show(bool bShow)
    {
        // A call that asks for the current state returns early and does not restart the animation.
        if (m_bShow == bShow)
        {
            return;
        }

        if (bShow)
        {
            m_bShow = true;
            m_iScaleMode = 1;

            m_bFullScreen = Screen.fullScreen;
            m_fMusicVol = PlayerPrefsRW.LoadMusicVolume();
            m_fEffectVol = PlayerPrefsRW.LoadEffectVolume();

            m_iQualityLevel = PlayerPrefsRW.GetQualityLevelFromSetting();
            m_iPerfectQuality = StandardUtil.TranslatePerfectQuality();
        }
        else
        {
            // m_bShow stays true until Update finishes shrinking. Re-applying the saved volumes
            // undoes any unsaved slider changes.
            m_iScaleMode = -1;


            SoundController.Instance().SetMusicVolume(PlayerPrefsRW.LoadMusicVolume());
            SoundController.Instance().SetEffectVolume(PlayerPrefsRW.LoadEffectVolume());
        }
    }

    private const float SCALE_SPEED = 6;

    public override void Render()
    {
        if (!IsInitialed() || HasError())
        {
            return;
        }

        if (!m_bShow)
        {
            return;
        }

        GUISkin skinSave = GUI.skin;
        GUI.skin = MJGuanCommonDlg.g_commonSkin;

        // Child controls use fixed offsets inside this group, so while the group scales they are
        // clipped to its current size.
        GUI.BeginGroup(m_rcMainBack, string.Empty, "SYSDLG_BACK");

        _drawQualityToggle();

        _drawSlider();

        _drawOKButton();

        GUI.EndGroup();

        GUI.skin = skinSave;
    }

    private void _drawQualityToggle()
    {
        for (int i = 0; i <= 4; ++i)
        {
            // The toggle for the current level shows as on. Only a click on a different toggle
            // returns true, so the selected level cannot be switched off.
            bool bValue = GUI.Toggle(m_rcToggle[i], m_iQualityLevel == i, string.Empty, "SYSDLG_BTN_QUALITY");
            if (bValue && m_iQualityLevel != i)
            {
                OnClickQuality(i);
            }
        }
    }

    private void OnClickQuality(int quality)
    {
        // Levels above the one StandardUtil rates as suitable need confirmation. With that level
        // at 2, picking 4 opens a prompt and holds 4 as pending, while picking 1 applies at once.
        if (quality > m_iPerfectQuality)
        {
            m_iTmpQuality = quality;
            MessageBox.Instance().Show("您的显卡使用此画质可能导致画面不流畅，确定要使用吗？", OnQualityYes, OnQualityNo);
        }
        else
        {
            m_iQualityLevel = quality;
        }
    }

    /// <summary>
    /// Applies the level held since the prompt; declining keeps the earlier selection.
    /// </summary>
    public void OnQualityYes()
    {
        m_iQualityLevel = m_iTmpQuality;
    }

    public void OnQualityNo() { }

    private void _drawFullScreenButton()
    {
        m_bFullScreen = !GUI.Toggle(StandardUtil.MakeRect(160, 123, 81, 26), !m_bFullScreen, string.Empty, "SYSDLG_BTN_NOTFSCREEN");
        m_bFullScreen = GUI.Toggle(StandardUtil.MakeRect(253, 123, 81, 26), m_bFullScreen, string.Empty, "SYSDLG_BTN_FSCREEN");
    }

    private void _drawSlider()
    {
        float fMusicVol = GUI.HorizontalSlider(StandardUtil.MakeRect(143, 177, 234, 17), m_fMusicVol, 0, 100, "SYSDLG_SLIDER", "SYSDLG_SLIDERthumb");
        float fEffectVol = GUI.HorizontalSlider(StandardUtil.MakeRect(143, 223, 234, 17), m_fEffectVol, 0, 100, "SYSDLG_SLIDER", "SYSDLG_SLIDERthumb");

        // The sound system is updated only when a slider has moved by at least 2 since the last
        // pass, but both stored values follow the sliders on every pass.
        if (fMusicVol - m_fMusicVol <= -2.0f || fMusicVol - m_fMusicVol >= 2.0f)
        {
            SoundController.Instance().SetMusicVolume(fMusicVol);
        }

        if (fEffectVol - m_fEffectVol <= -2.0f || fEffectVol - m_fEffectVol >= 2.0f)
        {
            SoundController.Instance().SetEffectVolume(fEffectVol);
        }

        m_fEffectVol = fEffectVol;
        m_fMusicVol = fMusicVol;
    }

    /// <summary>
    /// Sets quality 2 and both volumes to 50 in the dialog and plays the volumes at once; nothing
    /// is saved until OK.
    /// </summary>
    private void _loadDefault()
    {
        m_iQualityLevel = 2;

        m_fMusicVol = 50;
        m_fEffectVol = 50;

        SoundController.Instance().SetMusicVolume(m_fMusicVol);
        SoundController.Instance().SetEffectVolume(m_fEffectVol);
    }

    private void _drawOKButton()
    {
        if (GUI.Button(StandardUtil.MakeRect(122, 263, 98, 45), string.Empty, "SYSDLG_BTN_INIT"))
        {
            _loadDefault();
        }

        if (GUI.Button(StandardUtil.MakeRect(256, 263, 98, 45), string.Empty, "SYSDLG_BTN_OK"))
        {
            // Quality is saved and reported to the main logic only when it differs from the
            // engine's current level, while the volumes are always saved.
            if (m_iQualityLevel != QualitySettings.GetQualityLevel())
            {
                PlayerPrefsRW.SetQualityLevel(m_iQualityLevel);
                m_pMainLogic.OnQualityChanged(m_iQualityLevel);
            }

            PlayerPrefsRW.SetMusicVolume(m_fMusicVol);
            PlayerPrefsRW.SetEffectVolume(m_fEffectVol);
            PlayerPrefsRW.Save();

            Show(false);
        }

        // The close button is placed 13 px in from the group's right edge, so it follows the
        // dialog's width as it scales.
        if (GUI.Button(StandardUtil.MakeRect(m_rcMainBack.width - 23 - 13, 9, 23, 22), string.Empty, "COMMON_BTN_CLOSE"))
        {
            Show(false);
        }
    }

    private Rect m_rcMainBack;
    private Rect m_rcMainBackMax;
    private Rect m_rcMainBackMin;

    private int m_iScaleMode = 0;
    private float m_fProgress = 0.0f;

    private Rect[] m_rcToggle;

    private bool m_bFullScreen = false;
    private float m_fMusicVol = 50;
    private float m_fEffectVol = 50;

    private int m_iQualityLevel = -1;
    private int m_iPerfectQuality = -1;
    private int m_iTmpQuality = -1;
}
