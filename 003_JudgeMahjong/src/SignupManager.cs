/*
 * Drives a tournament sign-up screen. It loads a GUI skin and two sound effects, connects to the
 * sign-up server, and shows the event title, the current sign-up count, the player-count range and
 * six rows of rank awards. When a countdown is requested, it plays a 3-2-1 countdown and then
 * hides its UI and locks delayed network messages. Update pumps the sign-up client and advances a
 * small state machine. OnGUI draws whatever the current state calls for. Setup runs in a fixed
 * order: OnPreAwake, then OnPostStart, then the LoadSkin coroutine, then the LookAtScreen
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class SignupManager : SignupManagerBase
{
	/// <summary>
	/// Set by OnGameAuthenOK; LookAtScreen keeps yielding until this becomes true.
	/// </summary>
	private bool bNetOk = false;
	/// <summary>
	/// Declaration order matters: OnGUI tests "_state &lt; State.BEGIN_COUNTDOWN" to decide whether
	/// the back, rule and workflow buttons appear, so only NONE and SHOW_TEXT show them.
	/// </summary>
	public enum State
	{
		NONE,
		SHOW_TEXT,
		BEGIN_COUNTDOWN,
		COUNTDOWN,
		END_COUNTDOWN,
	};

	private State _state;

	private bool m_bInited = false;
  bool m_bActivity;
  /// <summary>
  /// Animation frame index that alternates between 0 and 1; it selects which 26-pixel half of the
  /// 52-pixel "HD" image shows through its clipping group.
  /// </summary>
  private int m_iActivityCount;
  /// <summary>
  /// Time of the last frame flip; it advances by a fixed 0.2 s per flip instead of jumping to
  /// Time.time.
  /// </summary>
  float m_fActivityTM;
  RuleAndWorkFlowDlg m_cRuleDlg;

  /// <summary>
  /// Proxy settings are copied from stored preferences in OnPreAwake. They are public static so
  /// other code can read them without this instance.
  /// </summary>
  public static string m_strProxyIP = string.Empty;
  public static int m_iProxyPort = 0;            
  public static int m_iProxyType = 0 ;         
  public static string m_strProxyUserName = string.Empty;
  public static string m_strProxyPassword = string.Empty;


  /// <summary>
  /// Only the editor-only force-load button uses m_rcBtnForce. The other two rectangles get their x
  /// set against the screen width in OnPreAwake.
  /// </summary>
  private Rect m_rcBtnForce = new Rect(10, 10+100, 82, 37);
  private Rect m_rcBtnRule = new Rect(0, 10, 82, 37);
  private Rect m_rcBtnFlow = new Rect(0, 10 + 50, 82, 37);

  /// <summary>
  /// Pins the rule and flow rectangles 10 px from the right edge using the screen width at that
  /// moment (82 px wide, so x = width - 92).
  /// </summary>
  public override void OnPreAwake()
  {
    m_strProxyIP = PlayerPrefsRW.GetProxyIP();
    m_iProxyPort = PlayerPrefsRW.GetProxyPort();
    m_iProxyType = PlayerPrefsRW.GetProxyType();
    m_strProxyUserName = PlayerPrefsRW.GetProxyUserName();
    m_strProxyPassword = PlayerPrefsRW.GetProxyPassword();

    m_rcBtnRule.x = Screen.width - 82 - 10;
    m_rcBtnFlow.x = Screen.width - 82 - 10;
  }

	/// <summary>
	/// Replaced in OnPostStart by a copy of the config's rank list. OnGUI indexes entries 0 to 5,
	/// so that list must hold at least six items.
	/// </summary>
	RegistConfig.RankItem[] _rankItems = new RegistConfig.RankItem[6];
  public override void OnPostStart()
  {
    _rankItems = m_curCompeteConfig.m_listRank.ToArray();
    // Requires m_curCompeteConfig to be set before this runs, since its rank list is read on the
    // line above.
    StartCoroutine("LoadSkin");
  }
	/// <summary>
	/// Each asset is awaited by yielding one frame at a time. Only after the skin and both sounds
	/// are ready does it mark the screen initialised and start the network step.
	/// </summary>
	IEnumerator  LoadSkin()
	{
		IResource res = ResourceManager.Instance().LoadAssets("mj_lobby/constobject/skin", 0);
		while (!res.m_bIsLoaded)
		{
			yield return 0;
		}
		if (res.m_bIsError)
		{
			// A failed skin load shows an error code and stops here, so m_bInited stays false and
			// OnGUI never draws anything.
			MessageBox.Instance().ShowCommonError("0x100111");
			yield break;
		}
		guiSkin = (GUISkin)res.assetBundle.mainAsset;
		res.m_bCached = true;
		while (guiSkin == null)
		{
			yield return 0;
		}
		// Each sound is loaded and then polled until ready, so the countdown and greeting effects
		// can play without delay later.
		SoundController.Instance().LoadSound("esound/effect/lobby_talk", 1, true,false);
		while (!SoundController.Instance().IsEffectLoaded("esound/effect/lobby_talk",false))
		{
			yield return 0;
		}
		SoundController.Instance().LoadSound("esound/effect/jin_ru", 1, true , false);
		while (!SoundController.Instance().IsEffectLoaded("esound/effect/jin_ru",false))
		{
			yield return 0;
		}

		m_cRuleDlg = RuleAndWorkFlowDlg.Instance();
		// Depth 21 keeps the rule dialog apart from this screen's GUI depth of 22; LoadNextLevel
		// later pushes it to -1.
		m_cRuleDlg.SetDepth(21);

		m_bInited = true;
		StartCoroutine("LookAtScreen");
	}

	int _count;
	float _timer;
	/// <summary>
	/// Each frame: pump the sign-up client, run the state action, then step the two-frame
	/// animation.
	/// </summary>
	private void Update()
	{
		if (m_signupClient != null)
		{
			m_signupClient.Update();
		}

    // Only BEGIN_COUNTDOWN and COUNTDOWN do work per frame; the other states are handled by OnGUI
    // or are idle.
    switch (_state)
		{
			case State.NONE:
				break;
			case State.SHOW_TEXT:
				break;
			case State.BEGIN_COUNTDOWN:
				BeginCountDown();
				break;
			case State.COUNTDOWN:
				CountDown();
				break;
			case State.END_COUNTDOWN:
				break;
		}

    // Flips the frame index at most once per frame. After a long gap it catches up one 0.2 s step
    // per frame rather than all at once.
    if (Time.time - m_fActivityTM > 0.2f)
    {
      m_fActivityTM += 0.2f;
      if (m_iActivityCount < 1)
        m_iActivityCount++;
      else
        m_iActivityCount = 0;
    }
	}


  public bool IsInit()
  {
    return m_bInited;
  }

  /// <summary>
  /// Reports true once LoadNextLevel has hidden the UI.
  /// </summary>
  public bool IsConnectGameOK()
  {
    return !m_bShowUI;
  }

	private void ChangeToText()
	{
		_state = State.SHOW_TEXT;
	}

	public GUISkin guiSkin;

	/// <summary>
	/// Starts a three-step countdown, plays the first tick and moves straight to COUNTDOWN, so this
	/// runs only once per request.
	/// </summary>
	public override void BeginCountDown()
	{
		_count = 3;
		_timer = Time.time;
		SoundController.Instance().StopEffect();
		SoundController.Instance().PlayEffect("esound/effect/jin_ru", 1);
		_state = State.COUNTDOWN;
	}

  public int waitPlayNum = 0;

	/// <summary>
	/// Decrements _count once for each full second after _timer. A tick sound plays for 2 and 1 but
	/// not on reaching 0. When _count is 0 on a later frame, the next level is loaded.
	/// </summary>
	private void CountDown()
	{
		if (_count > 0)
		{
			if (Time.time > _timer + 1)
			{
				_count--;
				_timer = Time.time;
				if (_count > 0)
				{
					SoundController.Instance().PlayEffect("esound/effect/jin_ru", 1);
				}
			}
		}
		else
		{
			// Moving to END_COUNTDOWN before LoadNextLevel stops this method from running again on
			// following frames.
			_state = State.END_COUNTDOWN;
			LoadNextLevel();
		}
	}

  /// <summary>
  /// Draws one award row: the amount or amounts with their currency icons to the right of rect.x,
  /// and the rank or rank range to the left. iTempX shifts the award part left by that many pixels.
  /// </summary>
  private void _DrawAward(Rect rect, RegistConfig.RankItem rankItem, int iTempX)
  {
    int awardWidthFix = 0;
    // awardWidthFix counts roughly the digits missing from six, and each one pushes the number 3
    // px right. For example, award 250 has three digits, so the fix is 3 and the offset is 9 px.
    // Values of a million or more also get 0.
    if (rankItem.award < 10)
    {
      awardWidthFix = 5;
    }
    else if (rankItem.award < 100)
    {
      awardWidthFix = 4;
    }
    else if (rankItem.award < 1000)
    {
      awardWidthFix = 3;
    }
    else if (rankItem.award < 10000)
    {
      awardWidthFix = 2;
    }
    else if (rankItem.award < 100000)
    {
      awardWidthFix = 1;
    }
    else if (rankItem.award < 1000000)
    {
      awardWidthFix = 0;
    }
    else
    {
      awardWidthFix = 0;
    }

    // With a second award, both are drawn side by side: the first number at +0, its icon at +50
    // and badge at +90; the second number 110 px further right, its icon at +160 and badge at
    // +200.
    if (rankItem.award2 > 0)
    {
      //奖励1
      if (rankItem.award_type == RegistConfig.AWARD_TYPE.RAT_GOLD && m_bActivity)
      {
        // While m_bActivity is set, gold amounts are shown halved using integer division, so an
        // award of 5 shows 2.
        StandardUtil.DrawNumWithSingleStyleName(rankItem.award/2, StandardUtil.MakeRect(rect.x + awardWidthFix * 3 - iTempX, 
            rect.y + 2, 36, 15), "BSJXN", 0, 0);
      }
      else
      {
        StandardUtil.DrawNumWithSingleStyleName(rankItem.award, StandardUtil.MakeRect(rect.x + awardWidthFix*3-iTempX, 
            rect.y + 2, 36, 15), "BSJXN", 0, 0);        
      }

      switch (rankItem.award_type)
      {
        case RegistConfig.AWARD_TYPE.RAT_GOLD:
          GUI.Label(StandardUtil.MakeRect(rect.x + 50-iTempX, rect.y, 38, 18), string.Empty, "YB");
          if (m_bActivity)
          {
            // The 26-px group clips the 52-px "HD" label. Shifting the label by -26 ×
            // m_iActivityCount shows one frame or the other.
            GUI.BeginGroup(StandardUtil.MakeRect(rect.x + 50 + 40 - iTempX, rect.y + 1, 26, 17), string.Empty);
            GUI.Label(StandardUtil.MakeRect(-m_iActivityCount * 26, 0, 52, 17), string.Empty, "HD");
            GUI.EndGroup();                        
          }
          break;
        case RegistConfig.AWARD_TYPE.RAT_EXP:
          GUI.Label(StandardUtil.MakeRect(rect.x + 50 - iTempX, rect.y, 38, 18), string.Empty, "JB");
          break;
        case RegistConfig.AWARD_TYPE.RAT_MEDAL:
          GUI.Label(StandardUtil.MakeRect(rect.x + 50 - iTempX, rect.y, 38, 18), string.Empty, "MD");
          break;
        default:
          break;
      }

      //奖励2
      if (rankItem.award2 < 10)
      {
        awardWidthFix = 5;
      }
      else if (rankItem.award2 < 100)
      {
        awardWidthFix = 4;
      }
      else if (rankItem.award2 < 1000)
      {
        awardWidthFix = 3;
      }
      else if (rankItem.award2 < 10000)
      {
        awardWidthFix = 2;
      }
      else if (rankItem.award2 < 100000)
      {
        awardWidthFix = 1;
      }
      else if (rankItem.award2 < 1000000)
      {
        awardWidthFix = 0;
      }
      else
      {
        awardWidthFix = 0;
      }

      // awardWidthFix was recomputed above from award2, so the second number is right-aligned by
      // its own digit count.
      if (rankItem.award_type2 == RegistConfig.AWARD_TYPE.RAT_GOLD && m_bActivity)
      {
        StandardUtil.DrawNumWithSingleStyleName(rankItem.award2 / 2,
                                                      StandardUtil.MakeRect(rect.x + awardWidthFix * 3 + 50 + 60-iTempX, 
                                                                            rect.y + 2, 36, 15), "BSJXN", 0, 0);
      }
      else
      {
        StandardUtil.DrawNumWithSingleStyleName(rankItem.award2, 
                                                      StandardUtil.MakeRect(rect.x + awardWidthFix * 3 + 50 + 60-iTempX, 
                                                                            rect.y + 2, 36, 15), "BSJXN", 0, 0);
      }

      switch (rankItem.award_type2)
      {
        case RegistConfig.AWARD_TYPE.RAT_GOLD:
          GUI.Label(StandardUtil.MakeRect(rect.x + 50 + 60 + 50-iTempX, rect.y, 38, 18), string.Empty, "YB");
          if (m_bActivity)
          {
            GUI.BeginGroup(StandardUtil.MakeRect(rect.x + 50 + 60 + 50 + 40 - iTempX, rect.y + 1, 26, 17), string.Empty);
            GUI.Label(StandardUtil.MakeRect(-m_iActivityCount * 26, 0, 52, 17), string.Empty, "HD");
            GUI.EndGroup();            
          }
          break;
        case RegistConfig.AWARD_TYPE.RAT_EXP:
          GUI.Label(StandardUtil.MakeRect(rect.x + 50 + 60 + 50-iTempX, rect.y, 38, 18), string.Empty, "JB");
          break;
        case RegistConfig.AWARD_TYPE.RAT_MEDAL:
          GUI.Label(StandardUtil.MakeRect(rect.x + 50 + 60 + 50-iTempX, rect.y, 38, 18), string.Empty, "MD");
          break;
        default:
          break;
      }
    }
    else
    {        
      //奖励1
      if (rankItem.award_type == RegistConfig.AWARD_TYPE.RAT_GOLD && m_bActivity)
      {
        // A single award moves 31 px right, closer to the centre of the row.
        StandardUtil.DrawNumWithSingleStyleName(rankItem.award / 2, StandardUtil.MakeRect(rect.x + 31 + awardWidthFix * 3 - iTempX,
                                                                                          rect.y + 2, 36, 15), "BSJXN", 0, 0);
      }
      else
      {
        StandardUtil.DrawNumWithSingleStyleName(rankItem.award, StandardUtil.MakeRect(rect.x + 31 + awardWidthFix * 3 - iTempX, 
                                                                                      rect.y + 2, 36, 15), "BSJXN", 0, 0); 
      }

      switch (rankItem.award_type)
      {
        case RegistConfig.AWARD_TYPE.RAT_GOLD:
          GUI.Label(StandardUtil.MakeRect(rect.x + 31 + 50 - iTempX, rect.y, 38, 18), string.Empty, "YB");
          if (m_bActivity)
          {
            GUI.BeginGroup(StandardUtil.MakeRect(rect.x + 31 + 50 + 40 - iTempX, rect.y + 1, 26, 17), string.Empty);
            GUI.Label(StandardUtil.MakeRect(-m_iActivityCount * 26, 0, 52, 17), string.Empty, "HD");
            GUI.EndGroup();            
          }
          break;
        case RegistConfig.AWARD_TYPE.RAT_EXP:
          GUI.Label(StandardUtil.MakeRect(rect.x + 31 + 50 - iTempX, rect.y, 38, 18), string.Empty, "JB");
          break;
        case RegistConfig.AWARD_TYPE.RAT_MEDAL:
          GUI.Label(StandardUtil.MakeRect(rect.x + 31 + 50 - iTempX, rect.y, 38, 18), string.Empty, "MD");
          break;
        default:
          break;
      }
    }

    // Equal bounds draw one rank number in a 50 px slot. Otherwise maxRank, a dash and minRank
    // share that space in 20 px and 10 px pieces, all placed 41 to 91 px left of rect.x.
    if (rankItem.maxRank == rankItem.minRank)
    {
      StandardUtil.DrawNumWithSingleStyleName(rankItem.minRank, StandardUtil.MakeRect(rect.x-41-50, rect.y + 2, 50, 15), "RankNum", 0, 0);
    }
    else
    {
      StandardUtil.DrawNumWithSingleStyleName(rankItem.maxRank, StandardUtil.MakeRect(rect.x-41-50, rect.y + 2, 20, 15), "RankNum", 0, 0);
      GUI.Label(StandardUtil.MakeRect(rect.x-41-29, rect.y + 8, 10, 3), string.Empty, "Rank-");
      StandardUtil.DrawNumWithSingleStyleName(rankItem.minRank, StandardUtil.MakeRect(rect.x-41-20, rect.y + 2, 20, 15), "RankNum", 0, 0);
    }
  }

	void OnGUI()
	{
    // Nothing is drawn until LoadSkin has finished and until LoadNextLevel hides the UI.
    if (guiSkin == null || !m_bInited || !m_bShowUI)
    {
      return;
    }

    if (m_curCompeteConfig == null)
    {
      return;
    }

    GUI.skin = guiSkin;
    GUI.depth = 22;

    if (_state == State.SHOW_TEXT)
		{
      // If row 3 carries a second award, right-column rows without one are moved 32 px left (see
      // the iTempX arguments below).
      int iAward26Fix = 0;
      if (_rankItems[3].award2 > 0)
      {
        iAward26Fix = 32;
      }

      GUI.Label(StandardUtil.MakeRect(0, 0, 1024, 703), string.Empty, "SignupBK");

      //子面背景
      GUI.Label(StandardUtil.MakeRect(172, 259, 584, 298), string.Empty, "SignupBK2");

      //字体背景
      GUI.Label(StandardUtil.MakeRect(141, 202, 744, 23), string.Empty, "REGIST_DLG_BK");

      //赛事名子
      GUI.Label(StandardUtil.MakeRect(381, 194, 260, 40), string.Empty, m_curCompeteConfig.titleSkinName);

      //当前报名人数
      StandardUtil.DrawNumWithSingleStyleName(waitPlayNum, StandardUtil.MakeRect(572, 262, 105, 43), "BMRSN", 0, 0);

      //赛事开始人数范围
      StandardUtil.DrawNumWithSingleStyleName(m_iPlayerLimit, StandardUtil.MakeRect(542, 332, 48, 19), "KSRSN", 1, 0);
      GUI.Label(StandardUtil.MakeRect(590, 338, 14, 7), string.Empty, "-");
      StandardUtil.DrawNumWithSingleStyleName(m_iPlayerLimitUp, StandardUtil.MakeRect(606, 332, 48, 19), "KSRSN", 
        -1, 0);

      //显示奖励
      _DrawAward(StandardUtil.MakeRect(285, 458, 200, 18), _rankItems[0], 0);
      _DrawAward(StandardUtil.MakeRect(285, 498, 200, 18), _rankItems[1], 0);
      _DrawAward(StandardUtil.MakeRect(285, 538, 200, 18), _rankItems[2], 0);
      // Rows 3 to 5 pass 0 when they have their own second award, so only single-award rows take
      // the shift.
      _DrawAward(StandardUtil.MakeRect(670, 458, 200, 18), _rankItems[3], (_rankItems[3].award2 > 0) ? 0 : iAward26Fix);
      _DrawAward(StandardUtil.MakeRect(670, 498, 200, 18), _rankItems[4], (_rankItems[4].award2 > 0) ? 0 : iAward26Fix);
      _DrawAward(StandardUtil.MakeRect(670, 538, 200, 18), _rankItems[5], (_rankItems[5].award2 > 0) ? 0 : iAward26Fix);

      if (m_bActivity)
      {
        GUI.Label(StandardUtil.MakeRect(812, 149, 142, 141), string.Empty, "YBJLFB");
      }
    }
		else if (_state == State.COUNTDOWN)
		{
      //背景
      GUI.Label(StandardUtil.MakeRect(0, 0, 1024, 703), string.Empty, "SignupBK");

      //字体背景
      GUI.Label(StandardUtil.MakeRect(141, 202, 744, 23), string.Empty, "REGIST_DLG_BK");

      //赛事名子
      GUI.Label(StandardUtil.MakeRect(381, 194, 260, 40), string.Empty, m_curCompeteConfig.titleSkinName);

			// The digit is drawn only while _count is between 1 and 5; at 0 the screen shows just
			// the backgrounds.
			if (_count > 0 && _count < 6)
			{
			  const float fWidth = 148.0f/2;
        const float fHeight = 192.0f/2;
        const float fMaxDT = 2.0f;
        const float fMinS = 1.0f;

        // Scale shrinks from 2 at the start of each second to 1 after one second. Half a second
        // in, it is 1.5.
        float fScale = fMinS + (fMaxDT - fMinS)*(_timer + 1f - Time.time);

        float x = Screen.width / 2;
        var y = Screen.height / 2 + 60;		
        Color c = GUI.color;
        // Alpha rises from 0.15 by 0.75 per second (0.525 at 0.5 s). The clamp only applies after
        // about 1.13 s without a tick.
        float fAlpha = 0.15f + 0.75f*(Time.time - _timer);
        if (fAlpha > 1.0f)
        {
          fAlpha = 1.0f;
        }

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, fAlpha);
        StandardUtil.DrawNumWithSingleStyleName(_count,
          new Rect(x - fWidth, y - fHeight, fWidth * 2, fHeight * 2), "djsNum", 0, -1, fScale);
        // Restores the saved GUI colour so the fade does not affect later controls.
        GUI.color = c;
			}

      if (m_bActivity)
      {
        GUI.Label(StandardUtil.MakeRect(812, 149, 142, 141), string.Empty, "YBJLFB");
      }
		}

  // True only for NONE and SHOW_TEXT, so the buttons vanish once a countdown starts.
  if (_state < State.BEGIN_COUNTDOWN)
  {
    if (GUI.Button(new Rect(10, 10, 76, 33), "", "BTNlkcg"))
    {
      ReturnPrevLevel();
      // Returning skips the rest of this OnGUI pass after leaving.
      return;
    }
    
    // The force-load button exists only in the Windows editor and calls LoadNextLevel directly,
    // with no countdown.
    if (Application.platform == RuntimePlatform.WindowsEditor && _state < State.BEGIN_COUNTDOWN)
    {
      if (GUI.Button(m_rcBtnForce, "暴力加载场景"))
      {
        LoadNextLevel();
        return;
      }            
    }
  }

  if (_state < State.BEGIN_COUNTDOWN)
  {
    // Each of the two buttons toggles its own view of the shared rule/workflow dialog, closing it
    // if that view is already showing.
    if (GUI.Button(new Rect(Screen.width - 82 - 10, 10, 76, 33), string.Empty, "BTNbslc"))
    {
      if (RuleAndWorkFlowDlg.Instance().IsShowWorkflow())
      {
        RuleAndWorkFlowDlg.Instance().Hide();
      }
      else if (m_curCompeteConfig != null)
      {
        RuleAndWorkFlowDlg.Instance().ShowWorkFlow(m_curCompeteConfig.iGameID);
      }
    }
    if (GUI.Button(new Rect(Screen.width - 82 - 10, 50, 76, 33), string.Empty, "BTNyxgz"))
    {
      if (RuleAndWorkFlowDlg.Instance().IsShowRule())
      {
        RuleAndWorkFlowDlg.Instance().Hide();
      }
      else if (m_curCompeteConfig != null)
      {
        RuleAndWorkFlowDlg.Instance().ShowRule(m_curCompeteConfig.iGameID);
      }
    }    
  }
	}

  public override void CompeteWaitPlayerNum(int waitPlayerNum)
  {
    waitPlayNum = waitPlayerNum;
  }

  /// <summary>
  /// Hands over from this screen. It drops the rule dialog depth, turns off drawing in OnGUI, and
  /// locks delayed messages on both the game client and the network stack.
  /// </summary>
  public override void LoadNextLevel()
  {
    m_cRuleDlg.SetDepth(-1);
    m_bShowUI = false;
    CommonData.m_cGameClient.LockDelayMsg(true);
    CommonData.m_cNetAllStack.LockDelayMsg(true);
  }

  private void ReturnPrevLevel()
  {
    AssetUpdate.Quit();
  }

	/// <summary>
	/// Shows the sign-up text, plays the greeting, and opens the sign-up connection. It then waits
	/// until OnGameAuthenOK sets bNetOk.
	/// </summary>
	IEnumerator  LookAtScreen()
	{
		_state = State.SHOW_TEXT;
		SoundController.Instance().PlayEffect("esound/effect/lobby_talk", 100);
		ConnectToSignupServer(true);
    while(!bNetOk)
      yield return 0;
	}

	/// <summary>
	/// Releases the game client lock, the counterpart to the locking done in LoadNextLevel.
	/// </summary>
	private void UnlockNetMessage()
	{
    m_gameClient.Unlock();
  }

  int m_iPlayerLimit;
  int m_iPlayerLimitUp;

  bool m_bShowUI = true;
	/// <summary>
	/// Always reports success without reading anything.
	/// </summary>
	public override bool ReadGameInfo()
	{
		return true;
	}

  /// <summary>
  /// Runs the base handling first, then releases the wait in LookAtScreen.
  /// </summary>
  public override void OnGameAuthenOK()
  {
    base.OnGameAuthenOK();
    bNetOk = true;
  }
	/// <summary>
	/// Formats a value as "0x" plus eight uppercase hex digits, most significant first. For
	/// example, 6699 (0x1A2B) becomes "0x00001A2B".
	/// </summary>
	private string HexString(uint num)
	{
		string val = "0x";
		for (int i = 0; i < 8; i++)
		{
			// On pass i, the nibble (7 - i) is shifted down and masked to 0 to 15, so i = 0 reads
			// bits 28 to 31.
			uint nTemp = (num >> ((7-i)*4)) & 0xF;
			val += HexChar(nTemp);
		}
		return val;
	}

	/// <summary>
	/// Maps 0 to 15 to one hex digit. Any other value is logged and returns an empty string.
	/// </summary>
	private string HexChar(uint num)
	{
		string val = string.Empty;
		switch (num)
		{
			case 0:
				val = "0";
				break;
			case 1:
				val = "1";
				break;
			case 2:
				val = "2";
				break;
			case 3:
				val = "3";
				break;
			case 4:
				val = "4";
				break;
			case 5:
				val = "5";
				break;
			case 6:
				val = "6";
				break;
			case 7:
				val = "7";
				break;
			case 8:
				val = "8";
				break;
			case 9:
				val = "9";
				break;
			case 10:
				val = "A";
				break;
			case 11:
				val = "B";
				break;
			case 12:
				val = "C";
				break;
			case 13:
				val = "D";
				break;
			case 14:
				val = "E";
				break;
			case 15:
				val = "F";
				break;
			default:
				Logger.Log("HexNumber error: num = " + num);
				break;
		}
		return val;
	}
	/// <summary>
	/// Only on the Windows web player are the sign-up, game and compete connections closed at exit,
	/// each skipped if it is null.
	/// </summary>
	void OnApplicationQuit()
	{
		if (Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			if (m_signupClient != null)
			{
				m_signupClient.Disconnect();
			}
			if (m_gameClient != null)
			{
				m_gameClient.Disconnect();
			}
      if (m_competeClient != null)
      {
        m_competeClient.Disconnect();
      }
		}
	}

  /// <summary>
  /// Stores the lower and upper player counts that OnGUI shows as "lower - upper".
  /// </summary>
  public override void SetPlayerLimit(int player, int playerUp)
  {
    m_iPlayerLimit = player;
    m_iPlayerLimitUp = playerUp;
  }

}
