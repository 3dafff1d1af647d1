/*
 * Draws the match overlay in Unity's immediate-mode GUI and holds its state between calls. Other
 * code sets room config, points, experience and round data, then calls a Show* method; _showStatus
 * picks the modal panel, resets its zoom-in and starts a one-second clock. OnGUI paints three
 * layers every event, once the skin bundle loaded from Start is ready: the top-left stage banner,
 * the fading point popup, and the full-screen mask with the current panel. Update advances only
 * the animations the current status uses. Result buttons go through OnBtnWin or OnBtnFailed, which
 * release the delayed-message lock and send the escape message two seconds later.
 */
using UnityEngine;

public class CompeteTipsDlg : MonoBehaviour
{

	/// <summary>
	/// The four ST_FINALn values must stay consecutive and in this order, because ShowWin computes
	/// the status as ST_FINAL1 + 1 - rank: rank 1 gives ST_FINAL1 (8) and rank 4 gives 8 + 1 - 4 =
	/// 5, which is ST_FINAL4.
	/// </summary>
	public enum SHOW_STATUS { ST_PRE_WAIT, ST_PRE_PASS, ST_PRE_FAILED, ST_FINAL_FAILED, ST_FINAL_LOW_WIN, ST_FINAL4, ST_FINAL3, ST_FINAL2, ST_FINAL1, ST_LAST_FINAL_WAIT, ST_FINAL_PASS };

	/// <summary>
	/// Until a Show* call sets it, this status is drawn only if the mask becomes visible for
	/// another reason, which happens when the little game is showing.
	/// </summary>
	private SHOW_STATUS m_eShowStatus = SHOW_STATUS.ST_FINAL_LOW_WIN;

	//----------------玩家经验调试参数-----------------------
	//[玩家经验调试]-------------
	private int[] STAGE_MIN_RANK = { 1, 2, 4, 8, 16, 32 };
	/// <summary>
	/// Icon positions in the stage strip, indexed by the position j at which a rank item's minRank
	/// is found in STAGE_MIN_RANK. Entries 3 to 5 get one icon and one number; entries 0 to 2 get a
	/// row of every non-zero award.
	/// </summary>
	private Vector2[] GOLD_TYPE_POS = {
		new Vector2(629, 64),
		new Vector2(629, 89),
		new Vector2(397, 112),
		new Vector2(295, 72),
		new Vector2(183, 72),
		new Vector2(79,72)
	};
	/// <summary>
	/// Number positions for the same stage index j as GOLD_TYPE_POS. The two arrays and
	/// STAGE_MIN_RANK must keep the same length.
	/// </summary>
	private Vector2[] GOLD_NUM_POS = {
		new Vector2(475, 68),
		new Vector2(475, 93),
		new Vector2(475, 116),
		new Vector2(327, 76),
		new Vector2(215, 76),
		new Vector2(111, 76)
	};
	/// <summary>
	/// Start point of the stage animation, indexed by round - 1 in ShowFinalWait, which only reads
	/// it for rounds 1 to 4.
	/// </summary>
	private Vector2[] STAGE_ANI_POS = {
		new Vector2(25, 32),
		new Vector2(133, 32),
		new Vector2(237, 32),
		new Vector2(385, 32),
		new Vector2(480, 32)
	};

	/// <summary>
	/// SetExpChanging overwrites these level and progress values before a result panel is shown.
	/// </summary>
	private int m_iLevel = 27; //等级
	private int m_iCurExp = 400; //当前等级经验
	private int m_iTotalExp = 1000; //当前等级总的经验

	private int m_iProExp = 500; //进度条经验
	private int m_iProTotal = 1000; //进度条总的

	private int m_iExpToAdd = 1500; //奖励经验
	/// <summary>
	/// Not a constant: _drawExpBar sets it to 240 on every call. Panels that compute their bar
	/// offset before that call therefore use 260 on the first draw.
	/// </summary>
	private float EXP_WIDTH = 260f; //进度条宽度
	private float EXP_HEIGHT = 44f; //进度条高度
	//[玩家经验调试]-------------
	private bool m_bShowMask = false;
	/// <summary>
	/// Controls the top-left banner only, set by ShowPreCompete or ShowFinalCompete and cleared by
	/// HideCompeteStep. Hide leaves it as it is.
	/// </summary>
	private bool m_bShowTips = false;
	/// <summary>
	/// 0 is the preliminary round, 1 to 3 are finals and 4 is the last final. Step 5, reachable in
	/// MD rooms, matches none of the banner branches.
	/// </summary>
	private int m_iCompeteStep = 0;
	private bool m_bShowPoint = false;
	private int m_iPoint = 0;
	/// <summary>
	/// Person counts shown in the final-round point popup. ShowPoint copies them from the matching
	/// circle config.
	/// </summary>
	private int m_iPointPlayerCount = -1;
	private int m_iPointNextCount = -1;
	/// <summary>
	/// Chooses the point popup background: 0 preliminary, 1 final, 2 last final. The initial -1
	/// draws no popup body.
	/// </summary>
	private int m_iPointBackIndex = -1;
	private int m_iGameCountInRound = -1;

	/// <summary>
	/// Shown only when above zero. Hide resets it to 0.
	/// </summary>
	private int m_iWaitTableCount = 0;

	private GUISkin m_pMainSkin;

	private int m_iRank = 0;
	/// <summary>
	/// Rank bracket found by ShowWin. It stays null when no bracket matches, and the award rows
	/// then draw nothing.
	/// </summary>
	private RegistConfig.RankItem m_pPrizeItem;

	private GUIAnimation m_aniStage = new GUIAnimation();
	private GUIAnimation m_ani1ST1 = new GUIAnimation();
	private GUIAnimation m_ani1ST2 = new GUIAnimation();
	private GUIAnimation m_ani2ND = new GUIAnimation();

	/// <summary>
	/// Round number last accepted by ShowFinalWait. ShowPreWaiting resets it to 0, and _drawStage
	/// plays the stage animation only for 1 to 4.
	/// </summary>
	private int m_iCurCircle = 0;

	/// <summary>
	/// Players in this round and players advancing, shown on the final-pass panel.
	/// </summary>
	private int m_iCurCount = 0;
	private int m_iNextCount = 0;

	private bool m_bInited = false;
	private bool m_bConfigInited = false;

	private RegistConfig m_cAllConfig = null;

	/// <summary>
	/// MD rooms shift the step and round numbers up by one, drop the last stage entry and move the
	/// stage strip left.
	/// </summary>
	private bool m_bMDRoom = false;

	/// <summary>
	/// Above zero, the final-failed panel offers revive and return buttons instead of a single OK.
	/// </summary>
	private int m_iCanSignupAgain = 0;

	/// <summary>
	/// Set once the revive offer expires or has been used, so that it cannot be sent twice.
	/// </summary>
	private bool m_bDisableSignup = false;

	private FontRender m_fontBig;

	/// <summary>
	/// Single instance reached through Instance(). Start overwrites it, so a second component
	/// replaces the first and only a log line records it.
	/// </summary>
	private static CompeteTipsDlg m_pSelf = null;
	/// <summary>
	/// Runs 4 seconds after ShowPoint through Invoke. Clearing the flag starts the popup's fade-out
	/// in OnGUI.
	/// </summary>
	void OnPointEnd()
	{
		m_bShowPoint = false;
	}
	/// <summary>
	/// Nothing is drawn until OnSkinLoaded has stored the skin, because OnGUI returns early while
	/// m_pMainSkin is null.
	/// </summary>
	void Start()
	{
		if (m_pSelf != null)
		{
			Logger.Log("CompeteTipsDlg should not be initialised multi times.");
		}
		m_pSelf = this;
		ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath("compete_skin"), null, OnSkinLoaded);

		m_fontBig = FontManager.Instance().CreateOrRetrieveFontRender("simhei", 20, FontStyle.Bold, TextAnchor.MiddleCenter, new Color(0.7f, 0, 0, 1));
	}
	public void SetWaitTableCount(int count)
	{
		m_iWaitTableCount = count;
	}
	/// <summary>
	/// A null config leaves m_bConfigInited as it was; it does not reset it. Methods that read
	/// m_listCircle or m_listRank assume a non-null config has been set.
	/// </summary>
	public void SetRoomConfig(RegistConfig config)
	{
		m_cAllConfig = config;
		if (m_cAllConfig != null)
		{
			m_bConfigInited = true;
			m_bMDRoom = m_cAllConfig.registerFeeType == RegistConfig.AWARD_TYPE.TYPE_MD;
		}
	}
	public static CompeteTipsDlg Instance()
	{
		return m_pSelf;
	}
	/// <summary>
	/// Both the skin and a room config must be ready.
	/// </summary>
	public bool IsInited()
	{
		return m_bInited && m_bConfigInited;
	}
	/// <summary>
	/// Returns true on every path, including the two error codes and a second load. The skin is
	/// instantiated from the bundle's main asset, and each animation reads its frames from that
	/// copy. If any step throws, m_bInited stays false.
	/// </summary>
	bool OnSkinLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		if (res.m_bIsError)
		{
			MessageBox.Instance().ShowCommonError("0x100000");
			return true;
		}
		if (m_pMainSkin != null)
		{
			Logger.Log("this is weird, m_pMainSkin should be null.");
			return true;
		}
		try
		{
			m_pMainSkin = (GUISkin)Instantiate(res.assetBundle.mainAsset);
			//---START COMPETE STAGE
			m_aniStage.Init("stage", m_pMainSkin, "COMPETE_STAGE_ANI", 11, 1, 0.14285715f);
			//---END COMPETE STAGE
			//---START
			m_ani1ST1.Init("1st1", m_pMainSkin, "COMPETEINFO_ANI_1ST", 8, 1, 0.16666667f);
			m_ani1ST2.Init("1st2", m_pMainSkin, "COMPETEINFO_ANI_1ST2", 18, 1, 0.1f);
			m_ani2ND.Init("2nd", m_pMainSkin, "COMPETEINFO_ANI_2ND", 7, 1, 0.16666667f);
			//---END

			m_bInited = true;
			return true;
		}
		catch
		{
			MessageBox.Instance().ShowCommonError("0x100001");
			return true;
		}
	}
	/// <summary>
	/// Animations of panels not currently shown are not advanced. The stage animation runs only in
	/// the waiting and final-pass statuses that draw the stage strip.
	/// </summary>
	void Update()
	{
		switch (m_eShowStatus)
		{
			case SHOW_STATUS.ST_FINAL1:
				{
					//---START
					if (m_ani1ST1.IsInited())
					{
						m_ani1ST1.Update();
					}
					if (m_ani1ST2.IsInited())
					{
						m_ani1ST2.Update();
					}
					//---END
					break;
				}
			case SHOW_STATUS.ST_FINAL2:
				{
					//---START
					if (m_ani2ND.IsInited())
					{
						m_ani2ND.Update();
					}
					//---END
					break;
				}
			case SHOW_STATUS.ST_PRE_WAIT:
			case SHOW_STATUS.ST_LAST_FINAL_WAIT:
			case SHOW_STATUS.ST_FINAL_PASS:
				{
					//---START MATCH STAGE ANI
					if (m_aniStage.IsInited())
					{
						m_aniStage.Update();
					}
					//---END MATCH STAGE ANI
					break;
				}
		}
	}
	//---START NEW STYLE
	public void SetEnergyAward(int iSecondMoney, int iYBNum, int iFirstMoney, int iDressID, uint iDressTM)
	{
	}
	/// <summary>
	/// The same m_iPoint is written by ShowPoint and read by both the banner and the point popup.
	/// </summary>
	public void SetSTPoint(int point)
	{
		m_iPoint = point;
	}
	//---END NEW STYLE
	public void SetGamesInRound(int games)
	{
		m_iGameCountInRound = games;
	}
	/// <summary>
	/// The owned skin replaces the current one and is put back at the end, so other OnGUI code
	/// keeps its own styles. Painting order is banner, point popup, then mask, which places the
	/// mask on top within this script.
	/// </summary>
	void OnGUI()
	{
		if (m_pMainSkin == null)
		{
			return;
		}
		GUISkin bakSkin = GUI.skin;
		GUI.skin = m_pMainSkin;
		//---START
		if (m_bShowTips)
		{
			// Steps 1 to 3 draw the generic final label and then a numbered style: step 1 uses
			// "COMPETEUI_ST_FINAL2", step 3 uses "COMPETEUI_ST_FINAL4".
			GUI.depth = 99;
			GUI.BeginGroup(StandardUtil.MakeRect(25, 15, 195, 61), string.Empty);
			GUI.Label(StandardUtil.MakeRect(0, 0, 195, 41), string.Empty, "COMPETEUI_BACK");
			if (m_iCompeteStep == 0)
			{
				GUI.Label(StandardUtil.MakeRect(0, 0, 195, 41), string.Empty, "COMPETEUI_ST_PREV");
			}
			else if (m_iCompeteStep == 4)
			{
				GUI.Label(StandardUtil.MakeRect(0, 0, 195, 41), string.Empty, "COMPETEUI_ST_LASTFINAL");
			}
			else if (m_iCompeteStep > 0 && m_iCompeteStep < 4)
			{
				GUI.Label(StandardUtil.MakeRect(0, 0, 195, 41), string.Empty, "COMPETEUI_ST_FINAL");
				GUI.Label(StandardUtil.MakeRect(0, 0, 195, 41), string.Empty, "COMPETEUI_ST_FINAL" + (m_iCompeteStep + 1));
			}
			GUI.EndGroup();
			// In finals with both values positive, points and games in the round sit side by side.
			// Otherwise a positive point count is drawn alone, shifted right to x 61.
			if (m_iCompeteStep > 0 && m_iCompeteStep <= 4 && m_iPoint > 0 && m_iGameCountInRound > 0)
			{
				GUI.BeginGroup(StandardUtil.MakeRect(31, 58, 123, 18), string.Empty);
				GUI.Label(StandardUtil.MakeRect(0, 0, 123, 18), string.Empty, "COMPETEUI_ST_POINT");
				StandardUtil.DrawNumWithSingleStyleName(m_iPoint, StandardUtil.MakeRect(56, 3, 36, 13), "COMPETEUI_ST_POINT_NUM", 0, -1);
				GUI.EndGroup();

				GUI.BeginGroup(StandardUtil.MakeRect(157, 58, 57, 18), string.Empty);
				GUI.Label(StandardUtil.MakeRect(0, 0, 57, 18), string.Empty, "COMPETEUI_ST_GAMES");
				StandardUtil.DrawNumWithSingleStyleName(m_iGameCountInRound, StandardUtil.MakeRect(17, 3, 20, 13), "COMPETEUI_ST_POINT_NUM", 0, -1);
				GUI.EndGroup();
			}
			else if (m_iPoint > 0)
			{
				GUI.BeginGroup(StandardUtil.MakeRect(61, 58, 123, 18), string.Empty);
				GUI.Label(StandardUtil.MakeRect(0, 0, 123, 18), string.Empty, "COMPETEUI_ST_POINT");
				StandardUtil.DrawNumWithSingleStyleName(m_iPoint, StandardUtil.MakeRect(56, 3, 36, 13), "COMPETEUI_ST_POINT_NUM", 0, -1);
				GUI.EndGroup();
			}
			if (m_iCompeteStep == 0)
			{
				if (m_bMDRoom)
				{
					GUI.Label(StandardUtil.MakeRect(808, 65, 153, 18), string.Empty, "COMPETEUI_ST_PREV3");
				}
				else
				{
					GUI.Label(StandardUtil.MakeRect(808, 65, 153, 18), string.Empty, "COMPETEUI_ST_PREV2");
				}
			}
			else if(m_iCompeteStep>0 && m_iCompeteStep<4)
			{
				GUI.Label(StandardUtil.MakeRect(808, 65, 153, 18), string.Empty, "COMPETEUI_FINAL_INFO");
			}
			else if (m_iCompeteStep == 4)
			{
				GUI.Label(StandardUtil.MakeRect(808, 65, 153, 18), string.Empty, "COMPETEUI_LASTFINAL_INFO");
			}
		}
		//---END
		if (m_bShowPoint || m_fAlphaCount > 0)
		{
			// Fade step: at most one step every 0.03 s, up while showing and down after
			// OnPointEnd, between 0 and 20. Alpha is count / 20, so count 10 draws at 0.5. While
			// showing, the box also slides up by (20 - count) * 5 px: it starts 100 px low and
			// settles 25 px above centre.
			if (Time.time - m_fLastAlphaTM >= 0.03)
			{
				if (m_fAlphaCount < MAX_ALPHA_COUNT && m_bShowPoint)
				{
					m_fAlphaCount++;
				}
				else if (!m_bShowPoint)
				{
					m_fAlphaCount--;
				}
				m_fLastAlphaTM = Time.time;
			}
			Color bakColor = GUI.color;
			GUI.color = new Color(1, 1, 1, m_fAlphaCount/MAX_ALPHA_COUNT);
			Rect rect;
			if (m_bShowPoint)
			{
				rect = new Rect((Screen.width - 416) / 2, (Screen.height - 100) / 2 - 25 + (MAX_ALPHA_COUNT - m_fAlphaCount)*5, 416, 100);
			}
			else
			{
				rect = new Rect((Screen.width - 416) / 2, (Screen.height - 100) / 2 - 25, 416, 100);
			}
			// Index -1 paints nothing but still applies the alpha handling above.
			if (m_iPointBackIndex == 0)
			{
				_drawPrePoint(rect);
			}
			else if (m_iPointBackIndex == 1)
			{
				_drawFinalPoint(rect);
			}
			else if (m_iPointBackIndex == 2)
			{
				_drawLastFinalPoint(rect);
			}
			GUI.color = bakColor;
			// Set after drawing, so it takes effect on the next event.
			GUI.depth = 25;
		}
		//---START 5
		if (m_bShowMask || LittleGameLogic.Instance().IsVisible())
		{
			// The mask also appears while the little game is visible, even with m_bShowMask false.
			// The empty-style full-screen button comes last, so it catches clicks the panel
			// controls did not take and they do not pass to the GUI below.
			GUI.depth = 25;
			GUI.Label(StandardUtil.MakeRect(0, 0, Screen.width, Screen.height), string.Empty, "COMPETEINFO_MASK");
			_drawMask();
			GUI.Button(StandardUtil.MakeRect(0, 0, Screen.width, Screen.height), string.Empty, new GUIStyle());
		}
		//---END 5
		GUI.skin = bakSkin;
	}
	/// <summary>
	/// The point number is omitted when it is 0 or below.
	/// </summary>
	void _drawPrePoint(Rect rect)
	{
		//---START NEW STYLE
		GUI.BeginGroup(rect, string.Empty, "COMPETEUI_POINT_BACK1");
		if (m_iPoint > 0)
		{
            StandardUtil.DrawNumWithSingleStyleName(m_iPoint, StandardUtil.MakeRect(184, 51, 123, 40), "COMPETEUI_POINT_NUM2", 0, -1);
		}
		GUI.EndGroup();
		//---END NEW STYLE
	}
	/// <summary>
	/// Each of the four numbers is skipped when it is not positive, so the unset defaults of -1
	/// leave gaps on the background.
	/// </summary>
	void _drawFinalPoint(Rect rect)
	{
		//---START NEW STYLE
		GUI.BeginGroup(rect, string.Empty, "COMPETEUI_POINT_BACK2");
		if (m_iGameCountInRound > 0)
		{
			StandardUtil.DrawNumWithSingleStyleName(m_iGameCountInRound, StandardUtil.MakeRect(344, 10, 38, 38), "COMPETEUI_POINT_NUM", 0, -1);
		}
		if (m_iPointPlayerCount > 0)
		{
            StandardUtil.DrawNumWithSingleStyleName(m_iPointPlayerCount, StandardUtil.MakeRect(136, 11, 59, 37), "COMPETEUI_POINT_NUM", 0, -1);
		}
		if (m_iPointNextCount > 0)
		{
            StandardUtil.DrawNumWithSingleStyleName(m_iPointNextCount, StandardUtil.MakeRect(237, 11, 70, 37), "COMPETEUI_POINT_NUM", 0, -1);
		}
		if (m_iPoint > 0)
		{
            StandardUtil.DrawNumWithSingleStyleName(m_iPoint, StandardUtil.MakeRect(184, 53, 123, 40), "COMPETEUI_POINT_NUM2", 0, -1);
		}
		GUI.EndGroup();
		//---END NEW STYLE
	}
	void _drawLastFinalPoint(Rect rect)
	{
		//---START NEW STYLE
		GUI.BeginGroup(rect, string.Empty, "COMPETEUI_POINT_BACK3");
		if (m_iGameCountInRound > 0)
		{
            StandardUtil.DrawNumWithSingleStyleName(m_iGameCountInRound, StandardUtil.MakeRect(282, 9, 38, 38), "COMPETEUI_POINT_NUM", 0, -1);
		}
		if (m_iPoint > 0)
		{
            StandardUtil.DrawNumWithSingleStyleName(m_iPoint, StandardUtil.MakeRect(184, 53, 123, 40), "COMPETEUI_POINT_NUM2", 0, -1);
		}
		GUI.EndGroup();
		//---END NEW STYLE
	}
	/// <summary>
	/// Zoom steps shared by every panel. _showStatus resets the count to 0 and _drawMask raises it
	/// to 10.
	/// </summary>
	int m_iScaleCount = 0;
	const int MAX_SCALE_COUNT = 10;
	float m_fLastScaleTM;

	/// <summary>
	/// A float so that m_fAlphaCount / MAX_ALPHA_COUNT divides as float. _drawTime also uses it as
	/// a 20 px digit width.
	/// </summary>
	const float MAX_ALPHA_COUNT = 20f;
	float m_fAlphaCount;
	float m_fLastAlphaTM;
	/// <summary>
	/// Zoom advances one step per GUI event when at least 0.02 s has passed, so it takes 10 steps
	/// and at least 0.2 s. Panels scale with integer maths: at step 3 a 422 px panel is 422 * 3 /
	/// 10 = 126 px wide at x (422 - 126) / 2 = 148. Their controls appear only at step 10.
	/// </summary>
	void _drawMask()
	{
		if (Time.time - m_fLastScaleTM >= 0.02 && m_iScaleCount < MAX_SCALE_COUNT)
		{
			m_iScaleCount++;
			m_fLastScaleTM = Time.time;
		}
		switch (m_eShowStatus)
		{
			case SHOW_STATUS.ST_PRE_WAIT: _drawPreWaiting(); break;
			case SHOW_STATUS.ST_PRE_PASS: _drawPreWin(); break;
			case SHOW_STATUS.ST_PRE_FAILED: _drawPreFailed(); break;
			case SHOW_STATUS.ST_FINAL_FAILED: _drawFinalFailed(); break;
			case SHOW_STATUS.ST_FINAL_LOW_WIN: _drawFinalLowWin(); break;
				//----START
			case SHOW_STATUS.ST_FINAL4: _drawFinal4(); break;
			case SHOW_STATUS.ST_FINAL3: _drawFinal3(); break;
				//----END
			case SHOW_STATUS.ST_FINAL2: _drawFinal2(); break;
			case SHOW_STATUS.ST_FINAL1: _drawFinal1(); break;
			case SHOW_STATUS.ST_LAST_FINAL_WAIT:
				//---START MATCH STAGE ANI
				_drawLastFinalWait();
				//---END MATCH STAGE ANI
				break;
			case SHOW_STATUS.ST_FINAL_PASS:
				//---START MATCH STAGE ANI
				_drawFinalPass();
				//---END MATCH STAGE ANI
				break;
		}
	}

	/// <summary>
	/// While the little game is visible, only the waiting-table count is drawn, at a fixed spot.
	/// Otherwise the panel, the clock, the little-game entry and the stage strip appear after the
	/// zoom finishes. The strip moves 40 px further left when the config has prize_two_money.
	/// </summary>
	void _drawPreWaiting()
	{
		//---START 5+MATCH STAGE ANI
		Rect rect = new Rect((Screen.width - 422) / 2, (Screen.height - 226) / 2 - 80, 422, 306);
		if (!LittleGameLogic.Instance().IsVisible())
		{
			GUI.BeginGroup(rect, string.Empty);
			GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (226 - 226 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 226 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_PRE_WAIT");
			if (m_iScaleCount == MAX_SCALE_COUNT)
			{
				_drawTime(new Vector2(55, 200));
				_drawWaitTableCount(38, 236);
			}
			GUI.EndGroup();
			GUI.Label(StandardUtil.MakeRect((Screen.width - 98) / 2 - MAX_SCALE_COUNT, (Screen.height - 226) / 2 - 110, 98, 72), string.Empty, "COMPETEINFO_ANI_STAR");
			if (m_iScaleCount == MAX_SCALE_COUNT)
			{
				_drawEnterLittleGame(new Vector2((Screen.width - 607) / 2, rect.y + rect.height - 35));
				_drawStage(new Vector2((Screen.width - 422) / 2 - 20 - ((m_cAllConfig != null && m_cAllConfig.prize_two_money) ? 40 : 0), rect.y + rect.height + 30));
			}
		}
		else if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			_drawWaitTableCount(339, 569);
		}
		//---END 5+MATCH STAGE ANI
	}
	/// <summary>
	/// Rank number inside a 195 by 24 backing box, in group coordinates of the calling panel.
	/// </summary>
	void _drawFailedRank(float x, float y)
	{
		//---START 
		GUI.BeginGroup(StandardUtil.MakeRect(x, y, 195, 24), string.Empty, "COMPETEINFO_FAILED_BACK");
	    StandardUtil.DrawNumWithSingleStyleName(m_iRank, StandardUtil.MakeRect(142, 0, 31, 24), "COMPETEINFO_FAILED_NUM", 0, -1);
		GUI.EndGroup();
		//---END
	}
	/// <summary>
	/// The OK button stays disabled until _drawExpBar reports that the experience animation has
	/// finished. The panel has no other exit.
	/// </summary>
	void _drawPreFailed()
	{
		//---START 5
		float y = (Screen.height - 226) / 2 - 80;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 422) / 2, y, 422, 306), string.Empty);
		GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (226 - 226 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 226 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_PRE_FAILED");
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((422 - EXP_WIDTH) / 2, 235);
			GUI.enabled = bExpReady;
			if (GUI.Button(StandardUtil.MakeRect(137, 180, 89, 40), string.Empty, "COMPETEINFO_OK1"))
			{
				OnBtnFailed();
			}
			GUI.enabled = true;
			_drawFailedRank(73, 115);
			GUI.Label(StandardUtil.MakeRect(40, 148, 268, 24), string.Empty, "COMPETEINFO_TEXT_PREV");
		}
		GUI.EndGroup();
		if (bExpReady)
		{
			_drawDayEnergy(y + 235 + EXP_HEIGHT + 30);
		}
		//---END 5
	}
	/// <summary>
	/// curTime counts real seconds since _showStatus. In revive mode, return-to-lobby is always
	/// enabled, while revive is disabled once the 10 s offer lapses or has been used. Without
	/// revive, OK waits for the experience bar like other panels.
	/// </summary>
	void _drawFinalFailed()
	{
		//---START 5
		float y = (Screen.height - 226) / 2 - 80;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 422) / 2, y, 422, 306), string.Empty);
		GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (226 - 226 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 226 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_PRE_FAILED");
		int curTime = (int)(Time.realtimeSinceStartup - m_fRealTime);
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((422 - EXP_WIDTH) / 2, 235);
			if (m_iCanSignupAgain > 0)
			{
				// After MAX_SCALE_COUNT (10) real seconds from showing the panel, the revive offer
				// is withdrawn once; the return-to-lobby button stays. m_bDisableSignup keeps this
				// from repeating.
				if (curTime >= MAX_SCALE_COUNT && m_iCanSignupAgain > 0 && !m_bDisableSignup)
				{
					m_bDisableSignup = true;
				}
				if (GUI.Button(StandardUtil.MakeRect(77, 178, 106, 47), string.Empty, "COMPETEINFO_RETURN_LOBBY"))
				{
					OnBtnFailed();
				}
				GUI.enabled = !m_bDisableSignup;
				if (GUI.Button(StandardUtil.MakeRect(190, 178, 106, 47), string.Empty, "COMPETEINFO_REVIVE"))
				{
					// Only a confirmed dialog calls CheckSignupAgain. Cancel uses the null
					// callback and changes nothing.
					MessageBox.Instance().Show("您确定要消耗" + MainLogic.Instance().GetSignupAgainMoney() + "金币复活吗?", CheckSignupAgain, MessageBox.NullCallBack);
				}
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = bExpReady;
				if (GUI.Button(StandardUtil.MakeRect(137, 180, 89, 40), string.Empty, "COMPETEINFO_OK1"))
				{
					OnBtnFailed();
				}
				GUI.enabled = true;
			}
			_drawFailedRank(73, 115);
			GUI.Label(StandardUtil.MakeRect(42, 148, 262, 24), string.Empty, "COMPETEINFO_TEXT_FINAL");
		}
		GUI.EndGroup();
		//---START MATCH STAGE POINT
		if (m_iScaleCount == MAX_SCALE_COUNT && m_iCanSignupAgain > 0)
		{
			if (!m_bDisableSignup)
			{
				// Countdown text, for example 7 when 3 seconds have passed. It is hidden once
				// signup is disabled.
				FontRender.DrawText(StandardUtil.MakeRect(0, (Screen.height - 226) / 2 - 80 + 282, Screen.width, 20), (MAX_SCALE_COUNT - curTime) + " 秒后将取消复活资格!", m_fontBig);
			}

			GUI.Label(StandardUtil.MakeRect((Screen.width - 523) / 2, (Screen.height - 226) / 2 - 80 + 305, 523, 71), string.Empty, "COMPETEINFO_REVIVE_TIPS");
		}
		//---END MATCH STAGE POINT
		if (bExpReady)
		{
			_drawDayEnergy(y + 235 + EXP_HEIGHT + 118 - 84);
		}
		//---END 5
	}
	/// <summary>
	/// The flag is checked again because the offer may have expired while the dialog was open.
	/// Setting it afterwards makes a second confirmation do nothing, so only one revive message is
	/// sent per ShowFailed or ShowWin.
	/// </summary>
	void CheckSignupAgain()
	{
		if (!m_bDisableSignup)
		{
			MainLogic.Instance().SendSignupAgainMsg();
			MainLogic.Instance().AddSignupAgainCount();
			MainLogic.Instance().LockDelayMsg(false);
			m_bDisableSignup = true;
		}
	}
	/// <summary>
	/// No button is drawn here, so this panel stays until another Show* call or Hide replaces it.
	/// </summary>
	void _drawPreWin()
	{
		//---START 5
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 422) / 2, (Screen.height - 231) / 2 - 80, 422, 231), string.Empty);
		GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (231 - 231 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 231 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_PRE_PASS");
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			//---START MATCH POINT
			_drawTime(new Vector2(55, 203));
			//---END MATCH POINT
		}
		GUI.EndGroup();
		GUI.Label(StandardUtil.MakeRect((Screen.width - 98) / 2 - MAX_SCALE_COUNT, (Screen.height - 231) / 2 - 110, 98, 72), string.Empty, "COMPETEINFO_ANI_STAR");
		//---END 5
	}
	/// <summary>
	/// Same layout rules as _drawPreWaiting, with a 233 px tall background and slightly lower
	/// offsets.
	/// </summary>
	void _drawLastFinalWait()
	{
		//---START 5+MATCH STAGE ANI
		Rect rect = new Rect((Screen.width - 422) / 2, (Screen.height - 233) / 2 - 80, 422, 300);
		if (!LittleGameLogic.Instance().IsVisible())
		{
			GUI.BeginGroup(rect, string.Empty);
			GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (233 - 233 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 233 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_FINAL_WAIT");
			if (m_iScaleCount == MAX_SCALE_COUNT)
			{
				_drawTime(new Vector2(55, 205));
				_drawWaitTableCount(38, 243);
			}
			GUI.EndGroup();
			if (m_iScaleCount == MAX_SCALE_COUNT)
			{
				_drawEnterLittleGame(new Vector2((Screen.width - 607) / 2, rect.y + rect.height - 25));
				_drawStage(new Vector2((Screen.width - 422) / 2 - 20 - ((m_cAllConfig != null && m_cAllConfig.prize_two_money) ? 40 : 0), rect.y + rect.height + 30 + 5));
			}
		}
		else if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			_drawWaitTableCount(339, 569);
		}
		//---END 5+MATCH STAGE ANI
	}
	/// <summary>
	/// Rank number, award row and OK button. OK waits for the experience bar and then calls
	/// OnBtnWin.
	/// </summary>
	void _drawFinalLowWin()
	{
		//---START 5
		float y = (Screen.height - 347) / 2 - 80;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 422) / 2, y, 422, 492), string.Empty);
		GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (347 - 347 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 347 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_WIN_LOW");
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((422 - EXP_WIDTH) / 2, 325);
			StandardUtil.DrawNumWithSingleStyleName(m_iRank, StandardUtil.MakeRect(306, 192, 54, 23), "COMPETEINFO_NUM_RANK", 0, -1);
			GUI.enabled = bExpReady;
			if (GUI.Button(StandardUtil.MakeRect(178, 270, 89, 40), string.Empty, "COMPETEINFO_OK2"))
			{
				OnBtnWin();
			}
			GUI.enabled = true;
			_drawAwardType2(StandardUtil.MakeRect(190, 231, 72, 21));
		}
		GUI.EndGroup();
		if (bExpReady)
		{
			_drawDayEnergy(y + 325 + EXP_HEIGHT + 30);
		}
		//---END 5
	}
	/// <summary>
	/// Before closing, the OK button asks AssetUpdate for a screenshot tagged "win", as do the 3rd,
	/// 2nd and 1st place panels.
	/// </summary>
	void _drawFinal4()
	{
		//---START 5
		float y = (Screen.height - 387) / 2 - 80;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 431) / 2, y, 431, 532), string.Empty);
		GUI.Label(StandardUtil.MakeRect((431 - 431 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (387 - 387 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 431 * m_iScaleCount / MAX_SCALE_COUNT, 387 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_WIN_4FR");
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((431 - EXP_WIDTH) / 2, 355);
			GUI.enabled = bExpReady;
			if (GUI.Button(StandardUtil.MakeRect(165, 310, 89, 40), string.Empty, "COMPETEINFO_OK2"))
			{
				AssetUpdate.RequestPrintScreen("win");
				OnBtnWin();
			}
			GUI.enabled = true;
			_drawAwardType2(StandardUtil.MakeRect(180, 269, 72, 21));
		}
		GUI.EndGroup();
		if (bExpReady)
		{
			_drawDayEnergy(y + 355 + EXP_HEIGHT + 30);
		}
		//---END 5
	}
	/// <summary>
	/// Same layout as _drawFinal4, with the third-place background.
	/// </summary>
	void _drawFinal3()
	{
		//---START 5
		float y = (Screen.height - 387) / 2 - 80;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 431) / 2, y, 431, 532), string.Empty);
		GUI.Label(StandardUtil.MakeRect((431 - 431 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (387 - 387 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 431 * m_iScaleCount / MAX_SCALE_COUNT, 387 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_WIN_3RD");
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((431 - EXP_WIDTH) / 2, 355);
			GUI.enabled = bExpReady;
			if (GUI.Button(StandardUtil.MakeRect(165, 310, 89, 40), string.Empty, "COMPETEINFO_OK2"))
			{
				AssetUpdate.RequestPrintScreen("win");
				OnBtnWin();
			}
			GUI.enabled = true;
			_drawAwardType2(StandardUtil.MakeRect(180, 269, 72, 21));
		}
		GUI.EndGroup();
		if (bExpReady)
		{
			_drawDayEnergy(y + 355 + EXP_HEIGHT + 30);
		}
		//---END 5
	}
	/// <summary>
	/// Wider panel that uses the larger award row of _drawAwardType. Its experience bar is offset
	/// 15 px right of centre.
	/// </summary>
	void _drawFinal2()
	{
		//---START 5
		float y = (Screen.height - 410) / 2 - 80;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 580) / 2, y, 580, 585), string.Empty);
		GUI.Label(StandardUtil.MakeRect((580 - 580 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (410 - 410 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 580 * m_iScaleCount / MAX_SCALE_COUNT, 410 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_WIN_2ND");
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((580 - EXP_WIDTH) / 2 + 15, 370);
			GUI.enabled = bExpReady;
			if (GUI.Button(StandardUtil.MakeRect(258, 325, 89, 40), string.Empty, "COMPETEINFO_OK2"))
			{
				AssetUpdate.RequestPrintScreen("win");
				OnBtnWin();
			}
			GUI.enabled = true;
			_drawAwardType(StandardUtil.MakeRect(265, 281, 68, 20));
		}
		GUI.EndGroup();
		if (bExpReady)
		{
			_drawDayEnergy(y + 370 + EXP_HEIGHT + 30);
		}
		//---END 5
	}
	/// <summary>
	/// Awards are laid out left to right in the order MD, YB, money, match points, and zero counts
	/// are skipped. Each entry advances the cursor by its digit width + 1 and then by 53 for the
	/// icon. For example, MD 2 at 12 px of digits puts its icon at x + 13 and the next number at x
	/// + 66.
	/// </summary>
	void _drawAwardType(Rect num_rect)
	{
		if (m_pPrizeItem == null)
		{
			return;
		}
		int count = 0;
		float width = 0.0f;
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MD)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, num_rect, "COMPETEINFO_NUM12", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 3, 50, 29), string.Empty, "COMPETEINFO_AWARD_JZ");
			width += 53;
		}
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_YB)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(num_rect.x + width, num_rect.y, num_rect.width, num_rect.height), "COMPETEINFO_NUM12", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 3, 50, 29), string.Empty, "COMPETEINFO_AWARD_YB");
			width += 53;
		}
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MONEY)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(num_rect.x + width, num_rect.y, num_rect.width, num_rect.height), "COMPETEINFO_NUM12", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 3, 50, 29), string.Empty, "COMPETEINFO_AWARD_JB");
			width += 53;
		}
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MATCHPOINT)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(num_rect.x + width, num_rect.y, num_rect.width, num_rect.height), "COMPETEINFO_NUM12", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 3, 50, 29), string.Empty, "COMPETEINFO_AWARD_HL");
			width += 53;
		}
	}
	/// <summary>
	/// Smaller variant of _drawAwardType: the same order and skipping, with a 48 px step and 45 by
	/// 26 icons.
	/// </summary>
	void _drawAwardType2(Rect num_rect)
	{
		if (m_pPrizeItem == null)
		{
			return;
		}
		int count = 0;
		float width = 0.0f;
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MD)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, num_rect, "COMPETEINFO_NUM3", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 1, 45, 26), string.Empty, "COMPETEINFO_AWARD_JZ2");
			width += 48;
		}
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_YB)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(num_rect.x + width, num_rect.y, num_rect.width, num_rect.height), "COMPETEINFO_NUM3", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 3, 45, 26), string.Empty, "COMPETEINFO_AWARD_YB2");
			width += 48;
		}
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MONEY)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(num_rect.x + width, num_rect.y, num_rect.width, num_rect.height), "COMPETEINFO_NUM3", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y - 3, 45, 26), string.Empty, "COMPETEINFO_AWARD_JB2");
			width += 48;
		}
		if ((count = m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MATCHPOINT)) > 0)
		{
			width += 1 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(num_rect.x + width, num_rect.y, num_rect.width, num_rect.height), "COMPETEINFO_NUM3", -1, -1);
			GUI.Label(StandardUtil.MakeRect(num_rect.x + width, num_rect.y, 45, 26), string.Empty, "COMPETEINFO_AWARD_HL2");
			width += 48;
		}
	}
	/// <summary>
	/// Largest panel. It is raised 110 px instead of 80, and its 1st-place animations advance in
	/// Update.
	/// </summary>
	void _drawFinal1()
	{
		//---START 5
		float y = (Screen.height - 451) / 2 - 110;
		GUI.BeginGroup(StandardUtil.MakeRect((Screen.width - 481) / 2, y, 481, 566), string.Empty);
		GUI.Label(StandardUtil.MakeRect((481 - 481 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (451 - 451 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 481 * m_iScaleCount / MAX_SCALE_COUNT, 451 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_WIN_1ST");
		bool bExpReady = false;
		if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			bExpReady = _drawExpBar((481 - EXP_WIDTH) / 2 - 10, 410);
			GUI.enabled = bExpReady;
			if (GUI.Button(StandardUtil.MakeRect(187, 367, 89, 40), string.Empty, "COMPETEINFO_OK2"))
			{
				AssetUpdate.RequestPrintScreen("win");
				OnBtnWin();
			}
			GUI.enabled = true;
			_drawAwardType(StandardUtil.MakeRect(210, 321, 68, 20));
		}
		GUI.EndGroup();
		if (bExpReady)
		{
			_drawDayEnergy(y + 410 + EXP_HEIGHT + 30);
		}
		//---END 5
	}
	/// <summary>
	/// Shows the players in this round and those advancing, from ShowFinalWait, along with the
	/// clock and waiting tables. It hides the same way as _drawPreWaiting while the little game is
	/// visible.
	/// </summary>
	void _drawFinalPass()
	{
		//---START 5
		Rect rect = new Rect((Screen.width - 422) / 2, (Screen.height - 231) / 2 - 80, 422, 300);
		if (!LittleGameLogic.Instance().IsVisible())
		{
			GUI.BeginGroup(rect, string.Empty);
			GUI.Label(StandardUtil.MakeRect((422 - 422 * m_iScaleCount / MAX_SCALE_COUNT) / 2, (231 - 231 * m_iScaleCount / MAX_SCALE_COUNT) / 2, 422 * m_iScaleCount / MAX_SCALE_COUNT, 231 * m_iScaleCount / MAX_SCALE_COUNT), string.Empty, "COMPETEINFO_FINAL_PASS");
			if (m_iScaleCount == MAX_SCALE_COUNT)
			{
				StandardUtil.DrawNumWithSingleStyleName(m_iCurCount, StandardUtil.MakeRect(180, 157, 54, 23), "COMPETEINFO_NUM_RANK_LITTLE", 0, -1);
				StandardUtil.DrawNumWithSingleStyleName(m_iNextCount, StandardUtil.MakeRect(242, 157, 54, 23), "COMPETEINFO_NUM_RANK_LITTLE", 0, -1);
				//---START MATCH STAGE POINT
				_drawTime(new Vector2(55, 205));
				//---END MATCH STAGE POINT
				_drawWaitTableCount(38, 241);
			}
			GUI.EndGroup();
			if (m_iScaleCount == MAX_SCALE_COUNT)
			{
				_drawEnterLittleGame(new Vector2((Screen.width - 607) / 2, rect.y + rect.height - 30));
				_drawStage(new Vector2((Screen.width - 422) / 2 - 20 - ((m_cAllConfig != null && m_cAllConfig.prize_two_money) ? 40 : 0), rect.y + rect.height + 10 + 30));
			}
		}
		else if (m_iScaleCount == MAX_SCALE_COUNT)
		{
			_drawWaitTableCount(339, 569);
		}
		//---END 5+MATCH STAGE ANI
	}
	//---START EXP
	const float ADD_INTERVAL = 0.02f;
	/// <summary>
	/// Experience is added at most once per 0.02 s step. The shared energy value never goes above
	/// 150 after SetExpChanging.
	/// </summary>
	const int MAX_ENERGY_VALUE = 150;

	/// <summary>
	/// Level before the gain. CalcNeedEnergy and CalcEnergyGold read it.
	/// </summary>
	int m_iOldLevel = 0; //等级
	/// <summary>
	/// Running absolute experience during the animation. Level and progress are recomputed from it
	/// when the bar fills.
	/// </summary>
	int m_iProExpCurTotal = 0;

	float m_fExpAdded = 0;
	float m_fLastAdd = 0;
	/// <summary>
	/// Call this before a result panel is shown so that the bar animates from iCurExp. Progress
	/// starts at the old value, and m_fExpAdded is reset so the bar animates again. A negative
	/// energy value restarts at iExpAdded; otherwise the gain is added and capped, so 140 + 20
	/// gives 150.
	/// </summary>
	public void SetExpChanging(int iCurExp, int iExpAdded)
	{
		m_iLevel = BaseClientLogic.CalcLevelByExp(iCurExp);
		m_iOldLevel = m_iLevel;
		BaseClientLogic.CalcExpLeftAndTotal(iCurExp + iExpAdded, ref m_iCurExp, ref m_iTotalExp);
		BaseClientLogic.CalcExpLeftAndTotal(iCurExp, ref m_iProExp, ref m_iProTotal);

		m_iProExpCurTotal = iCurExp;

		m_fExpAdded = 0;
		m_iExpToAdd = iExpAdded;
		if (AppInfo.iEnergyValue < 0)
		{
			AppInfo.iEnergyValue = iExpAdded;
		}
		else
		{
			AppInfo.iEnergyValue += iExpAdded;
		}
		if (AppInfo.iEnergyValue > MAX_ENERGY_VALUE)
		{
			AppInfo.iEnergyValue = MAX_ENERGY_VALUE;
		}
	}
	/// <summary>
	/// Draws the level, "progress/total", the bar and the amount gained so far. Each step adds
	/// m_iExpToAdd / 40 and applies only the change in its integer part: 1500 gives 37.5 per step,
	/// so the steps add 37, then 38. Returns true once the full gain is shown, or at once when it
	/// is 0 or less.
	/// </summary>
	bool _drawExpBar(float x, float y)
	{
		GUI.BeginGroup(StandardUtil.MakeRect(x, y, EXP_WIDTH + 100, EXP_HEIGHT), string.Empty);
		GUI.Label(StandardUtil.MakeRect(0, 0, 150, 25), string.Empty, "COMPETEINFO_EXP_BACK");
		StandardUtil.DrawNumWithSingleStyleName(m_iLevel, StandardUtil.MakeRect(53, 3, 53, 20), "COMPETEINFO_EXP_NUM2", -1, -1);
		float width = StandardUtil.DrawNumWithSingleStyleName(m_iProExp, StandardUtil.MakeRect(150, 6, 26, 16), "COMPETEINFO_EXP_NUM2", -1, -1);
		// 150 - 150 + 5 is simply 5, the slash's top inside the group.
		GUI.Label(StandardUtil.MakeRect(150 + width, 150 - 150 + 5, 12, 17), string.Empty, "COMPETEINFO_EXP_SPLASH");

		width = StandardUtil.DrawNumWithSingleStyleName(m_iProTotal, StandardUtil.MakeRect(150 + width + 12, 150 - 150 + 6, 26, 16), "COMPETEINFO_EXP_NUM2", -1, -1);

		EXP_WIDTH = 240;
		bool bExpReady = false;
		if (m_fExpAdded < m_iExpToAdd && m_iScaleCount >= MAX_SCALE_COUNT)
		{
			bExpReady = false;
			float curTime = Time.time;
			if (curTime - m_fLastAdd > ADD_INTERVAL)
			{
				m_fLastAdd = curTime;
				int iLastExpAdded = (int)m_fExpAdded;
				m_fExpAdded += m_iExpToAdd / 40.0f;
				if (m_fExpAdded > m_iExpToAdd)
				{
					m_fExpAdded = m_iExpToAdd;
				}
				m_iProExp += (int)m_fExpAdded - iLastExpAdded;
				m_iProExpCurTotal += (int)m_fExpAdded - iLastExpAdded;
				// Crossing the level total takes both level and progress from the running total,
				// so the bar wraps to the new level instead of overflowing.
				if (m_iProExp >= m_iProTotal)
				{
					m_iLevel = BaseClientLogic.CalcLevelByExp(m_iProExpCurTotal);
					BaseClientLogic.CalcExpLeftAndTotal(m_iProExpCurTotal, ref m_iProExp, ref m_iProTotal);
				}
			}
		}
		else
		{
			bExpReady = true;
		}
		// With EXP_WIDTH 240 this is (240 - 183) / 2 = 28.5, which centres the 112 px bar together
		// with its bracketed gain text.
		float expWidth = (EXP_WIDTH - 112 - 39 - 21 - 11) / 2; //前后文本距离
		float fProgress = (float)m_iProExp / (float)m_iProTotal;
		if (fProgress > 1.0f)
		{
			fProgress = 1.0f;
		}
		GUI.Label(StandardUtil.MakeRect(expWidth, 30, 112, 12), string.Empty, "COMPETEINFO_EXP_BAR_BACK");
		// A clipping group as wide as progress * 112 shows only that part of the full bar image. A
		// progress of 0.5 reveals 56 px.
		GUI.BeginGroup(StandardUtil.MakeRect(expWidth, 30, fProgress * 112, 12), string.Empty);
		GUI.Label(StandardUtil.MakeRect(0, 0, 112, 12), string.Empty, "COMPETEINFO_EXP_BAR");
		GUI.EndGroup();

		GUI.Label(StandardUtil.MakeRect(expWidth + 112 + 2, 27, 21, 17), string.Empty, "COMPETEINFO_EXP_LEFT");
		width = StandardUtil.DrawNumWithSingleStyleName((int)m_fExpAdded, StandardUtil.MakeRect(expWidth + 112 + 2 + 21, 27, 26, 16), "COMPETEINFO_EXP_NUM2", -1, -1);
		GUI.Label(StandardUtil.MakeRect(expWidth + 112 + 2 + 21 - 10 + width, 27, 21, 17), string.Empty, "COMPETEINFO_EXP_RIGHT");

		GUI.EndGroup();
		return bExpReady;
	}
	/// <summary>
	/// Tiers by pre-gain level: 1 to 3 give 30, 4 to 5 give 50, 6 to 10 give 200. Any other level,
	/// including 0 before SetExpChanging, gives 0.
	/// </summary>
	int CalcNeedEnergy()
	{
		if (m_iOldLevel > 0 && m_iOldLevel <= 3)
		{
			return 30;
		}
		else if (m_iOldLevel > 3 && m_iOldLevel <= 5)
		{
			return 50;
		}
		else if (m_iOldLevel > 5 && m_iOldLevel <= 10)
		{
			return 200;
		}
		return 0;
	}
	/// <summary>
	/// Same level tiers as CalcNeedEnergy, returning 20, 30 and 50, with 0 outside 1 to 10.
	/// </summary>
	int CalcEnergyGold()
	{
		if (m_iOldLevel > 0 && m_iOldLevel <= 3)
		{
			return 20;
		}
		else if (m_iOldLevel > 3 && m_iOldLevel <= 5)
		{
			return 30;
		}
		else if (m_iOldLevel > 5 && m_iOldLevel <= 10)
		{
			return 50;
		}
		return 0;
	}
	public void SetBuffA0(int iBuffA0)
	{
	}
	void _drawDayEnergy(float y)
	{
	}
	/// <summary>
	/// Hides the mask and releases the delayed-message lock at once. Leaving the match waits for
	/// the 2-second close timer.
	/// </summary>
	void OnBtnFailed()
	{
		m_bShowMask = false;
		MainLogic.Instance().LockDelayMsg(false);
		SetCloseTimer(2);
	}
	/// <summary>
	/// Same sequence as OnBtnFailed, used by the win panels.
	/// </summary>
	void OnBtnWin()
	{
		m_bShowMask = false;
		MainLogic.Instance().LockDelayMsg(false);
		SetCloseTimer(2);
	}
	public bool IsInvokeCloseTimer()
	{
		return IsInvoking("_delayClose");
	}
	/// <summary>
	/// Any pending close is cancelled first, so only one close is ever scheduled and it fires i
	/// seconds after the latest call.
	/// </summary>
	public void SetCloseTimer(int i)
	{
		Logger.Log("_delayClose");
		if (IsInvoking("_delayClose"))
			CancelInvoke("_delayClose");
		Invoke("_delayClose", i);
	}
	public void KillCloseTimer()
	{
		Logger.Log("_delayClose");
		if (IsInvoking("_delayClose"))
			CancelInvoke("_delayClose");
	}
	/// <summary>
	/// Sends the escape message with argument 1 when the close timer fires.
	/// </summary>
	void _delayClose()
	{
		Logger.Log("_delayClose");
		MainLogic.Instance().SendEscapeMsg(1);
	}
	/// <summary>
	/// Each status change restarts the zoom and locks delayed messages until OnTimer or a button
	/// unlocks them. The clock is computed at once so the first frame shows the right time.
	/// m_fRealTime marks the start of the revive countdown.
	/// </summary>
	void _showStatus(SHOW_STATUS st)
	{
		m_fLastScaleTM = Time.time;
		m_iScaleCount = 0;

		m_bNeedUnLock = true;
		MainLogic.Instance().LockDelayMsg(true);

		m_bShowMask = true;
		m_eShowStatus = st;
		//---START TIMER
		if (IsInvoking("OnTimer"))
		{
			CancelInvoke("OnTimer");
		}
		InvokeRepeating("OnTimer", 1, 1);
		// The counter starts at 0 again for each status change, so the lock lasts three timer
		// ticks (about three seconds) from the latest status change.
		m_iTimeElapsed = 0;
		m_fRealTime = Time.realtimeSinceStartup;
		_calcTime();
		//---END TIMER
	}
	//---START COMPETE STEP
	private void _calcTime()
	{
		// Whole real-time seconds since the match start, split into hours, minutes and seconds:
		// 3725 gives 1, 2, 5. A start time in the future shows as 0.
		int iTotalSecondsElapsed = (int)(Time.realtimeSinceStartup - MainLogic.Instance().GetCompeteStartTime());
		if (iTotalSecondsElapsed < 0)
		{
			iTotalSecondsElapsed = 0;
		}
		m_iHour = iTotalSecondsElapsed / 3600;
		m_iMinu = (iTotalSecondsElapsed - m_iHour * 3600) / 60;
		m_iSec = iTotalSecondsElapsed - m_iHour * 3600 - m_iMinu * 60;
	}
	/// <summary>
	/// Runs every second while a status is shown. On the third tick it releases the lock taken by
	/// _showStatus, once only.
	/// </summary>
	private void OnTimer()
	{
		m_iTimeElapsed++;
		if (m_iTimeElapsed >= 3 && m_bNeedUnLock)
		{
			m_bNeedUnLock = false;
			MainLogic.Instance().LockDelayMsg(false);
		}
		_calcTime();
	}
	public void HideCompeteStep()
	{
		m_bShowTips = false;
	}
	/// <summary>
	/// MD rooms shift the step up by one, so step 4 becomes 5. Steps outside 1 to 5 after the shift
	/// leave the banner unchanged.
	/// </summary>
	public void ShowFinalCompete(int iStep)
	{
		if (m_bMDRoom)
		{
			iStep++;
		}
		if (iStep >= 1 && iStep <= 5)
		{
			m_bShowTips = true;
			m_iCompeteStep = iStep;
		}
	}
	public void ShowPreCompete()
	{
		m_bShowTips = true;
		m_iCompeteStep = 0;
	}
	/// <summary>
	/// True from _showStatus until OnTimer has released the lock.
	/// </summary>
	bool m_bNeedUnLock = false;
	/// <summary>
	/// State 0 is the preliminary round. Any other state is looked up as a circle number in the
	/// config, which must already be set; final circles use background 2 and others use 1 with
	/// their person counts. An unmatched state updates point and circle but shows nothing. Each
	/// shown popup ends 4 seconds later.
	/// </summary>
	public void ShowPoint(int state, int circle, int point)
	{
		m_fAlphaCount = 0;
		m_fLastAlphaTM = Time.time;
		m_iPoint = point;
		m_iGameCountInRound = circle;
		if (state == 0)
		{
			m_iPointBackIndex = 0;
			m_bShowPoint = true;
			Invoke("OnPointEnd", 4);
		}
		else
		{
			for (int i = 0; i < m_cAllConfig.m_listCircle.Count; ++i)
			{
				if (m_cAllConfig.m_listCircle[i].circle == state)
				{
					if (m_cAllConfig.m_listCircle[i].bFinal)
					{
						m_iPointBackIndex = 2;
					}
					else
					{
						m_iPointPlayerCount = m_cAllConfig.m_listCircle[i].prePerson;
						m_iPointNextCount = m_cAllConfig.m_listCircle[i].nextPerson;
						m_iPointBackIndex = 1;
					}
					m_bShowPoint = true;
					Invoke("OnPointEnd", 4);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Resets the round so that the stage animation stays hidden in the preliminary waiting panel.
	/// </summary>
	public void ShowPreWaiting()
	{
		m_iCurCircle = 0;
		_showStatus(SHOW_STATUS.ST_PRE_WAIT);
	}
	public void ShowPrePass()
	{
		SoundController.Instance().PlayEffect("esound/effect/yiman", 1);
		_showStatus(SHOW_STATUS.ST_PRE_PASS);
	}
	/// <summary>
	/// Unknown rounds are ignored. A matched round restarts the stage animation at its slot, with
	/// MD rooms one slot further. A final round shows the last-final wait. Other rounds show final
	/// pass, except when that panel is already on screen, so its zoom and timer are not restarted.
	/// </summary>
	public void ShowFinalWait(int round)
	{
		for (int i = 0; i < m_cAllConfig.m_listCircle.Count; ++i)
		{
			if (m_cAllConfig.m_listCircle[i].circle == round)
			{
				m_iCurCircle = round;
				m_aniStage.Stop();
				if (m_bMDRoom)
				{
					round++;
				}
				if (round > 0 && round <= 4)
				{
					Vector2 pos = STAGE_ANI_POS[round - 1];
					m_aniStage.Start(pos, pos, 1, true, false, false);
				}
				if (m_cAllConfig.m_listCircle[i].bFinal)
				{
					_showStatus(SHOW_STATUS.ST_LAST_FINAL_WAIT);
				}
				else if (!m_bShowMask || m_eShowStatus != SHOW_STATUS.ST_FINAL_PASS)
				{
					m_iCurCount = m_cAllConfig.m_listCircle[i].prePerson;
					m_iNextCount = m_cAllConfig.m_listCircle[i].nextPerson;
					_showStatus(SHOW_STATUS.ST_FINAL_PASS);
				}
				break;
			}
		}
	}
	/// <summary>
	/// A negative rank is ignored. Any other rank always shows the final-failed panel with a fresh
	/// revive offer, through OnYuanbaoShowed so that the lose sound plays.
	/// </summary>
	public void ShowFailed(int rank, int canSignup)
	{
		if (rank < 0)
		{
			return;
		}
		m_iCanSignupAgain = canSignup;
		m_bDisableSignup = false;
		m_iRank = rank;
		OnYuanbaoShowed((int)SHOW_STATUS.ST_FINAL_FAILED);
	}
	/// <summary>
	/// Ranks 1 to 4 get their own panels and start the place animations; larger ranks use the
	/// low-win panel. A low win without any award is shown as a failure with a revive offer. A YB
	/// award first plays prize music and runs the emitter, which then calls OnYuanbaoShowed.
	/// </summary>
	public void ShowWin(int rank, int canSignup)
	{
		if (rank < 0)
		{
			return;
		}
		int state = -1;
		if (rank <= 4)
		{
			state = (int)SHOW_STATUS.ST_FINAL1 + 1 - rank;
			if (rank == 1)
			{
				m_ani1ST1.Start(new Vector2(136, 227), new Vector2(136, 227), 3, true, false, false);
				m_ani1ST2.Start(new Vector2(140, 55), new Vector2(140, 55), 1, true, false, false);
			}
			else if (rank == 2)
			{
				m_ani2ND.Start(new Vector2(163, 133), new Vector2(163, 133), 1, true, false, false);
			}
		}
		else
		{
			state = (int)SHOW_STATUS.ST_FINAL_LOW_WIN;
		}
		m_iRank = rank;
		int totalAward = 0;
		m_pPrizeItem = null;
		int index = 0;
		// A bracket matches when maxRank <= rank <= minRank, so an item with max 5 and min 8
		// covers rank 6. The first match wins, and its index is kept for the emitter call below.
		for (; index < m_cAllConfig.m_listRank.Count; ++index)
		{
			if (m_cAllConfig.m_listRank[index].maxRank <= rank && m_cAllConfig.m_listRank[index].minRank >= rank)
			{
				m_pPrizeItem = m_cAllConfig.m_listRank[index];
				totalAward = m_pPrizeItem.award + m_pPrizeItem.award2;
				break;
			}
		}
		if (state == (int)SHOW_STATUS.ST_FINAL_LOW_WIN && totalAward <= 0)
		{
			m_bDisableSignup = false;
			m_iCanSignupAgain = canSignup;
			state = (int)SHOW_STATUS.ST_FINAL_FAILED;
		}
		// totalAward is positive only when a bracket matched, so m_pPrizeItem is not null here.
		if (totalAward > 0 && m_pPrizeItem.GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_YB) > 0)
		{
			SoundController.Instance().PlayMusic("sound/prize", 1, MainLogic.Instance().OnBackgroundMusicPlayer);
			// The first argument drops by 10 per bracket position: index 0 passes 100 and index 2
			// passes 80.
			ObjectEmiter.instance.Emit(100 - index * MAX_SCALE_COUNT, OnYuanbaoShowed, state);
		}
		else
		{
			OnYuanbaoShowed(state);
		}
	}
	/// <summary>
	/// Plays the lose sound for the failed status and the win sound for every other status, then
	/// shows the panel.
	/// </summary>
	void OnYuanbaoShowed(int state)
	{
		if (state == (int)SHOW_STATUS.ST_FINAL_FAILED)
		{
			SoundController.Instance().PlayEffect("esound/effect/gameover_lose", 1);
		}
		else
		{
			SoundController.Instance().PlayEffect("esound/effect/gameover_win", 1);
		}
		_showStatus((SHOW_STATUS)state);
	}
	/// <summary>
	/// Clock values filled by _calcTime and read by _drawTime.
	/// </summary>
	private int m_iHour = 0;
	private int m_iMinu = 0;
	private int m_iSec = 0;

	/// <summary>
	/// Timer ticks since the last _showStatus, which unlocks delayed messages at 3.
	/// </summary>
	private int m_iTimeElapsed = 0;
	/// <summary>
	/// Real-time mark from _showStatus that the revive countdown measures from.
	/// </summary>
	private float m_fRealTime = 0;
	/// <summary>
	/// The enter button is disabled until the little game reports it is initialised. Clicking it
	/// shows the little game, which in turn hides the waiting panels.
	/// </summary>
	private void _drawEnterLittleGame(Vector2 v)
	{
		GUI.BeginGroup(StandardUtil.MakeRect(v.x, v.y, 607, 63), string.Empty);
		GUI.Label(StandardUtil.MakeRect(0, 14, 456, 28), string.Empty, "COMPETE_LG_TIPS");
		if (!LittleGameLogic.Instance().IsInited())
		{
			GUI.enabled = false;
		}
		if (GUI.Button(StandardUtil.MakeRect(460, 0, 126, 54), string.Empty, "COMPETE_LG_BTN"))
		{
			LittleGameLogic.Instance().Show(true);
		}
		GUI.enabled = true;
		GUI.EndGroup();
	}
	/// <summary>
	/// Hours, minutes and seconds are drawn into fixed 20 px slots on the clock background.
	/// </summary>
	private void _drawTime(Vector2 v)
	{
		GUI.BeginGroup(StandardUtil.MakeRect(v.x, v.y, 240, 17), string.Empty, "COMPETEINFO_TIME_BACK");

		StandardUtil.DrawNumWithSingleStyleName(m_iHour, StandardUtil.MakeRect(91, 1, MAX_ALPHA_COUNT, 15), "COMPETEINFO_TIME_NUM", 0, -1);
		StandardUtil.DrawNumWithSingleStyleName(m_iMinu, StandardUtil.MakeRect(146, 1, MAX_ALPHA_COUNT, 15), "COMPETEINFO_TIME_NUM", 0, -1);
		StandardUtil.DrawNumWithSingleStyleName(m_iSec, StandardUtil.MakeRect(196, 1, MAX_ALPHA_COUNT, 15), "COMPETEINFO_TIME_NUM", 0, -1);
		GUI.EndGroup();
	}
	//---END COMPETE STEP

	//---START MATCH STAGE ANI
	private void _drawStage(Vector2 v)
	{
		// The outer group starts 70 px up and left, so the stage animation can draw outside the
		// strip. In MD rooms the inner group starts 120 px further right while the background
		// label moves 120 px left. The left 120 px of the background are clipped away, and the
		// group as a whole moves 62 px left.
		Rect animPos = new Rect(v.x - 70, v.y - 70, 682, 205);
		if (m_bMDRoom)
		{
			animPos.x -= 62;
		}
		GUI.BeginGroup(animPos, string.Empty);
		if (m_iCurCircle > 0 && m_iCurCircle <= 4)
		{
			m_aniStage.OnGUI();
		}
		GUI.BeginGroup(StandardUtil.MakeRect(70 + (m_bMDRoom ? 120 : 0), 70, 422, 65), string.Empty);
		GUI.Label(StandardUtil.MakeRect(0 + (m_bMDRoom ? -120 : 0), 0, 422, 65), string.Empty, "COMPETE_STAGE_BACK");
		GUI.EndGroup();
		// Each rank item whose minRank equals a STAGE_MIN_RANK entry (the first five only in MD
		// rooms) fills stage slot j. For j above 2 a single icon appears, chosen in priority MD,
		// YB, money, with money's count shown even when zero. For lower j every non-zero award is
		// laid out with a 2 + digits + 32 step.
		for (int i = 0; i < m_cAllConfig.m_listRank.Count; ++i)
		{
			//在数据源中找出固定的配置rank
			for (int j = 0; j < STAGE_MIN_RANK.Length + (m_bMDRoom?-1:0); ++j)
			{
				if (m_cAllConfig.m_listRank[i].minRank == STAGE_MIN_RANK[j])
				{
					if (j > 2)
					{
						int count = 0;
						if ((count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MD)) > 0)
						{
							GUI.Label(StandardUtil.MakeRect(GOLD_TYPE_POS[j].x, GOLD_TYPE_POS[j].y + 3, 29, 24), string.Empty, "COMPETE_STAGE_DIAMOND");
						}
						else if ((count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_YB)) > 0)
						{
							GUI.Label(StandardUtil.MakeRect(GOLD_TYPE_POS[j].x, GOLD_TYPE_POS[j].y, 29, 24), string.Empty, "COMPETE_STAGE_YB");
						}
						else
						{
							count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MONEY);
							GUI.Label(StandardUtil.MakeRect(GOLD_TYPE_POS[j].x, GOLD_TYPE_POS[j].y + 5, 29, 24), string.Empty, "COMPETE_STAGE_GOLD");
						}
						StandardUtil.DrawNumWithSingleStyleName(count, new Rect(GOLD_NUM_POS[j].x, GOLD_NUM_POS[j].y, 64, 21), "COMPETE_STAGE_NUM", -1, -1);
					}
					else
					{
						int count = 0;
						float width = 0.0f;
						if ((count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MD)) > 0)
						{
							width += 2 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_NUM_POS[j].y, 64, 21), "COMPETE_STAGE_NUM", -1, -1);
							GUI.Label(StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_TYPE_POS[j].y + 3, 29, 24), string.Empty, "COMPETE_STAGE_DIAMOND");
							width += 32;
						}
						if ((count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_YB)) > 0)
						{
							width += 2 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_NUM_POS[j].y, 64, 21), "COMPETE_STAGE_NUM", -1, -1);
							GUI.Label(StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_TYPE_POS[j].y, 29, 24), string.Empty, "COMPETE_STAGE_YB");
							width += 32;
						}
						if ((count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MONEY)) > 0)
						{
							width += 2 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_NUM_POS[j].y, 64, 21), "COMPETE_STAGE_NUM", -1, -1);
							GUI.Label(StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_TYPE_POS[j].y, 29, 24), string.Empty, "COMPETE_STAGE_GOLD");
							width += 32;
						}
						if ((count = m_cAllConfig.m_listRank[i].GetAwardCount(RegistConfig.AWARD_TYPE.TYPE_MATCHPOINT)) > 0)
						{
							width += 2 + StandardUtil.DrawNumWithSingleStyleName(count, StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_NUM_POS[j].y, 64, 21), "COMPETE_STAGE_NUM", -1, -1);
							GUI.Label(StandardUtil.MakeRect(GOLD_NUM_POS[j].x + width, GOLD_TYPE_POS[j].y + 2, 29, 24), string.Empty, "COMPETE_STAGE_TASKPOINT");
							width += 32;
						}
					}
					break;
				}
			}
		}
		GUI.EndGroup();
	}
	//---END MATCH STAGE ANI

	//---START ADDED WAIT TABLE
	private void _drawWaitTableCount(float x, float y)
	{
		// Nothing is drawn until SetWaitTableCount gives a positive count.
		if (m_iWaitTableCount > 0)
		{
			GUI.BeginGroup(StandardUtil.MakeRect(x, y, 345, 27), string.Empty, "COMPETEINFO_WTC_BACK");
			StandardUtil.DrawNumWithSingleStyleName(m_iWaitTableCount, StandardUtil.MakeRect(80, 3, 43, 21), "COMPETEINFO_WTC_NUM", 0, -1);
			GUI.EndGroup();
		}
	}

	//---END ADDED WAIT TABLE
	//---END EXP
	public void Hide()
	{
		// The lock is released only when the mask was up, which matches the lock taken in
		// _showStatus. The close timer and the top-left banner are left untouched.
		if (m_bShowMask)
		{
			MainLogic.Instance().LockDelayMsg(false);
		}
		m_bShowMask = false;
		m_ani1ST1.Stop();
		m_ani1ST2.Stop();
		m_ani2ND.Stop();
		m_aniStage.Stop();
		if (IsInvoking("OnTimer"))
		{
			CancelInvoke("OnTimer");
		}
		if (LittleGameLogic.Instance().IsVisible())
		{
			LittleGameLogic.Instance().DelayHide();
		}
		m_iWaitTableCount = 0;
	}
}
