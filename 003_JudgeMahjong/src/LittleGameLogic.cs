/*
 * A three-reel mini-game drawn with Unity's immediate-mode GUI, created on first use as a
 * singleton component that loads its GUISkin asynchronously. Start sets every LG_CELL running and
 * the state to RUNNING. Each cell's Stop calls back into NotifyStop, which either stops the next
 * running reel while STOPPING or ends the game once none runs. OnGameEnd shows RESULT for three
 * seconds, then returns to WAIT_START. Update and OnGUI do nothing until the panel is shown and
 * the skin has arrived.
 */
using UnityEngine;

public class LittleGameLogic : MonoBehaviour {
	GUISkin m_pMainSkin;
	enum GAME_STATE
	{
		WAIT_START,
		RUNNING,
		STOPPING,
		RESULT
	}
	GAME_STATE m_eState;

	/////////////////////////////////
	/// RECT for GUI elements
	bool m_bShow = false;
	Rect[] m_rcWhiteBack = new Rect[] {
		new Rect(48, 129, 85 , 153),
		new Rect(170, 129, 85 , 153),
		new Rect(292, 129, 85 , 153)
	};
	Rect m_rcBtnClose = new Rect(0, 0, 0, 0);

	Rect[] m_rcStopButton = new Rect[] {
		new Rect(50, 298, 83 , 39),
		new Rect(172, 298, 83 , 39),
		new Rect(294, 298, 83 , 39)
	};
	Rect m_rcBtnBet = new Rect(376, 405, 92, 47);
	Rect m_rcBtnStart = new Rect(496, 398, 126, 54);
	Rect m_rcScore = new Rect(212, 347, 142, 43);
	Rect m_rcFirstMoney = new Rect(102, 412, 100, 28);
	Rect m_rcBetValue = new Rect(292, 412, 68, 28);
	Rect m_rcMainRect = new Rect(0, 0, 633, 459);
	///////////////////////////////

	int m_iCurBetValue = 34567;
	int m_iCurFirstMoney = 4567190;
	int m_iCurScore = 12345;

	LG_CELL[] m_cWindows = new LG_CELL[3];

	static LittleGameLogic m_pSelf = null;
	/// <summary>
	/// Builds the GameObject and cells on the first call, then requests the skin; until
	/// OnSkinLoaded runs, IsInited is false and nothing is drawn or updated.
	/// </summary>
	public static LittleGameLogic Instance()
	{
		if(m_pSelf == null)
		{
			GameObject obj = new GameObject("LittleGameLogic_obj");
			m_pSelf = obj.AddComponent<LittleGameLogic>();
			m_pSelf._init();
			
			ResourceManager.Instance().LoadAssets(PathConfig.GetLevel0ConstPath ("lg_skin"), null, m_pSelf.OnSkinLoaded, 0, true);
		}
		return m_pSelf;
	}
	void _init()
	{
		for (int i=0; i<3; i++)
		{
			m_cWindows[i] = new LG_CELL(this, i);
		}
	}

	public bool IsInited()
	{
		return m_pMainSkin != null;
	}
	/// <summary>
	/// On a load error the skin stays null, so the panel never becomes visible; otherwise the
	/// resource is marked cached and its main asset is used as the skin.
	/// </summary>
	bool OnSkinLoaded(IResource res, Parameter param)
	{
		if(res.m_bIsError)
			return true;
		res.m_bCached = true;
		m_pMainSkin = res.assetBundle.mainAsset as GUISkin;

		return true;
	}
	
	void Update()
	{
		if(!m_bShow || !IsInited())
			return;
		for(int i=0; i<3; ++i)
		{
			m_cWindows[i].Update();
		}
	}

	void OnGUI()
	{
		if(!m_bShow || !IsInited())
			return;
		
		GUI.skin = m_pMainSkin;
		GUI.depth = 23;
		// Centers the 633x459 panel and lifts it 80 pixels; on a 1280x720 screen the group starts
		// at x = (1280-633)/2 = 323.5, y = (720-459)/2 - 80 = 50.5.
		GUI.BeginGroup (StandardUtil.MakeRect ((Screen.width - m_rcMainRect.width)/2, (Screen.height - m_rcMainRect.height)/2 - 80,
		                                       m_rcMainRect.width, m_rcMainRect.height), string.Empty);
		_drawWhiteBack();
		_drawMovingItem();
		_drawUpUI();
		GUI.EndGroup();
	}

	void _drawWhiteBack()
	{
		for (int i=0; i<3; ++i)
		{
			GUI.Label(m_rcWhiteBack[i], string.Empty, "LG_WHITE_BACK");
		}
	}

	void _drawMovingItem()
	{
	}

	void _drawUpUI()
	{
		GUI.Label(m_rcMainRect, string.Empty, "LG_UI_BACK");
		if (GUI.Button(m_rcBtnClose, string.Empty, "LG_BTN_CLOSE"))
		{
			OnBtnClose();
		}
		for(int i=0; i<3; ++i)
		{
			// A reel's stop button is clickable only during RUNNING and only while that reel still
			// spins.
			GUI.enabled =  (m_eState == GAME_STATE.RUNNING) && m_cWindows[i].IsRunning();
			if (GUI.Button(m_rcStopButton[i], string.Empty, "LG_BTN_STOP"))
			{
				OnBtnStop(i);
			}
		}

		// GUI.enabled carries over to every later control in this pass, so each button sets it
		// again before drawing.
		GUI.enabled = (m_eState == GAME_STATE.WAIT_START);
		// Any nonzero bet shows the TRY style; zero shows BET.
		if (GUI.Button(m_rcBtnBet, string.Empty, m_iCurBetValue>0 ? "LG_BTN_TRY" : "LG_BTN_BET"))
		{
			OnBtnBet();
		}

		if (m_eState == GAME_STATE.RUNNING)
		{
			GUI.enabled = true;
			if (GUI.Button (m_rcBtnStart, string.Empty, "LG_BTN_ALLSTOP"))
			{
				OnBtnAllStop();
			}
		}
		else
		{
			GUI.enabled = (m_eState == GAME_STATE.WAIT_START);
			if (GUI.Button (m_rcBtnStart, string.Empty, "LG_BTN_START"))
			{
				OnBtnStart();
			}
		}
		
		
		
		StandardUtil.DrawNumWithSingleStyleName(m_iCurScore, m_rcScore, "LG_NUM_BIG", 0, -1);
		StandardUtil.DrawNumWithSingleStyleName(m_iCurFirstMoney, m_rcFirstMoney, "LG_NUM_SMALL", 0, -1);
		StandardUtil.DrawNumWithSingleStyleName(m_iCurBetValue, m_rcBetValue, "LG_NUM_SMALL", 0, -1);

	}

	/// <summary>
	/// Only the first running reel is stopped here; its Stop re-enters NotifyStop, which, seeing
	/// STOPPING, stops the next one, so with reels 0 and 2 running both stop in one click. If none
	/// runs, the game ends at once.
	/// </summary>
	public void OnBtnAllStop()
	{
		m_eState = GAME_STATE.STOPPING;
		int i = 0;
		for(i=0; i<3; ++i)
		{
			if (m_cWindows[i].IsRunning())
			{
				OnBtnStop (i);
				break;
			}
		}
		if (i==3)
		{
			OnGameEnd();
		}
	}

	public void OnBtnStop(int i)
	{
		if (m_cWindows[i].IsRunning())
		{
			m_cWindows[i].Stop ();
		}
	}

	public void OnBtnBet()
	{
		// Toggles between 0 and 1, so any other starting value becomes 0 on the first click.
		if (m_iCurBetValue == 0)
		{
			m_iCurBetValue = 1;
		}
		else
		{
			m_iCurBetValue = 0;
		}

	}

	public void OnBtnStart()
	{
		for(int i=0; i<3; ++i)
		{
			m_cWindows[i].Start ();
		}
		m_eState = GAME_STATE.RUNNING;
	}

	public void OnBtnClose()
	{
	}
	
	public void NotifyStart(int m_iIndex)
	{
	}

	/// <summary>
	/// All reels are scanned. In RUNNING the first running reel is left alone; in
	/// STOPPING it is stopped, which re-enters this method for that index.
	/// </summary>
	public void NotifyStop(int m_iIndex)
	{
		int i = 0;
		for(i=0; i<3; ++i)
		{
			if (m_cWindows[i].IsRunning())
			{
				if (m_eState == GAME_STATE.STOPPING)
				{
					OnBtnStop(i);
				}
				break;
			}
		}
		// The loop ran out without a break, so no reel is still running.
		if (i==3)
		{
			OnGameEnd();
		}
	}
	
	public void OnGameEnd()
	{
		m_eState = GAME_STATE.RESULT;
		// Invoke looks the method up by its string name, so renaming _changeToStartState breaks
		// the return to WAIT_START.
		Invoke ("_changeToStartState", 3);

	}

	void _changeToStartState()
	{
		m_eState = GAME_STATE.WAIT_START;
	}

	public bool IsVisible()
	{
		return m_bShow && IsInited();
	}

	public void Show(bool bShow)
	{
		// Cancels a pending DelayHide so a later Show is not undone a second afterwards.
		CancelInvoke("_hide");
		m_bShow = bShow;
	}

	public void DelayHide()
	{
		Invoke("_hide", 1);
	}

	void _hide()
	{
		m_bShow = false;
	}
}

public class LG_CELL
{
	bool m_bIsRunning;
	LittleGameLogic m_pLG;
	int m_iIndex;

	public LG_CELL(LittleGameLogic logic, int index)
	{
		m_pLG = logic;
		m_iIndex = index;
	}

	public bool IsRunning()
	{
		return m_bIsRunning;
	}

	public void SetTargetValue(int target_value)
	{
	}

	public void Start()
	{
		m_bIsRunning = true;
		m_pLG.NotifyStart(m_iIndex);
	}

	public void Stop()
	{
		// The flag is cleared before notifying, so the NotifyStop scan skips this reel and does
		// not stop it again.
		m_bIsRunning = false;
		m_pLG.NotifyStop(m_iIndex);
	}

	public void Update()
	{
	}
}
