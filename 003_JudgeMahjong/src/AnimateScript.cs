/*
 * Drives one player's animated right hand through chained animation clips that draw, discard,
 * insert, claim (chi, peng, gang) and reveal tiles, while keeping that player's hand, new-tile,
 * discard, flower and claimed-set lists. Start adds an event at the end of each clip. The event
 * either calls the next handler or, through AnimationPublicCallBack, plays a named follow-up clip,
 * so each public action method such as FetchCard, PlayCard, PengCard or HuOther only starts a
 * chain. The handlers rewrite the next clip's position curves with SetTranslatePos, parent tiles
 * to the hand bone or release them, and play the next clip. The last handler reports to MainLogic.
 * m_objToAttached, objMoreAttached and m_eHandStatus carry state between handlers, and Update
 * lerps the camera for large wins.
 */
using UnityEngine;
using System.Collections;

public class AnimateScript : MonoBehaviour
{
    /// <summary>
    /// Camera lerp progress gained per second in Update; at 3.0 a move from progress 0 to 1 takes
    /// about a third of a second.
    /// </summary>
    private const float MOVE_SPEED = 3.0f;
    /// <summary>
    /// Name of the child bone that carried tiles are parented to by BindBone; GetBone searches for
    /// it.
    /// </summary>
    public string strBoneName = string.Empty;
    /// <summary>
    /// Discarded tiles as GameObjects; the slot for the newest discard is Count - 1, because
    /// PlayCard adds the tile before dp_attach computes its target.
    /// </summary>
    public System.Collections.ArrayList m_abortList = new ArrayList();
    /// <summary>
    /// ActionInfo entries for claimed sets; its Count is passed to TableCoord to shift hand and
    /// new-tile positions, and Count - 1 addresses the set being built.
    /// </summary>
    public System.Collections.ArrayList m_actionList = new ArrayList();
    /// <summary>
    /// Holds MJValue components, not GameObjects as the other lists do, so every cast from it is to
    /// MJValue.
    /// </summary>
    public System.Collections.ArrayList m_mjInHand = new ArrayList();
    /// <summary>
    /// Flower tiles as GameObjects; positions use Count after the Add, so the first flower goes to
    /// index 1.
    /// </summary>
    public System.Collections.ArrayList m_flowerList = new ArrayList();

    /// <summary>
    /// Cached main camera, found by tag on first use.
    /// </summary>
    private GameObject m_cameraObject;
    private GameObject m_cLeftHand;
    /// <summary>
    /// Update returns at once while this is MOVE_NULL, so no camera work is done between moves.
    /// </summary>
    private CAMERA_MOVE_STATUS m_cameraStatus;
    /// <summary>
    /// Camera pose at the start of the current move; MoveCameraBack turns it into its target, so it
    /// must still hold the pose saved by MoveCameraToPlayer when the camera returns.
    /// </summary>
    private Vector3 m_localPostion;
    private Quaternion m_localRotation;
    private Vector3 m_targetPostion;
    private Quaternion m_targetRotation;
    /// <summary>
    /// Lerp factor between the start and target poses, from 0 to 1.
    /// </summary>
    private float m_fProgress;
    /// <summary>
    /// Set by AdjustCards when the hand has at least three tiles; rhp_attach, rhp_move and
    /// finishAdjustCard move or stop the left hand only while it is true.
    /// </summary>
    private bool m_bAjustUseLeftHand;
    /// <summary>
    /// Shared handlers branch on this value: the pp_ handlers serve ST_EAT, ST_PENG and ST_MGANG,
    /// and finishInsertCard treats ST_GANG as the end of a kong.
    /// </summary>
    private HAND_STATUS m_eHandStatus;
    private bool bIsBoy;
    /// <summary>
    /// Tile the running chain is carrying or has just placed; handlers read it between clips and
    /// most chains null it near their end.
    /// </summary>
    private GameObject m_objToAttached;
    /// <summary>
    /// MJValue components of the other tiles in a set being formed; the kong and chi/peng chains
    /// clear it when the set is laid down.
    /// </summary>
    private System.Collections.ArrayList objMoreAttached = new ArrayList();
    /// <summary>
    /// Index in m_actionList of the peng being turned into a kong by BuGangCard, or -1 when none is
    /// in progress.
    /// </summary>
    private int m_buGangActIndex = -1;
    /// <summary>
    /// Passed to MJSorter.GetSorter, so every sort of the hand uses it.
    /// </summary>
    private bool m_bReverse;
    private bool m_bCanReplaceHand = true;
    /// <summary>
    /// Chosen at random in dp_attach and read in dp_dettach: when true the discard is set down at a
    /// temporary spot and pushed into place by the dpt_ chain.
    /// </summary>
    private bool m_bIfTui;
    /// <summary>
    /// Gates PlayCard only for seat 1; it becomes true once a draw finishes and false when a tile
    /// is played.
    /// </summary>
    public bool m_bCanPlayCard;
    /// <summary>
    /// One-entry cache for GetBone, keyed by bone name only.
    /// </summary>
    private string m_lastFoundedBoneName = string.Empty;
    private Transform m_lastFoundedBone;
    private MainLogic m_mainLogic;
    /// <summary>
    /// Seat index used for every TableCoord lookup and for the left-hand object name; -1 until
    /// SetPlayerIndex is called.
    /// </summary>
    private int m_iPlayerIndex = -1;
    [HideInInspector]
    public bool m_bNeedClearValue = true;

    [HideInInspector]
    public GameObject m_mjInNew;
    /// <summary>
    /// When true, the next discard is never pushed and gets the ting effect when it is set down;
    /// the discard handlers reset it.
    /// </summary>
    private bool m_bWillTing;
    /// <summary>
    /// Flower played from the hand while a new tile is pending; finishDapai sets it and
    /// finishInsertCard reports it to MainLogic after the insert.
    /// </summary>
    private GameObject m_pendingFlower;
    /// <summary>
    /// Alpha of the hand material when Awake ran, the base that SetPlayerIndex scales.
    /// </summary>
    private float m_fOriginAlpha;
    private SkinnedMeshRenderer m_sknMeshHand;
    /// <summary>
    /// Records whether the current win moves the camera and whether it was won on another player's
    /// discard; the camera callbacks and the finish handlers read it.
    /// </summary>
    private ParamItem m_cCameraMoveCallBack = new ParamItem();

    public static bool RANDOMISE_PLAYED_CARD = false;

    /// <summary>
    /// Start applies this speed to every animation state on the hand before the per-clip
    /// adjustments.
    /// </summary>
    public static float ANIMATION_SPEED_RATE = 1.95f;
    /// <summary>
    /// Speed handed to MJValue.MoveTo when tiles are re-laid with animation.
    /// </summary>
    public static float MOVE_SPEED_RATE = 4.0f;

    /// <summary>
    /// Indexed by (int)EFFECT_NAME, so its order must follow that enum; EN_NULL equals this array's
    /// length and is therefore rejected by BindEffect.
    /// </summary>
    public static string[] EFFECT_NAME_ENTRY =
	{
		"chipenghuguangquan", //EN_ACTION_EFFECT,
		"peng_1", //EN_PENG_PAI,
		"chi_1", //EN_CHI_PAI,
		"gang", //EN_GANG_PAI,
		"shan_1", //EN_TING_PAI,
		"hu_1", //EN_COMMON_HU_01,
		"hu_2", //EN_COMMON_HU_02,
		"hu_3", //EN_COMMON_HU_03,
		"XuanWu_01Prefab", //EN_XUANWU_01,
		"baihu_01Prefab", //EN_BAIHU_01,
		"ZhuquePrefab", //EN_ZHUQUE_01,
		"Qinglong_01Prefab", //EN_QINGLONG_01,
		"Zhuque_01Prefab", //EN_ZHUQUE_02,
		"QinglongPrefab", //EN_QINGLONG_02,
		"LongFengWuPrefab", //EN_LONGFENG_01,

	};
    //set it to string.Empty if no light
    public static string[] EFFECT_MUSIC_ENTRY =
	{
        string.Empty, //EN_ACTION_EFFECT,
        "esound/hu_effect/peng", //EN_PENG_PAI,
        "esound/hu_effect/chi", //EN_CHI_PAI,
        "esound/hu_effect/gang", //EN_GANG_PAI,
        "esound/hu_effect/ting", //EN_TING_PAI,
        "esound/hu_effect/hu_01", //EN_COMMON_HU_01,
        string.Empty, //EN_COMMON_HU_02,
        string.Empty, //EN_COMMON_HU_03,
        "esound/hu_effect/xuanwu_01", //EN_XUANWU_01,
        "esound/hu_effect/baihu", //EN_BAIHU_01,
        "esound/hu_effect/zhuqueprefab", //EN_ZHUQUE_01,
        "esound/hu_effect/qinglong_01", //EN_QINGLONG_01,
        "esound/hu_effect/zhuque_01", //EN_ZHUQUE_02,
        "esound/hu_effect/qinglongprefab_01", //EN_QINGLONG_02,
        "esound/hu_effect/longfeng", //EN_LONGFENG_01,

	};

    /// <summary>
    /// Clips that RegisterEvent replaces with an instantiated copy before adding the event, so the
    /// event and the curves written later by SetTranslatePos go to this hand's own copy rather than
    /// the shared clip asset.
    /// </summary>
    private static string[] INSTANTIATE_ANI_NAME = 
	{
        "rhuop_napai",
        "rhuop_fangpai",
        "rhuop_static1",
        "rhuop_shouhui1",
        "rhuop_napais",
        "rhuop_tuipai",
        "rhuop_tuipai2",
        "rhuop_shouhui2",
        "dhuop_napais",
        "dhuop_tuipai",
        "dhuop_shouhui2",
        "rzimo_napai",
        "rzimo_fangpai",
        "rzimo_static1",
        "rzimo_shouhui1",
        "rzimo_napais",
        "rzimo_tuipai",
        "rzimo_tuipai2",
        "rzimo_shouhui2",
        "dzimo_napais",
        "dzimo_tuipai",
        "dzimo_shouhui2",
		
	};

    /// <summary>
    /// Resets all animation and table state to fresh values. The lists are replaced with new ones
    /// rather than cleared, so a script that received the old lists through CloneScriptValue keeps
    /// their contents. m_pendingFlower, m_bNeedClearValue and the hand mesh are left as they are.
    /// </summary>
    public void Clear()
    {
        m_cameraObject = null;
        m_cLeftHand = null;
        m_cameraStatus = CAMERA_MOVE_STATUS.MOVE_NULL;
        m_cCameraMoveCallBack = new ParamItem();
        m_localPostion = new Vector3();
        m_localRotation = new Quaternion();
        m_targetPostion = new Vector3();
        m_targetRotation = new Quaternion();
        m_fProgress = 0f;
        m_bAjustUseLeftHand = false;
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        m_iPlayerIndex = -1;
        m_objToAttached = null;
        objMoreAttached = new ArrayList();
        m_buGangActIndex = -1;
        m_bReverse = false;
        m_bIfTui = false;
        m_bCanPlayCard = false;
        m_lastFoundedBoneName = string.Empty;
        m_lastFoundedBone = null;
        m_abortList = new ArrayList();
        m_actionList = new ArrayList();
        m_mjInHand = new ArrayList();
        m_flowerList = new ArrayList();
        m_mjInNew = null;
        m_bWillTing = false;
        m_bCanReplaceHand = true;
        m_eHuEffect = EFFECT_NAME.EN_NULL;
    }
	
    /// <summary>
    /// Finds the hand mesh under "hand_l01", or "hand_l" if that child is missing, and remembers
    /// its alpha so SetPlayerIndex can scale it later; if neither child or no SkinnedMeshRenderer
    /// is found, Show and SetPlayerIndex skip the mesh.
    /// </summary>
    void Awake()
    {
        Transform tr = transform.FindChild("hand_l01");
        if (tr == null)
        {
            tr = transform.FindChild("hand_l");
        }
        if (tr != null)
        {
            SkinnedMeshRenderer smr = tr.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                // Renderer.material returns this renderer's own material instance, so later alpha
                // changes affect only this hand.
                m_fOriginAlpha = smr.material.color.a;
                m_sknMeshHand = smr;
            }
            else
            {//对于STRM文件，可能编辑器内存中的版本还没替换，导致在运行时会不正确
                Logger.Log("cannot find skinMeshRender....");
            }
        }
        else
        {
            Logger.Log("cannot find hand_l01....");
        }
    }

    /// <summary>
    /// Places the hand at its seat's start pose and wires every clip chain. SetPlayerIndex must
    /// have run before, or TableCoord receives -1. Each two-argument RegisterEvent calls a handler
    /// at the clip's end. Each three-argument call plays the named clip through
    /// AnimationPublicCallBack. A discard, for example, runs napai, dp_attach, dapai, dp_dettach,
    /// dp_static, souhui and finishDapai.
    /// </summary>
    void Start()
    {
        m_mainLogic = MainLogic.Instance();
        enabled = true;

        m_objToAttached = null;
        transform.localPosition = TableCoord.GetInitHandPos(m_iPlayerIndex);
        transform.localRotation = Quaternion.Euler(TableCoord.GetInitHandRotate(m_iPlayerIndex));
        RegisterEvent("napai", "dp_attach");
        RegisterEvent("dapai", "dp_dettach");
        RegisterEvent("dp_static", "AnimationPublicCallBack", "souhui");
        RegisterEvent("souhui", "finishDapai");

        // Push variant of the discard: the tile is set down short of its slot, then dpt_tuipai
        // slides it into place.
        RegisterEvent("dpt_napai", "dpt_attach");
        RegisterEvent("dpt_tuipai", "dpt_dettach");
        RegisterEvent("dpt_shouhui", "finishDapai");

        // Draw chain; the tmp_ clips below replace the m_ clips when MainLogic marks this seat as
        // in ting.
        RegisterEvent("m_napai", "mp_dettach");
        RegisterEvent("m_static", "AnimationPublicCallBack", "m_souhui");
        RegisterEvent("m_souhui", "finishFetchCard");

        RegisterEvent("tmp_fangpai", "mp_dettach");
        RegisterEvent("tmp_static", "AnimationPublicCallBack", "tmp_shouhui");
        RegisterEvent("tmp_shouhui", "finishFetchCard");

        // Insert chain that moves the drawn tile into its sorted slot while the rest of the hand
        // shifts.
        RegisterEvent("qp_napai", "qp_attach");
        RegisterEvent("qp_chapai", "qp_move");
        RegisterEvent("qp_chapai1", "qp_dettach");
        RegisterEvent("qp_static", "AnimationPublicCallBack", "qp_shouhui");
        RegisterEvent("qp_shouhui", "finishInsertCard");

        // Chi and peng share this chain; the mgp_ chain below reuses the same handlers, which
        // branch on m_eHandStatus.
        RegisterEvent("pp_napai", "pp_attach");
        RegisterEvent("pp_fangpai", "pp_dettachOne");
        RegisterEvent("pp_napais", "pp_attachMore");
        RegisterEvent("pp_fangpais", "pp_dettachMore");
        RegisterEvent("pp_shouhui", "finishPengCard");
        RegisterEvent("pp_static1", "AnimationPublicCallBack", "pp_napais");
        RegisterEvent("pp_static2", "AnimationPublicCallBack", "pp_shouhui");

        RegisterEvent("mgp_napai", "pp_attach");
        RegisterEvent("mgp_fangpai", "pp_dettachOne");
        RegisterEvent("mgp_napais", "pp_attachMore");
        RegisterEvent("mgp_fangpais", "pp_dettachMore");
        RegisterEvent("mgp_shouhui", "finishMGangCard");
        RegisterEvent("mgp_static1", "AnimationPublicCallBack", "mgp_napais");
        RegisterEvent("mgp_static2", "AnimationPublicCallBack", "mgp_shouhui");

        // Concealed-kong chain, started by ContinueAGang after the left hand's part.
        RegisterEvent("rgp_napai", "rgp_attach");
        RegisterEvent("rgp_fangpai", "rgp_dettachOne");
        RegisterEvent("rgp_napais", "rgp_attachMore");
        RegisterEvent("rgp_fangpais", "rgp_dettachMore");
        RegisterEvent("rgp_shouhui", "rgp_anGangEnd");
        RegisterEvent("rgp_static1", "AnimationPublicCallBack", "rgp_napais");
        RegisterEvent("rgp_static2", "AnimationPublicCallBack", "rgp_shouhui");

        RegisterEvent("bgp_napai", "bgp_attach");
        RegisterEvent("bgp_fangpai", "bgp_dettach");
        RegisterEvent("bgp_static1", "AnimationPublicCallBack", "bgp_shouhui");
        RegisterEvent("bgp_shouhui", "finishBuGang");

        // Tidy-up chain run by AdjustCards after a discard with no new tile pending.
        RegisterEvent("rhp_napai", "rhp_attach");
        RegisterEvent("rhp_move", "rhp_move");
        RegisterEvent("rhp_shouhui", "finishAdjustCard");

        // Win on another player's discard: the rhuop_ clips use both hands for hands over four
        // tiles and the dhuop_ clips use only the right hand otherwise.
        RegisterEvent("rhuop_napai", "huop_attach");
        RegisterEvent("rhuop_fangpai", "huop_dettachOne");
        RegisterEvent("rhuop_static1", "AnimationPublicCallBack", "rhuop_shouhui1");
        RegisterEvent("rhuop_shouhui1", "huop_handback");
        RegisterEvent("rhuop_napais", "huop_attachMore");
        RegisterEvent("rhuop_tuipai", "huop_dettachMore");
        RegisterEvent("rhuop_tuipai2", "huop_dettachMore2");
        RegisterEvent("rhuop_shouhui2", "finishHuOther");
        RegisterEvent("dhuop_napais", "dhuop_attachMore");
        RegisterEvent("dhuop_tuipai", "dhuop_dettachMore");
        RegisterEvent("dhuop_shouhui2", "finishHuOther");

        RegisterEvent("rzimo_napai", "zimo_attach");
        RegisterEvent("rzimo_fangpai", "zimo_dettachOne");
        RegisterEvent("rzimo_static1", "AnimationPublicCallBack", "rzimo_shouhui1");
        RegisterEvent("rzimo_shouhui1", "zimo_handback");
        RegisterEvent("rzimo_napais", "zimo_attachMore");
        RegisterEvent("rzimo_tuipai", "zimo_dettachMore");
        RegisterEvent("rzimo_tuipai2", "zimo_dettachMore2");
        RegisterEvent("rzimo_shouhui2", "finishHuSelf");
        RegisterEvent("dzimo_napais", "dzimo_attachMore");
        RegisterEvent("dzimo_tuipai", "dzimo_dettachMore");
        RegisterEvent("dzimo_shouhui2", "finishHuSelf");

        // Every state runs at 1.95; qp_chapai1 at half of that, 0.975; the three tmp_ clips at 0.7
        // of it, about 1.37.
        foreach( AnimationState state in animation )
        {
            state.speed = ANIMATION_SPEED_RATE;
            if( state.name == "qp_chapai1" )
            {
                state.speed /= 2.0f;
            }
            else if( state.name == "tmp_fangpai"
                || state.name == "tmp_shouhui"
                || state.name == "tmp_static"
            )
            {
                state.speed *= 0.7f;
            }
        }
    }
    
    /// <summary>
    /// Set before a discard to mark it as the tile that declares ting.
    /// </summary>
    public void SetWillTing( bool ting )
    {
        m_bWillTing = ting;
    }

    void OnDestroy()
    {
        m_sknMeshHand = null;
    }

    /// <summary>
    /// Chooses the effect shown on the winning tile; EN_NULL makes BindEffect fail, so the win
    /// chain continues without waiting for a particle callback.
    /// </summary>
    public void SetHuEffect( EFFECT_NAME ef )
    {
        m_eHuEffect = ef;
    }

    /// <summary>
    /// Effect used by HuOther and zimo_handback; Clear resets it to EN_NULL.
    /// </summary>
    private EFFECT_NAME m_eHuEffect = EFFECT_NAME.EN_NULL;

    /// <summary>
    /// Reports m_bCanReplaceHand, which Clear and the field initializer set to true.
    /// </summary>
    public bool CanReplaceHand()
    {
        return m_bCanReplaceHand;
    }

    #region copy from skinScript
    [HideInInspector]
    public bool m_bIsBoy
    {
        get { return bIsBoy; }
        set { bIsBoy = value; }
    }
    /// <summary>
    /// Moves this hand's state to another AnimateScript. The lists, tiles and MainLogic reference
    /// are handed over and nulled here, so this instance must not touch those members until Clear
    /// gives it new ones. Status, flags and the kong index are copied and kept.
    /// </summary>
    public void CloneScriptValue(ref AnimateScript anis)
    {
        anis.m_eHandStatus = m_eHandStatus;
        anis.m_objToAttached = m_objToAttached;
        m_objToAttached = null;
        anis.objMoreAttached = objMoreAttached;
        objMoreAttached = null;
        anis.m_buGangActIndex = m_buGangActIndex;
        anis.m_bReverse = m_bReverse;
        anis.m_bIfTui = m_bIfTui;
        anis.m_bCanPlayCard = m_bCanPlayCard;
        anis.m_mainLogic = m_mainLogic;
        m_mainLogic = null;
        anis.m_abortList = m_abortList;
        m_abortList = null;
        anis.m_actionList = m_actionList;
        m_actionList = null;
        anis.m_mjInHand = m_mjInHand;
        m_mjInHand = null;
        anis.m_flowerList = m_flowerList;
        m_flowerList = null;
        anis.m_mjInNew = m_mjInNew;
        m_mjInNew = null;
    }
    /// <summary>
    /// Acts only when the seat changes. It drops the cached left hand so GetLeftHand looks up the
    /// new seat's object, and sets the mesh alpha: seat 1 gets 1.25 times the original alpha (0.6
    /// becomes 0.75), every other seat gets the original.
    /// </summary>
    public void SetPlayerIndex(int i)
    {
        if (i != m_iPlayerIndex)
        {
            m_iPlayerIndex = i;
            m_cLeftHand = null;
            if (m_sknMeshHand)
            {
                Color col = m_sknMeshHand.material.color;
                if (m_iPlayerIndex == 1)
                {
                    col.a = 1.25f * m_fOriginAlpha;
                }
                else
                {
                    col.a = m_fOriginAlpha;
                }
                m_sknMeshHand.material.color = col;
            }
        }
    }
    /// <summary>
    /// Finds "lhand" plus the seat index, for example "lhand2", and caches it; a null result is not
    /// cached, so the search repeats on the next call.
    /// </summary>
    public GameObject GetLeftHand()
    {
        if (m_cLeftHand == null)
        {
            m_cLeftHand = GameObject.Find("lhand" + m_iPlayerIndex);
        }
        return m_cLeftHand;
    }
    /// <summary>
    /// Applies lerp factor f between the saved start and target poses to the camera; without a
    /// camera it logs and leaves m_fProgress unchanged.
    /// </summary>
    private void _setCameraMoveProgress(float f)
    {
        if (m_cameraObject == null)
        {
            m_cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
            if (m_cameraObject == null)
            {
                Logger.Log("camera is null");
                return;
            }
        }
        m_fProgress = f;
        m_cameraObject.transform.localPosition = Vector3.Lerp(m_localPostion, m_targetPostion, m_fProgress);
        m_cameraObject.transform.localRotation = Quaternion.Lerp(m_localRotation, m_targetRotation, m_fProgress);
    }
    /// <summary>
    /// Flips the sort direction and re-sorts the hand, passing the very large speed 10000 to
    /// MoveTo, the same value UpdateAllCardPos uses.
    /// </summary>
    public void ReverseSortOrder()
    {
        m_bReverse = !m_bReverse;
        _updateCard(10000f);
    }
    /// <summary>
    /// Empties the lists in place, unlike Clear, so any holder of the same list objects sees them
    /// emptied; the seat, sort direction and camera state are kept.
    /// </summary>
    public void ClearTable()
    {
        m_bAjustUseLeftHand = false;
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        m_objToAttached = null;
        objMoreAttached.Clear();
        m_buGangActIndex = -1;
        m_bCanPlayCard = false;
        m_abortList.Clear();
        m_actionList.Clear();
        m_mjInHand.Clear();
        m_flowerList.Clear();
        m_mjInNew = null;

    }
    /// <summary>
    /// Removes only the first matching entry and reports whether one was found.
    /// </summary>
    public bool RemoveAbortCard(GameObject go)
    {
        for (int i = 0; i < m_abortList.Count; i++)
        {
            if ((GameObject)m_abortList[i] == go)
            {
                m_abortList.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Attaches the named effect above a tile, replacing any effect already there, and plays its
    /// sound when one is listed. It returns false for EN_NULL or when MainLogic gives no effect
    /// object. The HuOther and zimo callers use false to continue at once instead of waiting for
    /// ParticleFinish.
    /// </summary>
    private bool BindEffect( EFFECT_NAME t_effect, Transform transform, int updown, ParticleDirector.EventHandler func )
    {
        int index = (int)t_effect;
        if( index >= EFFECT_NAME_ENTRY.Length ) //EFFECT_NAME.EN_NULL 不在索引里
        {
            return false;
        }

        RemoveEffect(transform);
        var g = m_mainLogic.GetEffect(EFFECT_NAME_ENTRY[index]);
        if (g != null)
        {
            // Height offset is the tile's z size times updown, so updown 1 places the effect one
            // tile size above.
            g.transform.localPosition = transform.localPosition + new Vector3(0, TableCoord.GetMJSize().z * updown, 0f);
            g.transform.parent = transform; //Make the game object a 'child' of the attach point.
            g.name = "MJ_EFFECT";

            ParticleDirector director = g.GetComponentInChildren<ParticleDirector>();
            // func is attached only when a ParticleDirector exists; with no director the call only
            // logs and no finish callback is wired.
            if( director != null && func != null )
            {
                director.ParticleFinish += func;
            }
            else if( director == null && func != null )
            {
                Logger.Log("effect script not bind!");
            }
            // Entries that are string.Empty in EFFECT_MUSIC_ENTRY play no sound.
            if( EFFECT_MUSIC_ENTRY[index] != string.Empty )
            {
                SoundController.Instance().PlayEffect
                (
                    EFFECT_MUSIC_ENTRY[index]
                    , 1
                );
            }
            return true;
        }
        return false;
    }

    private bool BindEffect(EFFECT_NAME effectName, Transform transform, int updown)
    {
        return BindEffect( effectName, transform, updown, null );
    }

    /// <summary>
    /// Detaches the child before Destroy because Unity destroys objects at the end of the frame;
    /// without it, a Find for "MJ_EFFECT" later in the same frame could still return the dying
    /// effect.
    /// </summary>
    private void RemoveEffect(Transform transform)
    {
        var mj = transform.Find("MJ_EFFECT");
        if (mj != null)
        {
            mj.parent = null;
            Destroy(mj.gameObject);
        }
    }

    /// <summary>
    /// Parents obj to the bone at the bone's origin with a fixed (270, 180, 0) local rotation.
    /// </summary>
    private void BindBone(GameObject obj, string boneName)
    {
        Transform tr = GetBone(boneName, null);
        obj.transform.parent = tr; //Make the game object a 'child' of the attach point.
        obj.transform.localPosition = new Vector3();
        obj.transform.localRotation = Quaternion.Euler(new Vector3(270, 180, 0));
    }
    /// <summary>
    /// Offsets are tenths of a tile: leftAndright -1 gives x = +0.1 × tile width and UpAndDown 1
    /// gives +0.1 × tile depth upward, so passing i - 1 for three tiles fans them at -1, 0 and +1.
    /// </summary>
    private void BindBone(GameObject obj, string boneName, int leftAndright, int UpAndDown)
    {
        Transform tr = GetBone(boneName, null);
        obj.transform.parent = tr; //Make the game object a 'child' of the attach point.
        obj.transform.localRotation = Quaternion.Euler(new Vector3(270, 180, 0));
        obj.transform.localPosition = new Vector3(-leftAndright * TableCoord.GetMJSize().x / 10.0f, UpAndDown * TableCoord.GetMJSize().z / 10.0f, 0);
    }

    /// <summary>
    /// Adds an event at state.length, the clip's end, calling funName on this object; a missing
    /// clip logs and shows error code "0x100004" and nothing is registered.
    /// </summary>
    private void RegisterEvent(string aniName, string funName)
    {
        AnimationState state = animation[aniName];
        if (state == null)
        {
            Logger.Log("RegisterEvent(" + m_iPlayerIndex + ")" + aniName);
            MessageBox.Instance().ShowCommonError("0x100004", aniName);
            return;
        }
        if (System.Array.IndexOf<string>(INSTANTIATE_ANI_NAME, aniName) != -1)
        {
            // The cloned clip replaces the old one under the same name, and the state is fetched
            // again because removing the clip removes its old state.
            AnimationClip oldClip = state.clip;
            AnimationClip newClip = Instantiate(oldClip) as AnimationClip;
            newClip.name = oldClip.name;
            animation.RemoveClip(oldClip);
            animation.AddClip(newClip, newClip.name);

            state = animation[aniName];
        }
        if (state == null)
        {
            Logger.Log("RegisterEvent2(" + m_iPlayerIndex + ")" + aniName);
            MessageBox.Instance().ShowCommonError("0x100005", aniName);
            return;
        }
        AnimationEvent evt =  new AnimationEvent();
        evt.time = state.length;
        evt.functionName = funName;
        state.clip.AddEvent(evt);
    }
    /// <summary>
    /// Same as the two-argument overload but also stores para, which AnimationPublicCallBack reads
    /// as the clip to play next.
    /// </summary>
    private void RegisterEvent(string aniName, string funName,string para)
    {
        AnimationState state = animation[aniName];
        if (state == null)
        {
            Logger.Log("RegisterEvent");
            MessageBox.Instance().ShowCommonError("0x100006", aniName);
            return;
        }
		
        if (System.Array.IndexOf<string>(INSTANTIATE_ANI_NAME, aniName) != -1)
        {
            AnimationClip oldClip = state.clip;
            AnimationClip newClip = Instantiate(oldClip) as AnimationClip;
            newClip.name = oldClip.name;
            animation.RemoveClip(oldClip);
            animation.AddClip(newClip, newClip.name);

            state = animation[aniName];
        }
        if (state == null)
        {
            Logger.Log("RegisterEvent2(" + m_iPlayerIndex + ")" + aniName);
            MessageBox.Instance().ShowCommonError("0x100007", aniName);
            return;
        }

        AnimationEvent evt = new AnimationEvent();
        evt.time = state.length;
        evt.functionName = funName;
        evt.stringParameter = para;
        state.clip.AddEvent(evt);
    }
    /// <summary>
    /// Plays the clip named in the event's string parameter; the static clips use it to start their
    /// follow-up clip.
    /// </summary>
    private void AnimationPublicCallBack(AnimationEvent evt)
    {
        animation.Play(evt.stringParameter);
    }
	
    /// <summary>
    /// Checks the new tile first, then the hand in list order, and returns the first tile whose
    /// value matches, or null.
    /// </summary>
    public GameObject FindCardByValue(int val)
    {
        if (m_mjInNew != null && m_mjInNew.GetComponent<MJValue>().m_iValue == val)
        {
            return m_mjInNew;
        }
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            if (((MJValue)m_mjInHand[i]).m_iValue == val)
            {
                return ((MJValue)m_mjInHand[i]).gameObject;
            }
        }
        return null;
    }
    public void Show(bool show)
    {
        // Hides or shows the hand mesh and any HandJewelryAttach together.
        if (m_sknMeshHand)
        {
            m_sknMeshHand.enabled = show;
        }
		
		HandJewelryAttach ja = this.GetComponent<HandJewelryAttach>();
		if( ja != null )
		{
			ja.SetActive(show);
		}
    }
    /// <summary>
    /// Searches direct children first, then recurses depth-first, caching each hit. The cache is
    /// keyed by name only, so a cached bone is returned even when a different root tr is passed.
    /// </summary>
    public Transform GetBone(string name, Transform tr)
    {
        if (tr == null) tr = transform;
        if (m_lastFoundedBone != null && name.CompareTo(m_lastFoundedBoneName) == 0)
        {
            return m_lastFoundedBone;
        }

        foreach (Transform child in tr)
        {
            if (child.name == name)
            {
                m_lastFoundedBone = child;
                m_lastFoundedBoneName = name;
                return child;
            }
        }
        Transform found = null;
        foreach (Transform child in tr)
        {
            found = GetBone(name, child);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
    //显示和牌用中间的牌作为效果位置
    private void StartWaveEffect()
    {
        // Runs only in ST_HU, so a push-down (ST_PUSHDOWN) plays no wave. The hu_3 effect goes at
        // the middle tile, index Count / 2: 13 tiles give index 6. On an empty hand index 0 fails
        // the bounds check and only logs.
        if (m_eHandStatus == HAND_STATUS.ST_HU)
        {
            SoundController.Instance().PlayEffect("esound/effect/push_down", 1);
            int index = m_mjInHand.Count / 2;
            if (index < m_mjInHand.Count )
            {
                Transform tr = ((MJValue)m_mjInHand[index]).transform;
                // The effect is placed at table height under the tile, then raised 0.10.
                Vector3 v = new Vector3(tr.position.x, TableCoord.tableH, tr.position.z);
                GameObject _obj = m_mainLogic.GetEffect(EFFECT_NAME_ENTRY[(int)EFFECT_NAME.EN_COMMON_HU_03]);
                if (_obj != null)
                {
                    _obj.transform.localPosition = v + new Vector3(0, 0.10f, 0);
                }
                else
                {
                    Logger.Log("StartWaveEffect: hu_3 resouce may not loaded.");
                }
            }
            else
            {
                Logger.Log("StartWaveEffect: index=" + index + " m_mjInHand.Count=" + m_mjInHand.Count);
            }
        }
    }
    /// <summary>
    /// Coroutine that waits half a second before asking MainLogic for the wave effect at pos.
    /// </summary>
    private IEnumerator _startWave(Vector3 pos)
    {
        yield return new WaitForSeconds(0.5f);
        if (!m_mainLogic.CreateWaveEffect(pos))
        {
            Logger.Log("StartWaveEffect: wave resouce may not loaded.");
        }
    }
    
    /// <summary>
    /// Targets the hu camera pose for this script's own seat, m_iPlayerIndex; the argument i is not
    /// read. It saves the current pose as the start and tells NewSkinScript the camera is moving.
    /// Without a camera it calls OnCameraMoved at once, so the win chain still continues.
    /// </summary>
    public void MoveCameraToPlayer(int i)
    {
        m_targetRotation = Quaternion.Euler(TableCoord.GetHuCameraRot(m_iPlayerIndex));
        m_targetPostion = TableCoord.GetHuCameraPos(m_iPlayerIndex);

        if (m_cameraObject == null)
        {
            m_cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
            if (m_cameraObject == null)
            {
                Logger.Log("camera is null");
                OnCameraMoved();
                return;
            }
        }
        NewSkinScript nss = NewSkinScript.Instance();
        if (nss != null)
        {
            nss.SetIsMoveCamera(true);
        }
        m_localPostion = m_cameraObject.transform.localPosition;
        m_localRotation = m_cameraObject.transform.localRotation;
        m_fProgress = 0f;
        m_cameraStatus = CAMERA_MOVE_STATUS.MOVE_TO_PLAYER;
    }
    public void MoveCameraBack()
    {
        // Target is the pose saved by MoveCameraToPlayer; it must be read before the start pose is
        // overwritten two steps below.
        m_targetPostion = m_localPostion;
        m_targetRotation = m_localRotation;

        // Without a camera the move is skipped and OnCameraMovedBack reports the finish at once.
        if (m_cameraObject == null)
        {
            m_cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
            if (m_cameraObject == null)
            {
                Logger.Log("camera is null");
                OnCameraMovedBack();
                return;
            }
        }
        m_localPostion = m_cameraObject.transform.localPosition;
        m_localRotation = m_cameraObject.transform.localRotation;
        m_fProgress = 0f;
        m_cameraStatus = CAMERA_MOVE_STATUS.MOVE_TO_STANDARD;
    }
    /// <summary>
    /// Advances progress by deltaTime × 3. When it reaches 1, it clamps, stops the move and runs
    /// the callback before the final lerp in the same frame. At 60 frames per second that takes
    /// about 20 frames.
    /// </summary>
    void Update()
    {
        if (m_cameraStatus == CAMERA_MOVE_STATUS.MOVE_NULL)
        {
            return;
        }
        if (m_cameraStatus == CAMERA_MOVE_STATUS.MOVE_TO_PLAYER)
        {
            m_fProgress += Time.deltaTime * AnimateScript.MOVE_SPEED;
            if (m_fProgress >= 1)
            {
                m_fProgress = 1f;
                m_cameraStatus = CAMERA_MOVE_STATUS.MOVE_NULL;
                OnCameraMoved();
            }
            _setCameraMoveProgress(m_fProgress);
        }
        else if (m_cameraStatus == CAMERA_MOVE_STATUS.MOVE_TO_STANDARD)
        {
            m_fProgress += Time.deltaTime * AnimateScript.MOVE_SPEED;
            if (m_fProgress >= 1)
            {
                m_fProgress = 1f;
                m_cameraStatus = CAMERA_MOVE_STATUS.MOVE_NULL;
                OnCameraMovedBack();
            }
            _setCameraMoveProgress(m_fProgress);
        }
    }
    /// <summary>
    /// Resumes the win chain after the camera arrives: huop_handback2 for a win on a discard,
    /// zimo_handback2 for a self-drawn win.
    /// </summary>
    public void OnCameraMoved()
    {
        if( m_cCameraMoveCallBack.bHuOther )
        {
            huop_handback2(null);
        }
        else
        {
            zimo_handback2(null);
        }
    }
    /// <summary>
    /// Ends a camera return: it clears the move flag and reports the win to MainLogic with true for
    /// a self-drawn win and false for a win on a discard.
    /// </summary>
    public void OnCameraMovedBack()
    {
        NewSkinScript nss = NewSkinScript.Instance();
        if (nss != null)
        {
            nss.SetIsMoveCamera(false);
        }
        m_cCameraMoveCallBack.bNeedMoveCamera = false;
        if( m_cCameraMoveCallBack.bHuOther )
        {
            m_mainLogic.OnFinishHu(false);
        }
        else
        {
            m_mainLogic.OnFinishHu(true);
        }
    }
    /// <summary>
    /// Puts a tile into this hand. For seats other than 1 its value is zeroed unless
    /// m_bNeedClearValue was cleared for this one call. With move, _updateCard re-lays the hand at
    /// MOVE_SPEED_RATE; otherwise the hand is sorted and each tile gets its slot with speed 0.
    /// </summary>
    public void AddCard(GameObject card, bool move)
    {
        MJValue mjv = card.GetComponent<MJValue>();
        mjv.m_iPlayer = m_iPlayerIndex;
        mjv.m_bInHand = true;
        if (m_iPlayerIndex != 1)
        {
            if (m_bNeedClearValue)
            {
                mjv.SetValue(0);
            }
            else
            {
                m_bNeedClearValue = true;
            }
        }

        m_mjInHand.Add(mjv);
        if (move)
        {
            _updateCard( MOVE_SPEED_RATE );
        }
        else
        {
            m_mjInHand.Sort(MJSorter.GetSorter(m_bReverse));
            for (int i = 0; i < m_mjInHand.Count; i++)
            {
                ((MJValue)m_mjInHand[i]).SetIndexInHand(i);
                ((MJValue)m_mjInHand[i]).MoveTo(TableCoord.GetHandCardPos(m_iPlayerIndex, i, m_actionList.Count), TableCoord.GetHandCardRotate(m_iPlayerIndex), 0.0f);
            }
        }
    }
    /// <summary>
    /// Takes a tile out of the hand. With sort false the remaining tiles keep their old index in
    /// hand while being re-laid by list order. pp_attach and rgp_dettachOne rely on that old index
    /// through GetIndexInHand after the claim methods remove tiles this way.
    /// </summary>
    public void RemoveCard(GameObject card, bool sort, bool move)
    {
        MJValue mjv = card.GetComponent<MJValue>();
        mjv.m_bInHand = false;
        m_mjInHand.Remove(mjv);
        if (move)
        {
            _updateCard( MOVE_SPEED_RATE );
        }
        else
        {
            if (sort)
            {
                m_mjInHand.Sort(MJSorter.GetSorter(m_bReverse));
            }
            for (int i = 0; i < m_mjInHand.Count; i++)
            {
                if (sort)
                {
                    ((MJValue)m_mjInHand[i]).SetIndexInHand(i);
                }
                ((MJValue)m_mjInHand[i]).MoveTo(TableCoord.GetHandCardPos(m_iPlayerIndex, i, m_actionList.Count), TableCoord.GetHandCardRotate(m_iPlayerIndex), 0.0f);
            }
        }
    }
    /// <summary>
    /// Like the overload below but shifts every slot by offset, so offset 1 puts the first tile in
    /// slot 1.
    /// </summary>
    private void _updateCard(float spd, int offset)
    {
        m_mjInHand.Sort(MJSorter.GetSorter(m_bReverse));
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            ((MJValue)m_mjInHand[i]).SetIndexInHand(i);
            ((MJValue)m_mjInHand[i]).MoveTo(TableCoord.GetHandCardPos(m_iPlayerIndex, i + offset, m_actionList.Count), TableCoord.GetHandCardRotate(m_iPlayerIndex), spd, 1);
        }
    }
    /// <summary>
    /// Sorts the hand, renumbers each tile and moves it to its slot at spd. Callers often pass
    /// state.speed / state.length: speed 1.95 over a 1.0 second clip gives 1.95.
    /// </summary>
    private void _updateCard(float spd)
    {
        m_mjInHand.Sort(MJSorter.GetSorter(m_bReverse));
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            ((MJValue)m_mjInHand[i]).SetIndexInHand(i);
            ((MJValue)m_mjInHand[i]).MoveTo(TableCoord.GetHandCardPos(m_iPlayerIndex, i, m_actionList.Count), TableCoord.GetHandCardRotate(m_iPlayerIndex), spd, 1);
        }
    }

    /// <summary>
    /// Highlights every discard and every claimed-set tile whose value matches; ActionInfo.cards
    /// has four slots, with null where a chi or peng leaves the fourth empty.
    /// </summary>
    public void SetAbortAndActionSelected(int m_iValue)
    {
        for (int i = 0; i < m_abortList.Count; i++)
        {
            if (m_iValue == ((GameObject)m_abortList[i]).GetComponent<MJValue>().m_iValue)
            {
                ((GameObject)m_abortList[i]).GetComponent<MJValue>().SetSelected(true);
            }
        }
        for (int i = 0; i < m_actionList.Count; i++)
        {
            ActionInfo info = (ActionInfo)m_actionList[i];
            for (int k = 0; k < 4; k++)
            {
                if (info.cards[k] != null && info.cards[k].GetComponent<MJValue>().m_iValue == m_iValue)
                {
                    info.cards[k].GetComponent<MJValue>().SetSelected(true);
                }
            }
        }
    }
    /// <summary>
    /// Clears the highlight on every discard and claimed-set tile.
    /// </summary>
    public void ClearAbortAndActionSelected()
    {
        for (int i = 0; i < m_abortList.Count; i++)
        {
            ((GameObject)m_abortList[i]).GetComponent<MJValue>().SetSelected(false);
        }
        for (int i = 0; i < m_actionList.Count; i++)
        {
            ActionInfo info = (ActionInfo)m_actionList[i];
            for (int k = 0; k < 4; k++)
            {
                if (info.cards[k] != null)
                {
                    info.cards[k].GetComponent<MJValue>().SetSelected(false);
                }
            }
        }
    }
    /// <summary>
    /// Highlights the given tile if it is in the hand, otherwise if it is the new tile.
    /// </summary>
    public void SetSelfHandSelected(MJValue mjvs)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            MJValue mjv = (MJValue)m_mjInHand[i];
            if (mjv == mjvs)
            {
                mjv.SetSelected(true);
                return;
            }
        }

        if (m_mjInNew != null
            && mjvs == m_mjInNew.GetComponent<MJValue>()
        )
        {
            m_mjInNew.GetComponent<MJValue>().SetSelected(true);
        }
    }
    /// <summary>
    /// With all false it stops at the first matching hand tile and leaves the new tile alone; the
    /// new tile is checked only when all is true or no hand tile matched.
    /// </summary>
    public void SetSelfHandSelected(int cardValue, bool all)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            MJValue mjv = (MJValue)m_mjInHand[i];
            if (mjv.m_iValue == cardValue)
            {
                mjv.SetSelected(true);
                if (!all)
                {
                    return;
                }
            }
        }

        if (m_mjInNew != null
            && m_mjInNew.GetComponent<MJValue>().m_iValue == cardValue
        )
        {
            m_mjInNew.GetComponent<MJValue>().SetSelected(true);
        }
    }
    /// <summary>
    /// Disables every hand tile, and the new tile, whose value is not listed in cardNotIn; an empty
    /// array disables all of them and a null array throws on Length.
    /// </summary>
    public void SetSelfHandDisableIfNotIn(int[] cardNotIn)
    {
        bool found;
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            MJValue mjv = (MJValue)m_mjInHand[i];
            found = false;
            for (int k = 0; k < cardNotIn.Length; k++)
            {
                if (mjv.m_iValue == cardNotIn[k])
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                mjv.SetDisable(true);
            }
        }
        found = false;
        if (m_mjInNew != null)
        {
            MJValue mjv = m_mjInNew.GetComponent<MJValue>();
            for (int k = 0; k < cardNotIn.Length; k++)
            {
                if (mjv.m_iValue == cardNotIn[k])
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                mjv.SetDisable(true);
            }
        }
    }
    /// <summary>
    /// Re-enables every disabled tile in the hand and the new tile.
    /// </summary>
    public void ClearDisable()
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            MJValue mjv = (MJValue)m_mjInHand[i];
            if(mjv.IsDisable())
            {
                mjv.SetDisable(false);
            }
        }

        if (m_mjInNew != null
            && m_mjInNew.GetComponent<MJValue>().IsDisable()
        )
        {
            m_mjInNew.GetComponent<MJValue>().SetDisable(false);
        }
    }
    
    //For Net part, clear the select infomation
    public void ClearSelect()
    {
        // Clears the highlight on every hand tile and on the new tile.
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            MJValue mjv = (MJValue)m_mjInHand[i];
            mjv.SetSelected(false);
        }
        if (m_mjInNew)
        {
            m_mjInNew.GetComponent<MJValue>().SetSelected(false);
        }
    }
    /// <summary>
    /// Marks the win as one that moves the camera before starting the normal win-on-discard chain.
    /// </summary>
    public void HuOtherBig(GameObject card)
    {
        m_cCameraMoveCallBack.bNeedMoveCamera = true;
        m_cCameraMoveCallBack.bHuOther = true;
        m_cCameraMoveCallBack.card = card;
        HuOther(card);
    }
    /// <summary>
    /// Starts a win on a discard. If the win effect binds, the room light goes off and
    /// ContinueHuOther runs when the particles finish. Otherwise ContinueHuOther runs at once with
    /// null, and the light is left alone.
    /// </summary>
    public void HuOther(GameObject card)
    {
        m_eHandStatus = HAND_STATUS.ST_HU;
        m_objToAttached = card;
        if( !BindEffect( m_eHuEffect, m_objToAttached.transform, 1
            , new ParticleDirector.EventHandler( ContinueHuOther )
            )
        )
        {
            ContinueHuOther(null);
        }
        else
        {
            m_mainLogic.TurnOffLight(true);
        }

    }
    /// <summary>
    /// A non-null argument means the effect callback called it, so the light that HuOther turned
    /// off is turned back on.
    /// </summary>
    public void ContinueHuOther( GameObject ignore )
    {
        if( ignore != null )
        {
            m_mainLogic.TurnOffLight(false);
        }

        NewSkinScript.Instance().HideHuEffect(string.Empty);

        // The hand's start curve ends at the win tile so rhuop_napai picks it up there.
        SetTranslatePos("rhuop_napai", transform.localPosition, m_objToAttached.transform.localPosition, true);
        animation.Play("rhuop_napai");
    }
    /// <summary>
    /// Same as HuOtherBig for a self-drawn win.
    /// </summary>
    public void HuSelfBig(GameObject card)
    {
        m_cCameraMoveCallBack.bHuOther = false;
        m_cCameraMoveCallBack.bNeedMoveCamera = true;
        m_cCameraMoveCallBack.card = card;
        HuSelf(card);
    }
    /// <summary>
    /// Unlike HuOther, the win effect is bound later, in zimo_handback, after the tile is laid
    /// down.
    /// </summary>
    public void HuSelf(GameObject card)
    {
        m_eHandStatus = HAND_STATUS.ST_HU;
        m_objToAttached = card;
        SetTranslatePos("rzimo_napai", transform.localPosition, card.transform.localPosition, true);
        animation.Play("rzimo_napai");
    }
    /// <summary>
    /// Moves flower tiles from the hand to the flower row, then adds the replacement tiles with
    /// animation. Seat 1 looks each flower up by value. Other seats turn their first hand tile into
    /// the flower. A flower that seat 1 cannot find logs and returns, so later flowers and all
    /// replacements are skipped.
    /// </summary>
    public void FlowerCard(System.Collections.ArrayList flower, System.Collections.ArrayList card)
    {
        for (int i = 0; i < flower.Count; i++)
        {
            bool found = false;
            MJValue mjv = null;
            if (m_iPlayerIndex == 1)
            {
                // The scan runs from the end without breaking, so the last match assigned is the
                // lowest index: flowers at 2 and 7 select index 2.
                for (int k = m_mjInHand.Count - 1; k >= 0; k--)
                {
                    if (((MJValue)m_mjInHand[k]).m_iValue == (int)flower[i])
                    {
                        mjv = (MJValue)m_mjInHand[k];
                        found = true;
                    }
                }
                // The new tile is used only when no hand tile matched, and it stops being the new
                // tile.
                if (!found && m_mjInNew != null && m_mjInNew.GetComponent<MJValue>().m_iValue == (int)flower[i])
                {
                    mjv = m_mjInNew.GetComponent<MJValue>();
                    m_mjInNew = null;
                    found = true;
                }
                if (!found)
                {
                    Logger.Log("error: ("+m_iPlayerIndex+")the specail card not found." + (int)flower[i]);
                    return;
                }
                RemoveCard(mjv.gameObject, false, false);
                m_flowerList.Add(mjv.gameObject);
                mjv.MoveTo(TableCoord.GetFlowerCardPos(m_iPlayerIndex, m_flowerList.Count), TableCoord.GetFlowerCardRot(m_iPlayerIndex), MOVE_SPEED_RATE, 1);
            }
            else
            {
                mjv = (MJValue)m_mjInHand[0];
                mjv.SetValue((int)flower[i]);
                RemoveCard(mjv.gameObject, false, false);
                m_flowerList.Add(mjv.gameObject);
                mjv.MoveTo(TableCoord.GetFlowerCardPos(m_iPlayerIndex, m_flowerList.Count), TableCoord.GetFlowerCardRot(m_iPlayerIndex), MOVE_SPEED_RATE, 1);
            }
        }
        for (int i = 0; i < card.Count; i++)
        {
            AddCard((GameObject)card[i], true);
        }
    }
    /// <summary>
    /// Starts a draw: the tile fades in, becomes the new tile and is parented to the hand bone. Its
    /// index is the slot after the last hand tile. Other seats show no value until mp_dettach.
    /// </summary>
    public void FetchCard(GameObject card)
    {
        m_eHandStatus = HAND_STATUS.ST_FETCHCARD;
        
        var m = card.GetComponent<MJValue>();
        m.FadeIn();

        m_objToAttached = card;
        m_mjInNew = card;

        m.m_iPlayer = m_iPlayerIndex;
        m.SetIndexInHand(m_mjInHand.Count);
        m.m_bInHand = true;
        // Stops any running clip so the hand starts the draw from a known state.
        animation.Stop();
        BindBone(m_objToAttached, strBoneName);
        if (m_iPlayerIndex != 1)
        {
            card.GetComponent<MJValue>().SetNullValue(true);
        }

        var newPos = TableCoord.GetNewCardPos(m_iPlayerIndex, m_actionList.Count); 

        //放牌的位置
        string aniName = string.Empty;
        // A seat in ting uses tmp_fangpai, whose curve reaches the new-tile slot at 40% of the
        // clip instead of 80%.
        if ( m_iPlayerIndex >= 0
            && m_iPlayerIndex < 4
            && m_mainLogic != null
            && m_mainLogic.m_bIfTing[m_iPlayerIndex]
            )
        {
            aniName = "tmp_fangpai";
            SetTranslatePos( aniName, transform.localPosition, newPos, 0.4f, true );
        }
        else
        {
            aniName = "m_napai";
            SetTranslatePos( aniName, transform.localPosition, newPos, true );
        }
        animation.Play( aniName );
    }
    /// <summary>
    /// Starts a discard. Seat 1 must have m_bCanPlayCard; other seats skip that check. The tile
    /// must be the new tile or in the hand, otherwise error "0x100008" is shown and false returned.
    /// It is moved into the flower or discard list before the hand reaches for it.
    /// </summary>
    public bool PlayCard(GameObject card)
    {
        if( !m_bCanPlayCard && m_iPlayerIndex == 1)
        {
            Logger.Log("PlayCard:can not play.");
            return false;
        }
        
        // True at once when the tile is the new tile; otherwise the hand list is searched.
        var 
        isInHand = card == m_mjInNew;
        if( !isInHand )
        {//try find from MJ Hand list
            foreach (MJValue mjv in m_mjInHand)
            {
                if (card == (mjv.gameObject))
                {
                    isInHand = true;
                    break;
                }
            }
        }
        if (!isInHand)
        {//Inconsistancy
            MessageBox.Instance().ShowCommonError("0x100008", card.GetComponent<MJValue>().m_iValue + string.Empty);
            return false;
        }
        m_eHandStatus = HAND_STATUS.ST_PLAYCARD;
        m_bCanPlayCard = false;
        m_objToAttached = card;
        // A tile played from the hand is removed and the hand re-sorted. When the new tile itself
        // is played, m_mjInNew stays set, and finishDapai uses that to tell the two cases apart.
        if (m_objToAttached != m_mjInNew)
        {
            RemoveCard(card, true, false);
        }
        else
        {
            if (m_mjInNew != null)
            {
                m_mjInNew.GetComponent<MJValue>().m_bInHand = false;
            }
        }
        m_objToAttached.GetComponent<MJValue>().m_iPlayer = m_iPlayerIndex;
        // Flowers have 0x40 in the high nibble, so a value such as 0x41 goes to the flower list.
        if ((m_objToAttached.GetComponent<MJValue>().m_iValue & 0xF0) == 0x40)
        {//is flower
            m_flowerList.Add(m_objToAttached);
        }
        else
        {
            m_abortList.Add(m_objToAttached);
        }

        SetTranslatePos("napai", transform.localPosition, m_objToAttached.transform.localPosition, true);
        animation.Play("napai");
        return true;
    }
    /// <summary>
    /// Moves the pending new tile into the hand. AddCard with move false sorts the hand and gives
    /// every tile its slot. The hand then reaches for the tile at its current position, m_curPos,
    /// and qp_attach carries it to m_targetPos.
    /// </summary>
    public void InsertCard()
    {
        if (m_mjInNew == null)
        {
            Logger.Log("InsertCard");
            MessageBox.Instance().ShowCommonError("0x100009");
            return;
        }

        m_objToAttached = m_mjInNew;
        m_mjInNew = null;
        AddCard(m_objToAttached, false);
        SetTranslatePos("qp_napai", transform.localPosition, m_objToAttached.GetComponent<MJValue>().m_curPos, true);
        animation.Play("qp_napai");
    }
    /// <summary>
    /// Claims a discard into a chi run starting at startValue. Other seats have hidden values, so
    /// two adjacent hand tiles are given the missing values first. The claimed tile is carried with
    /// the action effect, the two hand tiles are gathered and removed, and the set is added to
    /// m_actionList.
    /// </summary>
    public void ChiCard(GameObject card, int startValue)
    {
        m_eHandStatus = HAND_STATUS.ST_EAT;
        m_objToAttached = card;
        BindEffect(EFFECT_NAME.EN_ACTION_EFFECT, m_objToAttached.transform, 1);
        objMoreAttached.Clear();

        int cardValue = card.GetComponent<MJValue>().m_iValue;
        SetTranslatePos("pp_napai", transform.localPosition, m_objToAttached.GetComponent<MJValue>().m_curPos, true);
        if (m_iPlayerIndex != 1)
        {
            int j = 0;
            // Integer Random.Range excludes its maximum, so with 10 tiles and 2 flowers j is 2 to
            // 7 and j + 1 stays at most Count - 2.
            if (m_mjInHand.Count - 2 >= m_flowerList.Count)
            {
                j = UnityEngine.Random.Range(m_flowerList.Count, m_mjInHand.Count - 2);
            }
            else
            {
                j = UnityEngine.Random.Range(0, m_mjInHand.Count - 2);
            }
            // Picks the two missing values: with startValue 20 and a claimed 21 the tiles become
            // 20 and 22; with a claimed 20 they become 21 and 22.
            if (cardValue == startValue)
            {
                ((MJValue)m_mjInHand[j]).SetValue(startValue + 1);
                ((MJValue)m_mjInHand[j + 1]).SetValue(startValue + 2);
            }
            else if (startValue == cardValue - 1)
            {
                ((MJValue)m_mjInHand[j]).SetValue(startValue);
                ((MJValue)m_mjInHand[j + 1]).SetValue(startValue + 2);
            }
            else
            {
                ((MJValue)m_mjInHand[j]).SetValue(startValue);
                ((MJValue)m_mjInHand[j + 1]).SetValue(startValue + 1);
            }
        }
        // Takes the first hand tile of each run value other than the claimed one, so at most two
        // tiles are gathered.
        for (int i = 0; i < 3; i++)
        {
            if (cardValue == startValue + i)
            {
                continue;
            }
            for (int j = 0; j < m_mjInHand.Count; j++)
            {
                if (((MJValue)m_mjInHand[j]).m_iValue == startValue + i)
                {
                    objMoreAttached.Add(m_mjInHand[j]);
                    break;
                }
            }
        }
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            RemoveCard(((MJValue)objMoreAttached[i]).gameObject, false, false);
        }
        if (objMoreAttached.Count < 2)
        {
            Logger.Log("chiCard"+m_iPlayerIndex);
            MessageBox.Instance().ShowCommonError("0x100010");
            return;
        }
        // cards[0] is the claimed tile and cards[1] and cards[2] come from the hand; pp_dettachOne
        // later lays the claimed tile in the middle.
        ActionInfo info = new ActionInfo();
        info.at = ActionInfo.ACTION_TYPE.TYPE_CHI;
        info.cards[0] = m_objToAttached;
        info.cards[1] = ((MJValue)objMoreAttached[0]).gameObject;
        info.cards[2] = ((MJValue)objMoreAttached[1]).gameObject;

        m_actionList.Add(info);
        animation.Play("pp_napai");
    }
    /// <summary>
    /// Claims a discard into a peng: for other seats two adjacent hand tiles get the claimed value,
    /// then the first two matching tiles are gathered, removed and recorded with the claimed tile
    /// in cards[0].
    /// </summary>
    public void PengCard(GameObject card)
    {
        m_eHandStatus = HAND_STATUS.ST_PENG;

        m_objToAttached = card;
        BindEffect(EFFECT_NAME.EN_ACTION_EFFECT, m_objToAttached.transform, 1);
        objMoreAttached.Clear();
        int cardValue = card.GetComponent<MJValue>().m_iValue;
        SetTranslatePos("pp_napai", transform.localPosition, m_objToAttached.GetComponent<MJValue>().m_curPos, true);
        if (m_iPlayerIndex != 1)
        {
            int j = 0;
            if (m_mjInHand.Count - 2 >= m_flowerList.Count)
            {
                j = UnityEngine.Random.Range(m_flowerList.Count, m_mjInHand.Count - 2);
            }
            else
            {
                j = UnityEngine.Random.Range(0, m_mjInHand.Count - 2);
            }
            ((MJValue)m_mjInHand[j]).SetValue(cardValue);
            ((MJValue)m_mjInHand[j + 1]).SetValue(cardValue);
        }
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            if (((MJValue)m_mjInHand[i]).m_iValue == cardValue)
            {
                objMoreAttached.Add(m_mjInHand[i]);
            }
            if (objMoreAttached.Count >= 2)
            {
                break;
            }
        }
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            RemoveCard(((MJValue)objMoreAttached[i]).gameObject, false, false);
        }
        if (objMoreAttached.Count < 2)
        {
            Logger.Log("PengCard:");
            MessageBox.Instance().ShowCommonError("0x100011");
            return;
        }
        ActionInfo info = new ActionInfo();
        info.at = ActionInfo.ACTION_TYPE.TYPE_PENG;
        info.cards[0] = m_objToAttached;
        info.cards[1] = ((MJValue)objMoreAttached[0]).gameObject;
        info.cards[2] = ((MJValue)objMoreAttached[1]).gameObject;

        m_actionList.Add(info);
        animation.Play("pp_napai");
    }
    /// <summary>
    /// Claims a discard into an exposed kong with three matching hand tiles. The range ends at
    /// Count - 3, so j + 2 stays in range. Unlike peng, the action effect is bound after the clip
    /// starts.
    /// </summary>
    public void MGangCard(GameObject card)
    {
        m_eHandStatus = HAND_STATUS.ST_MGANG;

        m_objToAttached = card;
        objMoreAttached.Clear();
        int cardValue = card.GetComponent<MJValue>().m_iValue;
        SetTranslatePos("mgp_napai", transform.localPosition, m_objToAttached.GetComponent<MJValue>().m_curPos, true);
        if (m_iPlayerIndex != 1)
        {
            int j = 0;
            if (m_mjInHand.Count - 3 >= m_flowerList.Count)
            {
                j = UnityEngine.Random.Range(m_flowerList.Count, m_mjInHand.Count - 3);
            }
            else
            {
                j = UnityEngine.Random.Range(0, m_mjInHand.Count - 3);
            }
            ((MJValue)m_mjInHand[j]).SetValue(card.GetComponent<MJValue>().m_iValue);
            ((MJValue)m_mjInHand[j + 1]).SetValue(card.GetComponent<MJValue>().m_iValue);
            ((MJValue)m_mjInHand[j + 2]).SetValue(card.GetComponent<MJValue>().m_iValue);
        }
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            if (((MJValue)m_mjInHand[i]).m_iValue == cardValue)
            {
                objMoreAttached.Add(m_mjInHand[i]);
            }
            if (objMoreAttached.Count >= 3)
            {
                break;
            }
        }
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            RemoveCard(((MJValue)objMoreAttached[i]).gameObject, false, false);
        }
        if (objMoreAttached.Count < 3)
        {
            Logger.Log("MGangCard");
            MessageBox.Instance().ShowCommonError("0x100012");
            return;
        }
        ActionInfo info = new ActionInfo();
        info.at = ActionInfo.ACTION_TYPE.TYPE_EXPLICIT_GANG;
        info.cards[0] = m_objToAttached;
        info.cards[1] = ((MJValue)objMoreAttached[0]).gameObject;
        info.cards[2] = ((MJValue)objMoreAttached[1]).gameObject;
        info.cards[3] = ((MJValue)objMoreAttached[2]).gameObject;

        m_actionList.Add(info);
        animation.Play("mgp_napai");
        BindEffect(EFFECT_NAME.EN_ACTION_EFFECT, m_objToAttached.transform, 1);
    }
    /// <summary>
    /// Adds a tile to an existing peng. Other seats use the new tile, rewritten to val. Seat 1
    /// finds val anywhere in hand or new tile. The peng with that value becomes m_buGangActIndex,
    /// and lastObject returns the tile. Missing tile or peng shows an error and starts nothing.
    /// </summary>
    public void BuGangCard(int val, ref GameObject lastObject)
    {
        GameObject go = null;
        if (m_iPlayerIndex != 1)
        {
            m_mjInNew.GetComponent<MJValue>().SetValue(val);
            go = m_mjInNew;
            m_mjInNew = null;
        }
        else
        {
            go = FindCardByValue(val);
            if (go == null)
            {
                MessageBox.Instance().ShowCommonError("0x100013", val + string.Empty);
                return;
            }
            if (go == m_mjInNew)
            {
                m_mjInNew = null;
            }
        }
        m_buGangActIndex = -1;
        for (int i = 0; i < m_actionList.Count; i++)
        {
            ActionInfo ai = (ActionInfo)m_actionList[i];
            if (ai.at == ActionInfo.ACTION_TYPE.TYPE_PENG && ai.cards[0].GetComponent<MJValue>().m_iValue == go.GetComponent<MJValue>().m_iValue)
            {
                m_buGangActIndex = i;
                break;
            }
        }
        if (m_buGangActIndex == -1)
        {
            MessageBox.Instance().ShowCommonError("0x100014");
            return;
        }
        m_objToAttached = go;
        lastObject = go;
        // ArrayList.Remove does nothing when the tile is not in the list, so this call is harmless
        // when the tile was the new tile.
        RemoveCard(m_objToAttached, false, false);

        m_eHandStatus = HAND_STATUS.ST_GANG;
        SetTranslatePos("bgp_napai", transform.localPosition, go.transform.localPosition, true);
        animation.Play("bgp_napai");
    }
    /// <summary>
    /// Forms a concealed kong of value vl and needs a new tile. The set's first card is the new
    /// tile if it matches, otherwise the last matching hand tile. Up to three further matches are
    /// gathered. objMoreAttached must be empty on entry; the pp_ and rgp_ chains clear it when they
    /// finish.
    /// </summary>
    public void AGangCard(int vl)
    {
        m_eHandStatus = HAND_STATUS.ST_GANG;
        if (m_mjInNew == null)
        {
            Logger.Log("AGangCard");
            MessageBox.Instance().ShowCommonError("0x100015");
            return;
        }
        // Other seats have hidden values, so the new tile and three adjacent hand tiles are first
        // given the value vl.
        if (m_iPlayerIndex != 1)
        {
            m_mjInNew.GetComponent<MJValue>().SetValue(vl);
            int j = UnityEngine.Random.Range(0, m_mjInHand.Count - 3);
            ((MJValue)m_mjInHand[j]).SetValue(vl);
            ((MJValue)m_mjInHand[j + 1]).SetValue(vl);
            ((MJValue)m_mjInHand[j + 2]).SetValue(vl);
        }

        if (m_mjInNew.GetComponent<MJValue>().m_iValue == vl)
        {
            m_objToAttached = m_mjInNew;
            m_mjInNew = null;
        }
        else
        {
            for (int i = m_mjInHand.Count - 1; i >= 0; i--)
            {
                if (((MJValue)m_mjInHand[i]).m_iValue == vl)
                {
                    m_objToAttached = ((MJValue)m_mjInHand[i]).gameObject;
                    RemoveCard(m_objToAttached, false, false);
                    break;
                }
            }
        }

        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            MJValue mjv = (MJValue)m_mjInHand[i];
            if (mjv.m_iValue == vl && mjv.gameObject != m_objToAttached)
            {
                objMoreAttached.Add(m_mjInHand[i]);
            }
            if (objMoreAttached.Count >= 3)
            {
                break;
            }
        }
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            RemoveCard(((MJValue)objMoreAttached[i]).gameObject, false, false);
        }
        // The attached tile was already removed or was never in the hand; removing again changes
        // nothing.
        RemoveCard(m_objToAttached, false, false);
        if (objMoreAttached.Count < 3)
        {
            MessageBox.Instance().ShowCommonError("0x100016", vl + string.Empty);
            return;
        }
        ActionInfo info = new ActionInfo();
        info.at = ActionInfo.ACTION_TYPE.TYPE_HID_GANG;

        info.cards[0] = m_objToAttached;
        info.cards[1] = ((MJValue)objMoreAttached[0]).gameObject;
        info.cards[2] = ((MJValue)objMoreAttached[1]).gameObject;
        info.cards[3] = ((MJValue)objMoreAttached[2]).gameObject;

        m_actionList.Add(info);
        GameObject lf = GetLeftHand();
        // Other seats keep the tiles' values hidden while they move; rgp_dettachMore shows them
        // again.
        if (m_iPlayerIndex != 1)
        {
            for (int j = 0; j < objMoreAttached.Count; j++)
            {
                ((MJValue)objMoreAttached[j]).SetNullValue(true);
            }
            m_objToAttached.GetComponent<MJValue>().SetNullValue(true);
        }
        // The left hand collects the three tiles at the middle one; ContinueAGang starts the right
        // hand's part.
        lf.GetComponent<LhandScript>().PlayAnimation("lgp_napai", ((MJValue)objMoreAttached[1]).transform.localPosition, objMoreAttached);
        Logger.Log("an gang: player index=" + m_iPlayerIndex);
    }
    /// <summary>
    /// Starts the right hand's part of a concealed kong by reaching for the attached tile.
    /// </summary>
    public void ContinueAGang()
    {
        Logger.Log("an gang finish: player index=" + m_iPlayerIndex);
        SetTranslatePos("rgp_napai", transform.localPosition, m_objToAttached.transform.localPosition, true);
        animation.Play("rgp_napai");
    }
    /// <summary>
    /// Carries the kong's first tile toward the middle gathered tile.
    /// </summary>
    private void rgp_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        string aniName = "rgp_fangpai";
        SetTranslatePos(aniName, transform.localPosition, ((MJValue)objMoreAttached[1]).transform.localPosition, true);
        animation.Play(aniName);
    }
    /// <summary>
    /// Sets the first tile down at the temporary kong spot, face up for seat 1 and hidden for other
    /// seats. It writes the curve of rgp_napais but plays rgp_static1, whose end event then plays
    /// rgp_napais; the static clips act as pauses.
    /// </summary>
    private void rgp_dettachOne(AnimationEvent evt)
    {
        MJValue mjv = m_objToAttached.GetComponent<MJValue>();
        m_objToAttached.transform.parent = null;
        if (m_iPlayerIndex == 1)
            mjv.SetUnifiedPosAndAngle(TableCoord.GetAnGangTmpPos(m_iPlayerIndex, ((MJValue)objMoreAttached[1]).GetIndexInHand(), m_actionList.Count - 1, true), TableCoord.GetTmpCardRot(m_iPlayerIndex));
        else
            mjv.SetUnifiedPosAndAngle(TableCoord.GetAnGangTmpPos(m_iPlayerIndex, ((MJValue)objMoreAttached[1]).GetIndexInHand(), m_actionList.Count - 1, true), TableCoord.GetHiddenCardRot(m_iPlayerIndex));
        string aniName1 = "rgp_napais";
        string aniName2 = "rgp_static1";
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        SetTranslatePos(aniName1, transform.localPosition, ((MJValue)objMoreAttached[1]).transform.localPosition, true);
        animation.Play(aniName2);
    }
    /// <summary>
    /// Binds the first tile one tenth up at the centre and fans the other three at -1, 0 and +1
    /// tenths, then carries them to the set's first slot.
    /// </summary>
    private void rgp_attachMore(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName, 0, 1);
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            BindBone(((MJValue)objMoreAttached[i]).gameObject, strBoneName, i - 1, 0);
        }
        string aniName = "rgp_fangpais";
        SetTranslatePos(aniName, transform.localPosition, TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, 0), true);
        animation.Play(aniName);
    }
    /// <summary>
    /// Lays the kong down: the first tile in slot 3 and the other three hidden in slots 0 to 2. For
    /// seat 1 the first tile lies face up; other seats lay it hidden and show its value again. The
    /// hand returns while the rest of the hand is re-laid at the clip's speed.
    /// </summary>
    private void rgp_dettachMore(AnimationEvent evt)
    {
        m_objToAttached.transform.parent = null;
        if (m_iPlayerIndex == 1)
        {
            m_objToAttached.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, 3), TableCoord.GetExplicitCardRot(m_iPlayerIndex));
        }
        else
        {
            m_objToAttached.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, 3), TableCoord.GetHiddenCardRot(m_iPlayerIndex));
            m_objToAttached.GetComponent<MJValue>().SetNullValue(false);
        }
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            Transform transform = ((MJValue)objMoreAttached[i]).gameObject.transform;
            transform.parent = null;
            if (m_iPlayerIndex != 1)
            {
                ((MJValue)objMoreAttached[i]).SetNullValue(false);
            }
            
            ((MJValue)objMoreAttached[i]).SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, i), TableCoord.GetHiddenCardRot(m_iPlayerIndex));
        }
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        
        BindEffect(EFFECT_NAME.EN_GANG_PAI, m_objToAttached.transform, 1);
        
        objMoreAttached.Clear();
        m_objToAttached = null;
        string aniName1 = "rgp_shouhui";
        string aniName2 = "rgp_static2";
        SetTranslatePos(aniName1, transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play(aniName2);
        AnimationState state = animation[aniName2];
        _updateCard(state.speed/state.length);
    }
    /// <summary>
    /// After a concealed kong, a remaining new tile means the kong used hand tiles. That tile is
    /// inserted, and finishInsertCard sees ST_GANG and finishes the kong; otherwise the kong is
    /// finished here.
    /// </summary>
    public void rgp_anGangEnd(AnimationEvent evt)
    {
        animation.Stop();
        if (m_mjInNew != null)
        {
            InsertCard(); //In fact is a draw operation for network,for local mode, invoke it will case a bug, use significant value separate it in Logic part.
        }
        else
        {
            finishAGangCard();
        }
    }
    /// <summary>
    /// Returns to idle and tells MainLogic the concealed kong is done; finishBuGang and
    /// finishInsertCard also end here.
    /// </summary>
    public void finishAGangCard()
    {
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        m_mainLogic.OnFinishAGangCard();
    }
    /// <summary>
    /// Tidies the hand after a discard. With three or more tiles the left hand reaches for the
    /// first tile; the right hand always reaches for the last. The hand must hold at least one
    /// tile.
    /// </summary>
    public void AdjustCards()
    {
        if (m_mjInHand.Count < 3)
        {
            m_bAjustUseLeftHand = false;
        }
        else
        {
            m_bAjustUseLeftHand = true;
            Vector3 v = ((MJValue)m_mjInHand[0]).gameObject.transform.localPosition;
            GameObject go = GetLeftHand();
            SetRemoteTranslatePos(go, "lhp_napai", go.transform.localPosition, v, true);
            go.animation.Play("lhp_napai");

        }
        Vector3 v2 = ((MJValue)m_mjInHand[m_mjInHand.Count - 1]).transform.localPosition;
        SetTranslatePos("rhp_napai", transform.localPosition, v2, true);
        animation.Play("rhp_napai");
    }
    /// <summary>
    /// Writes the curve onto a left-hand object through its LhandScript; a null object shows error
    /// "0x100017".
    /// </summary>
    public void SetRemoteTranslatePos(GameObject go, string aniName,
        Vector3 kStart, Vector3 kEnd, bool ignoreY)
    {
        if (go == null)
        {
            MessageBox.Instance().ShowCommonError("0x100017");
            return;
        }
        LhandScript ls = go.GetComponent<LhandScript>();
        ls.SetTranslatePos(aniName, kStart, kEnd, ignoreY);
    }
    /// <summary>
    /// Rewrites the clip's localPosition curves as straight lines from kStart at time 0 to kEnd at
    /// 80% of the clip, holding after that: a 1.0 second clip arrives at 0.8 s. With ignoreY the
    /// height stays at kStart.y.
    /// </summary>
    public void SetTranslatePos(string aniName, Vector3 kStart, Vector3 kEnd, bool ignoreY)
    {
        AnimationState state = animation[aniName];
        AnimationCurve x = AnimationCurve.Linear(0.0f, kStart.x, state.length * 0.8f, kEnd.x);
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", x);
        AnimationCurve z = AnimationCurve.Linear(0.0f, kStart.z, state.length * 0.8f, kEnd.z);
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", z);
        if (!ignoreY)
        {
            AnimationCurve y = AnimationCurve.Linear(0.0f, kStart.y, state.length * 0.8f, kEnd.y);
            state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", y);
        }
        else
        {
            AnimationCurve y = AnimationCurve.Linear(0.0f, kStart.y, state.length * 0.8f, kStart.y);
            state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", y);
        }

    }
    /// <summary>
    /// Same as the overload above, but the end point is reached at finishPoint × length; FetchCard
    /// uses 0.4.
    /// </summary>
    public void SetTranslatePos(string aniName, Vector3 kStart, Vector3 kEnd, float finishPoint, bool ignoreY)
    {
        AnimationState state = animation[aniName];
        AnimationCurve x = AnimationCurve.Linear(0.0f, kStart.x, state.length * finishPoint, kEnd.x);
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", x);
        AnimationCurve z = AnimationCurve.Linear(0.0f, kStart.z, state.length * finishPoint, kEnd.z);
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", z);
        if (!ignoreY)
        {
            AnimationCurve y = AnimationCurve.Linear(0.0f, kStart.y, state.length * finishPoint, kEnd.y);
            state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", y);
        }
        else
        {
            AnimationCurve y = AnimationCurve.Linear(0.0f, kStart.y, state.length * finishPoint, kStart.y);
            state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", y);
        }

    }
    /// <summary>
    /// End of the draw reach: the tile shows its value, is set at the new-tile slot and the hand
    /// goes back. Seat 1 reports the draw here and may play at once. Other seats report in
    /// finishFetchCard after the hand returns.
    /// </summary>
    private void mp_dettach(AnimationEvent evt)
    {
        if (m_objToAttached != null)
        {
            if (m_iPlayerIndex != 1)
            {
                m_objToAttached.GetComponent<MJValue>().SetNullValue(false);
            }
            SoundController.Instance().PlayEffect("esound/effect/zhuapai", 1);
            Transform trans = m_objToAttached.GetComponent<Transform>();
            trans.parent = null;
            trans.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetNewCardPos(m_iPlayerIndex, m_actionList.Count), TableCoord.GetNewCardRotate(m_iPlayerIndex));
            m_objToAttached = null;
            //放牌回去的位置
            string aniName1, aniName2;
            if ( m_iPlayerIndex >= 0
                && m_iPlayerIndex < 4
                && m_mainLogic != null
                && m_mainLogic.m_bIfTing[m_iPlayerIndex]
                )
            {
                aniName1 = "tmp_shouhui";
                aniName2 = "tmp_static";
            }
            else
            {
                aniName1 = "m_souhui";
                aniName2 = "m_static";
            }
            SetTranslatePos(aniName1, transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
            animation.Play(aniName2);
            if (m_iPlayerIndex == 1)
            {
                m_eHandStatus = HAND_STATUS.ST_IDLE;
                m_bCanPlayCard = true;
                m_mainLogic.OnFinishFetchCard(m_iPlayerIndex);
            }
        }
        else
        {
            Logger.Log("m_objToAttached should not be null");
            
        }
    }
    /// <summary>
    /// Sends the carried tile to its destination. A flower goes to the flower slot, whose 1-based
    /// index is the list Count. Otherwise, unless a ting discard is pending, an even roll from 0 to
    /// 98 (50 of 99 values) pushes the tile via a temporary slot; all others go straight to the
    /// discard slot.
    /// </summary>
    private void dp_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        if ((m_objToAttached.GetComponent<MJValue>().m_iValue & 0xF0) == 0x40)
        {
            SetTranslatePos("dapai", transform.localPosition, TableCoord.GetFlowerCardPos(m_iPlayerIndex, m_flowerList.Count), true);
            animation.Play("dapai");
        }
        else
        {
            if( !m_bWillTing && UnityEngine.Random.Range(0, 99) % 2 == 0)
            { //50% 扔牌
                m_bIfTui = true;
                SetTranslatePos("dapai", transform.localPosition, TableCoord.GetAbortTmpCardPos(m_iPlayerIndex, m_abortList.Count - 1), true);
            }
            else
            {
                m_bIfTui = false;
                SetTranslatePos("dapai", transform.localPosition, TableCoord.GetAbortCardPos(m_iPlayerIndex, m_abortList.Count - 1), true);
            }
            animation.Play("dapai");
        }
    }
    /// <summary>
    /// Picks the tile back up from the temporary spot and pushes it to its discard slot.
    /// </summary>
    private void dpt_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        SetTranslatePos("dpt_tuipai", transform.localPosition, TableCoord.GetAbortCardPos(m_iPlayerIndex, m_abortList.Count - 1), true);
        animation.Play("dpt_tuipai");
    }
    /// <summary>
    /// Ends the push: the tile is set at its discard slot, the hand returns, a pending ting shows
    /// its effect, and MainLogic receives the discard.
    /// </summary>
    private void dpt_dettach(AnimationEvent evt)
    {
        if (m_objToAttached != null)
        {
            Transform trans = m_objToAttached.GetComponent<Transform>();
            trans.parent = null;
            trans.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetAbortCardPos(m_iPlayerIndex, m_abortList.Count - 1), TableCoord.GetAbortCardRotate(m_iPlayerIndex));
            SetTranslatePos("dpt_shouhui", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
            animation.Play("dpt_shouhui");
            if (m_bWillTing)
            {//出牌时是中间的牌就会听
                m_bWillTing = false;
                BindEffect(EFFECT_NAME.EN_TING_PAI, m_objToAttached.transform, 1);
            }
            m_mainLogic.OnHandOutCard(m_objToAttached);
        }
    }
    /// <summary>
    /// Releases the discard. A flower is placed and its sound played, and MainLogic hears of it
    /// later in finishDapai or finishInsertCard. A pushed tile is set at its temporary spot and the
    /// dpt_ chain takes over, returning before the ting and report steps below.
    /// </summary>
    private void dp_dettach(AnimationEvent evt)
    {
        if (m_objToAttached != null)
        {
            Transform trans = m_objToAttached.GetComponent<Transform>();
            trans.parent = null;
            SoundController.Instance().PlayEffect("esound/effect/send", 1);
            if ((m_objToAttached.GetComponent<MJValue>().m_iValue & 0xF0) == 0x40)
            {
                trans.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetFlowerCardPos(m_iPlayerIndex, m_flowerList.Count), TableCoord.GetFlowerCardRot(m_iPlayerIndex));
                m_mainLogic.PlayFlowerSound(m_iPlayerIndex);
            }
            else
            {
                if (m_bIfTui)//出牌时不在中间扔牌
                {
                    trans.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetAbortTmpCardPos(m_iPlayerIndex, m_abortList.Count - 1), TableCoord.GetAbortCardRotate(m_iPlayerIndex));
                    animation.Play("dpt_napai");
                    return;
                }
                else
                {
                    trans.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetAbortCardPos(m_iPlayerIndex, m_abortList.Count - 1), TableCoord.GetAbortCardRotate(m_iPlayerIndex));
                }
            }

            SetTranslatePos("souhui", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
            animation.Play("dp_static");
            if (m_bWillTing)
            {//出牌时是中间的牌就会听
                m_bWillTing = false;
                BindEffect(EFFECT_NAME.EN_TING_PAI, m_objToAttached.transform, 1);
                m_mainLogic.PlayTingSound(m_iPlayerIndex);
            }
            if (!_isFlowerCard(m_objToAttached))
            {
                m_mainLogic.OnHandOutCard(m_objToAttached);
            }
        }
    }

    /// <summary>
    /// True when the high nibble of the value is 4, the same test as PlayCard's 0xF0 mask; null or
    /// a missing MJValue gives false.
    /// </summary>
    private bool _isFlowerCard(GameObject card)
    {
        if (card == null)
        {
            return false;
        }
        MJValue mjv = card.GetComponent<MJValue>();
        if (mjv == null)
        {
            return false;
        }
        if (((mjv.m_iValue >> 4) & 0x0F) == 4)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// End of the draw for seats other than 1, which report here after the hand is back; seat 1
    /// reported in mp_dettach.
    /// </summary>
    private void finishFetchCard(AnimationEvent evt)
    {
        animation.Stop();
        if (m_iPlayerIndex != 1)
        {
            m_eHandStatus = HAND_STATUS.ST_IDLE;
            m_bCanPlayCard = true;
            m_mainLogic.OnFinishFetchCard(m_iPlayerIndex);
        }
    }
    /// <summary>
    /// Decides what follows a discard. If a hand tile was played while a new tile is pending, that
    /// tile is inserted and a played flower is kept for finishInsertCard. If the new tile itself
    /// was played it is cleared. With no new tile the hand is tidied by AdjustCards.
    /// </summary>
    private void finishDapai(AnimationEvent evt)
    {
        if (m_objToAttached != m_mjInNew && m_mjInNew != null)
        {
            m_pendingFlower = _isFlowerCard(m_objToAttached) ? m_objToAttached : null;
            InsertCard();
        }
        else
        {
            animation.Stop();
            if(_isFlowerCard(m_objToAttached))
            {
                m_mainLogic.OnHandOutCard(m_objToAttached);
            }
            m_objToAttached = null;
            if (m_mjInNew == null)
            {
                AdjustCards();
            }
            else
            {
                m_mjInNew = null;
            }

        }
    }
    /// <summary>
    /// Carries the inserted tile toward its sorted slot, m_targetPos.
    /// </summary>
    private void qp_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        SetTranslatePos("qp_chapai", transform.localPosition, m_objToAttached.GetComponent<MJValue>().m_targetPos, true);
        animation.Play("qp_chapai");
    }
    /// <summary>
    /// Re-lays the rest of the hand while qp_chapai1 runs, so a gap opens where the tile will go.
    /// </summary>
    private void qp_move(AnimationEvent evt)
    {
        AnimationState state = animation["qp_chapai1"];
        _updateCard(state.speed/state.length);
        SetTranslatePos("qp_chapai1", transform.localPosition, m_objToAttached.GetComponent<MJValue>().m_targetPos, true);
        animation.Play("qp_chapai1");
        if (m_iPlayerIndex == 1)
        {
            SoundController.Instance().PlayEffect("esound/effect/qiepai", 1);
        }
    }
    /// <summary>
    /// Sets the tile into its slot with its target rotation and sends the hand back.
    /// </summary>
    private void qp_dettach(AnimationEvent evt)
    {
        MJValue mjv = m_objToAttached.GetComponent<MJValue>();
        m_objToAttached.transform.parent = null;
        mjv.SetUnifiedPosAndAngle(mjv.m_targetPos, mjv.m_targetRot);
        SetTranslatePos("qp_shouhui", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play("qp_static");
    }
    /// <summary>
    /// Ends an insert. After a kong (ST_GANG) the kong is finished. Otherwise MainLogic receives
    /// the inserted tile if it is a flower, or else the flower kept in m_pendingFlower by
    /// finishDapai.
    /// </summary>
    private void finishInsertCard(AnimationEvent evt)
    {
        animation.Stop();
        GameObject go = m_objToAttached;
        m_objToAttached = null;
        GameObject playedFlower = m_pendingFlower;
        m_pendingFlower = null;

        if (m_eHandStatus == HAND_STATUS.ST_GANG)
        {
            m_eHandStatus = HAND_STATUS.ST_IDLE;
            finishAGangCard();
        }
        else
        {
            m_eHandStatus = HAND_STATUS.ST_IDLE;
            if (_isFlowerCard(go))
            {
                m_mainLogic.OnHandOutCard(go);
            }
            else if (playedFlower != null)
            {
                m_mainLogic.OnHandOutCard(playedFlower);
            }

        }
    }
    /// <summary>
    /// Carries the claimed tile to the temporary spot beside the middle gathered tile, using that
    /// tile's old index in hand, which RemoveCard kept.
    /// </summary>
    private void pp_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        string aniName;
        if (m_eHandStatus == HAND_STATUS.ST_EAT || m_eHandStatus == HAND_STATUS.ST_PENG)
        {
            aniName = "pp_fangpai";
        }
        else if (m_eHandStatus == HAND_STATUS.ST_MGANG)
        {
            aniName = "mgp_fangpai";
        }
        else
        {
            MessageBox.Instance().ShowCommonError("0x100018");
            return;
        }
        SetTranslatePos(aniName, transform.localPosition, TableCoord.GetTmpCardPos(m_iPlayerIndex, ((MJValue)objMoreAttached[1]).GetIndexInHand(), m_actionList.Count - 1), true);
        animation.Play(aniName);
    }
    /// <summary>
    /// Sets the claimed tile down and adds it to objMoreAttached. For a chi it goes in at index 1
    /// so it lies in the middle of the run. For a peng or exposed kong it is appended, which gives
    /// an exposed kong four entries with the claimed tile last.
    /// </summary>
    private void pp_dettachOne(AnimationEvent evt)
    {
        MJValue mjv = m_objToAttached.GetComponent<MJValue>();
        m_objToAttached.transform.parent = null;
        mjv.SetUnifiedPosAndAngle(TableCoord.GetTmpCardPos(m_iPlayerIndex, ((MJValue)objMoreAttached[1]).GetIndexInHand(), m_actionList.Count - 1), TableCoord.GetTmpCardRot(m_iPlayerIndex));
        string aniName1, aniName2;
        if (m_eHandStatus == HAND_STATUS.ST_EAT || m_eHandStatus == HAND_STATUS.ST_PENG)
        {
            aniName1 = "pp_napais";
            aniName2 = "pp_static1";
        }
        else if (m_eHandStatus == HAND_STATUS.ST_MGANG)
        {
            aniName1 = "mgp_napais";
            aniName2 = "mgp_static1";
        }
        else
        {
            MessageBox.Instance().ShowCommonError("0x100019");
            return;
        }
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        if (m_eHandStatus == HAND_STATUS.ST_EAT)
        {
            objMoreAttached.Insert(1, mjv);
        }
        else
        {
            objMoreAttached.Add(mjv);
        }
        SetTranslatePos(aniName1, transform.localPosition, ((MJValue)objMoreAttached[1]).transform.localPosition, true);
        animation.Play(aniName2);
    }
    /// <summary>
    /// Fans the gathered tiles at i - 1 tenths. For an exposed kong that is -1 to +2, and the
    /// claimed tile, also the last entry, is then bound again one tenth up at the centre. The hand
    /// is re-laid at the clip's speed.
    /// </summary>
    private void pp_attachMore(AnimationEvent evt)
    {
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            BindBone(((MJValue)objMoreAttached[i]).gameObject, strBoneName, i - 1, 0);
        }
        string aniName;
        if (m_eHandStatus == HAND_STATUS.ST_EAT || m_eHandStatus == HAND_STATUS.ST_PENG)
        {
            aniName = "pp_fangpais";
        }
        else if (m_eHandStatus == HAND_STATUS.ST_MGANG)
        {
            BindBone(m_objToAttached, strBoneName, 0, 1);
            aniName = "mgp_fangpais";
        }
        else
        {
            MessageBox.Instance().ShowCommonError("0x100020");
            return;
        }
        SetTranslatePos(aniName, transform.localPosition, TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, 0), true);
        animation.Play(aniName);
        AnimationState state = animation[aniName];
        _updateCard(state.speed/state.length);
    }
    /// <summary>
    /// Lays each tile in slot i of the newest set, face up. Seat 1 returns to idle and reports chi
    /// or peng here; other seats report in finishPengCard. The peng and kong branches remove the
    /// action effect from the last entry, the claimed tile, before showing the set's effect.
    /// </summary>
    private void pp_dettachMore(AnimationEvent evt)
    {
        for (int i = 0; i < objMoreAttached.Count; i++)
        {
            Transform transform = ((MJValue)objMoreAttached[i]).gameObject.transform;
            transform.parent = null;
            ((MJValue)objMoreAttached[i]).SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, i), TableCoord.GetExplicitCardRot(m_iPlayerIndex));
        }
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        m_objToAttached = null;
        string aniName1, aniName2;
        if (m_eHandStatus == HAND_STATUS.ST_EAT || m_eHandStatus == HAND_STATUS.ST_PENG)
        {
            aniName1 = "pp_shouhui";
            aniName2 = "pp_static2";
            if (m_eHandStatus == HAND_STATUS.ST_EAT)
            {
                if (m_iPlayerIndex == 1)
                {
                    m_eHandStatus = HAND_STATUS.ST_IDLE;
                }
                BindEffect(EFFECT_NAME.EN_CHI_PAI, ((MJValue)objMoreAttached[1]).transform, 1);
                if (m_iPlayerIndex == 1)
                {
                    m_mainLogic.OnFinishChiCard();
                }
            }
            else
            {
                if (m_iPlayerIndex == 1)
                {
                    m_eHandStatus = HAND_STATUS.ST_IDLE;
                }
                RemoveEffect(((MJValue)objMoreAttached[objMoreAttached.Count - 1]).transform);
                BindEffect(EFFECT_NAME.EN_PENG_PAI, ((MJValue)objMoreAttached[1]).transform, 1);
                if (m_iPlayerIndex == 1)
                {
                    m_mainLogic.OnFinishPengCard();
                }
            }
        }
        else if (m_eHandStatus == HAND_STATUS.ST_MGANG)
        {
            aniName1 = "mgp_shouhui";
            aniName2 = "mgp_static2";
            RemoveEffect(((MJValue)objMoreAttached[objMoreAttached.Count - 1]).transform);
            BindEffect(EFFECT_NAME.EN_GANG_PAI, ((MJValue)objMoreAttached[3]).transform, 1);
        }
        else
        {
            MessageBox.Instance().ShowCommonError("0x100021");
            return;
        }
        objMoreAttached.Clear();
        SetTranslatePos(aniName1, transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play(aniName2);
    }
    /// <summary>
    /// Reports chi or peng for seats other than 1 once the hand is back; the status is read before
    /// it is reset to idle.
    /// </summary>
    private void finishPengCard(AnimationEvent evt)
    {
        animation.Stop();
        if (m_iPlayerIndex != 1)
        {
            HAND_STATUS eStatus = m_eHandStatus;
            m_eHandStatus = HAND_STATUS.ST_IDLE;
            if (eStatus == HAND_STATUS.ST_PENG)
            {
                m_mainLogic.OnFinishPengCard();
            }
            else if (eStatus == HAND_STATUS.ST_EAT)
            {
                m_mainLogic.OnFinishChiCard();
            }
        }
    }
    /// <summary>
    /// Reports the exposed kong for every seat once the hand is back.
    /// </summary>
    private void finishMGangCard(AnimationEvent evt)
    {
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        animation.Stop();
        m_mainLogic.OnFinishGangCard();
    }
    /// <summary>
    /// Sends both hands back after the tidy move; the left hand moves only if AdjustCards used it.
    /// </summary>
    private void rhp_move(AnimationEvent evt)
    {
        if (m_bAjustUseLeftHand)
        {
            GameObject go = GetLeftHand();
            SetRemoteTranslatePos(go, "lhp_shouhui", go.transform.localPosition, TableCoord.GetInitLHandPos(m_iPlayerIndex), true);
            go.animation.Play("lhp_shouhui");
        }
        SetTranslatePos("rhp_shouhui", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play("rhp_shouhui");
    }
    /// <summary>
    /// Re-lays the sorted hand at the clip's speed, then moves the right hand to the last tile's
    /// target and, if used, the left hand to the first tile's target.
    /// </summary>
    private void rhp_attach(AnimationEvent evt)
    {
        AnimationState state = animation["rhp_move"];
        _updateCard(state.speed/state.length);
        Vector3 v;
        if (m_bAjustUseLeftHand)
        {
            v = ((MJValue)m_mjInHand[0]).m_targetPos;
            GameObject go = GetLeftHand();
            SetRemoteTranslatePos(go, "lhp_move", go.transform.localPosition, v, true);
            go.animation.Play("lhp_move");
        }
        v = ((MJValue)m_mjInHand[m_mjInHand.Count - 1]).m_targetPos;
        SetTranslatePos("rhp_move", transform.localPosition, v, true);
        animation.Play("rhp_move");
    }
    /// <summary>
    /// Ends the tidy-up and stops the left hand too when it was used.
    /// </summary>
    private void finishAdjustCard(AnimationEvent evt)
    {
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        animation.Stop();
        if (m_bAjustUseLeftHand)
        {
            GameObject go = GetLeftHand();
            go.animation.Stop();
        }
    }
    /// <summary>
    /// Carries the added tile to slot 3 of the peng being turned into a kong.
    /// </summary>
    private void bgp_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        SetTranslatePos("bgp_fangpai", transform.localPosition, TableCoord.GetActionCardPos(m_iPlayerIndex, m_buGangActIndex, 3), true);
        animation.Play("bgp_fangpai");
    }
    /// <summary>
    /// Sets the tile face up in slot 3, sends the hand back and shows the kong effect.
    /// </summary>
    private void bgp_dettach(AnimationEvent evt)
    {
        Transform trans = m_objToAttached.GetComponent<Transform>();
        trans.parent = null;
        trans.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_buGangActIndex, 3), TableCoord.GetExplicitCardRot(m_iPlayerIndex));
        SetTranslatePos("bgp_shouhui", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play("bgp_static1");
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        BindEffect(EFFECT_NAME.EN_GANG_PAI, m_objToAttached.transform, 1);
    }

    /// <summary>
    /// Turns the peng entry into an exposed kong with the added tile in cards[3]. A pending new
    /// tile is then inserted, otherwise the kong ends through finishAGangCard.
    /// </summary>
    private void finishBuGang()
    {
        ((ActionInfo)m_actionList[m_buGangActIndex]).cards[3] = m_objToAttached;
        ((ActionInfo)m_actionList[m_buGangActIndex]).at = ActionInfo.ACTION_TYPE.TYPE_EXPLICIT_GANG;
        animation.Stop();
        m_objToAttached = null;
        m_buGangActIndex = -1;

        //Player has placed a card in his hand if m_mjInNew != null, so add a Insert in the Animation queue
        if (m_mjInNew != null)
        {
            InsertCard();
        }
        else
        {
            finishAGangCard();
        }
    }
    /// <summary>
    /// Binds every hand tile with offsets from -(Count - 1) to 0 tenths: four tiles get -3, -2, -1
    /// and 0.
    /// </summary>
    private void dhuop_attachMore(AnimationEvent evt)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            BindBone(((MJValue)m_mjInHand[i]).gameObject, strBoneName, i + 1 - m_mjInHand.Count, 0);
        }
        animation.Play("dhuop_tuipai");
    }
    /// <summary>
    /// Starts the wave, releases every tile where the push left it and sends the hand back.
    /// </summary>
    private void dhuop_dettachMore(AnimationEvent evt)
    {
        StartWaveEffect();
        Vector3 v;
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            Transform transform = ((MJValue)m_mjInHand[i]).transform;
            transform.parent = null;
        }
        v = TableCoord.GetInitHandPos(m_iPlayerIndex);
        SetTranslatePos("dhuop_shouhui2", transform.localPosition, v, true);
        animation.Play("dhuop_shouhui2");
    }
    /// <summary>
    /// Carries the winning tile to the win slot after the claimed sets.
    /// </summary>
    private void huop_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        SetTranslatePos("rhuop_fangpai", transform.localPosition, TableCoord.GetHuCardPos(m_iPlayerIndex, m_actionList.Count), true);
        animation.Play("rhuop_fangpai");
    }
    /// <summary>
    /// Sets the winning tile face up at the win slot and shows the hu_2 effect there.
    /// </summary>
    private void huop_dettachOne(AnimationEvent evt)
    {
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        m_objToAttached.transform.parent = null;
        m_objToAttached.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetHuCardPos(m_iPlayerIndex, m_actionList.Count), TableCoord.GetExplicitCardRot(m_iPlayerIndex));

        BindEffect(EFFECT_NAME.EN_COMMON_HU_02, m_objToAttached.transform, 1);
        
        SetTranslatePos("rhuop_shouhui1", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play("rhuop_static1");
    }
    /// <summary>
    /// After the winning tile is placed, moves the camera if this win needs it; OnCameraMoved later
    /// continues with huop_handback2. A camera move flagged for a self-drawn win is not made here,
    /// and the chain continues directly.
    /// </summary>
    private void huop_handback(AnimationEvent evt)
    {
        if (m_cCameraMoveCallBack.bNeedMoveCamera)
        {
            if (!m_cCameraMoveCallBack.bHuOther)
            {
                huop_handback2(evt);
                Logger.Log("this is weird");
                return;
            }
            MoveCameraToPlayer(m_iPlayerIndex);
        }
        else
        {
            huop_handback2(evt);
        }
    }
    /// <summary>
    /// Starts the hand reveal. With more than four tiles both hands reach for the two ends of the
    /// hand; with four or fewer only the right hand reaches for the last tile. The hand must not be
    /// empty.
    /// </summary>
    private void huop_handback2(AnimationEvent evt)
    {
        Vector3 v;
        if (m_mjInHand.Count > 4)
        {
            v = ((MJValue)m_mjInHand[0]).m_curPos;
            GameObject go = GetLeftHand();
            SetRemoteTranslatePos(go, "lhuop_napais", go.transform.localPosition, v, true);
            go.animation.Play("lhuop_napais");
            v = ((MJValue)m_mjInHand[m_mjInHand.Count - 1]).m_curPos;
            SetTranslatePos("rhuop_napais", transform.localPosition, v, true);
            animation.Play("rhuop_napais");
        }
        else
        {
            v = ((MJValue)m_mjInHand[m_mjInHand.Count - 1]).m_curPos;
            SetTranslatePos("dhuop_napais", transform.localPosition, v, true);
            animation.Play("dhuop_napais");
        }
    }
    //为AI且是暗杠且是自摸的，就显示成暗杠给下家看
    public void ShowAGangCard()
    {
        // Turns the first tile of every concealed kong face up where it lies.
        for (int i = 0; i < m_actionList.Count; i++)
        {
            ActionInfo ai = (ActionInfo)m_actionList[i];
            if (ai.at == ActionInfo.ACTION_TYPE.TYPE_HID_GANG)
            {
                ai.cards[0].GetComponent<MJValue>().SetUnifiedPosAndAngle(ai.cards[0].transform.localPosition,
                    TableCoord.GetExplicitCardRot(m_iPlayerIndex));
            }
        }
    }
    /// <summary>
    /// Reuses the reveal with ST_PUSHDOWN, so StartWaveEffect does nothing and finishHuOther
    /// reports OnFinishPushDown when no camera move is flagged.
    /// </summary>
    public void PushDownCard()
    {
        m_eHandStatus = HAND_STATUS.ST_PUSHDOWN;
        huop_handback2(null);
    }
    /// <summary>
    /// Binds every hand tile to the right bone, then both hands play the push clips.
    /// </summary>
    private void huop_attachMore(AnimationEvent evt)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            BindBone(((MJValue)m_mjInHand[i]).gameObject, strBoneName, i + 1 - m_mjInHand.Count, 0);
        }
        GameObject go = GetLeftHand();
        go.GetComponent<LhandScript>().PlayAnimation("lhuop_tuipai");
        animation.Play("rhuop_tuipai");
    }
    /// <summary>
    /// Start equals end on both curves, so both hands hold their current place while the push clips
    /// play and the wave starts.
    /// </summary>
    private void huop_dettachMore(AnimationEvent evt)
    {
        GameObject go = GetLeftHand();
        SetRemoteTranslatePos(go, "lhuop_tuipai2", go.transform.localPosition, go.transform.localPosition, true);
        go.animation.Play("lhuop_tuipai2");
        StartWaveEffect();
        SetTranslatePos("rhuop_tuipai2", transform.localPosition, transform.localPosition, true);
        animation.Play("rhuop_tuipai2");
    }
    /// <summary>
    /// Releases every hand tile where it lies and sends both hands back.
    /// </summary>
    private void huop_dettachMore2(AnimationEvent evt)
    {
        Vector3 v;
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            Transform transform = ((MJValue)m_mjInHand[i]).transform;
            transform.parent = null;
        }
        v = TableCoord.GetInitLHandPos(m_iPlayerIndex);
        GameObject go = GetLeftHand();
        SetRemoteTranslatePos(go, "lhuop_shouhui2", go.transform.localPosition, v, true);
        go.animation.Play("lhuop_shouhui2");
        v = TableCoord.GetInitHandPos(m_iPlayerIndex);
        SetTranslatePos("rhuop_shouhui2", transform.localPosition, v, true);
        animation.Play("rhuop_shouhui2");
    }
    /// <summary>
    /// Ends the reveal after a discard win or push-down. It reads ST_PUSHDOWN before resetting to
    /// idle and marks every hand tile as out of hand. When a camera move was flagged it returns the
    /// camera, and OnCameraMovedBack reports the win; otherwise it reports push-down or win at
    /// once.
    /// </summary>
    private void finishHuOther()
    {
        bool bAction = m_eHandStatus == HAND_STATUS.ST_PUSHDOWN;
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        animation.Stop();
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            ((MJValue)m_mjInHand[i]).m_bInHand = false;
        }
        if (m_cCameraMoveCallBack.bNeedMoveCamera)
        {
            MoveCameraBack();
        }
        else
        {
            if (bAction)
            {
                m_mainLogic.OnFinishPushDown();
            }
            else
            {
                m_mainLogic.OnFinishHu(false);
            }
        }
    }
    /// <summary>
    /// Carries the self-drawn winning tile toward the win slot.
    /// </summary>
    private void zimo_attach(AnimationEvent evt)
    {
        BindBone(m_objToAttached, strBoneName);
        SetTranslatePos("rzimo_fangpai", transform.localPosition, TableCoord.GetHuCardPos(m_iPlayerIndex, m_actionList.Count), true);
        animation.Play("rzimo_fangpai");
    }
    /// <summary>
    /// Keeps the tile's released x and z and takes only the height from the win slot, then lays it
    /// face up.
    /// </summary>
    private void zimo_dettachOne(AnimationEvent evt)
    {
        SoundController.Instance().PlayEffect("esound/effect/send", 1);
        m_objToAttached.transform.parent = null;
        Vector3 v = TableCoord.GetHuCardPos(m_iPlayerIndex, m_actionList.Count);
        v.x = m_objToAttached.transform.localPosition.x;
        v.z = m_objToAttached.transform.localPosition.z;
        m_objToAttached.GetComponent<MJValue>().SetUnifiedPosAndAngle(v, TableCoord.GetExplicitCardRot(m_iPlayerIndex));

        SetTranslatePos("rzimo_shouhui1", transform.localPosition, TableCoord.GetInitHandPos(m_iPlayerIndex), true);
        animation.Play("rzimo_static1");
    }

    /// <summary>
    /// Mirror of huop_handback for a self-drawn win, run as the effect's finish callback or
    /// directly. A non-null argument means the effect ran, so the light comes back on. A camera
    /// move flagged for a discard win is not made here.
    /// </summary>
    private void ContinueZimo( GameObject go )
    {
        if( go != null )
        {
            m_mainLogic.TurnOffLight(false);
        }
        
        if (m_cCameraMoveCallBack.bNeedMoveCamera)
        {
            if (m_cCameraMoveCallBack.bHuOther)
            {
                zimo_handback2(null);
                Logger.Log("this is weird");
                return;
            }

            MoveCameraToPlayer(m_iPlayerIndex);
        }
        else
        {
            zimo_handback2(null);
        }
    }
        
    /// <summary>
    /// Shows the chosen win effect on the placed tile and waits for it with the light off; if no
    /// effect binds, ContinueZimo runs at once.
    /// </summary>
    private void zimo_handback(AnimationEvent evt)
    {
        if( !BindEffect( m_eHuEffect, m_objToAttached.transform, 1
            , new ParticleDirector.EventHandler( ContinueZimo )
            )
        )
        {
            ContinueZimo(null);
        }
        else
        {
            m_mainLogic.TurnOffLight(true);
        }
    }
    /// <summary>
    /// Same reveal as huop_handback2, using the zimo clips.
    /// </summary>
    private void zimo_handback2(AnimationEvent evt)
    {
        Vector3 v;
        if (m_mjInHand.Count > 4)
        {
            v = ((MJValue)m_mjInHand[0]).m_curPos;
            GameObject go = GetLeftHand();
            SetRemoteTranslatePos(go, "lzimo_napais", go.transform.localPosition, v, true);
            go.animation.Play("lzimo_napais");
            v = ((MJValue)m_mjInHand[m_mjInHand.Count - 1]).m_curPos;
            SetTranslatePos("rzimo_napais", transform.localPosition, v, true);
            animation.Play("rzimo_napais");
        }
        else
        {
            v = ((MJValue)m_mjInHand[m_mjInHand.Count - 1]).m_curPos;
            SetTranslatePos("dzimo_napais", transform.localPosition, v, true);
            animation.Play("dzimo_napais");
        }
    }
    /// <summary>
    /// Same fan as dhuop_attachMore for the self-drawn reveal.
    /// </summary>
    private void dzimo_attachMore(AnimationEvent evt)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            BindBone(((MJValue)m_mjInHand[i]).gameObject, strBoneName, i + 1 - m_mjInHand.Count, 0);
        }
        animation.Play("dzimo_tuipai");
    }
    /// <summary>
    /// Starts the wave, releases the tiles and sends the hand back.
    /// </summary>
    private void dzimo_dettachMore(AnimationEvent evt)
    {
        StartWaveEffect();
        Vector3 v;
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            Transform transform = ((MJValue)m_mjInHand[i]).transform;
            transform.parent = null;
        }
        v = TableCoord.GetInitHandPos(m_iPlayerIndex);
        SetTranslatePos("dzimo_shouhui2", transform.localPosition, v, true);
        animation.Play("dzimo_shouhui2");
    }
    /// <summary>
    /// Binds every hand tile, then both hands play the self-drawn push clips.
    /// </summary>
    private void zimo_attachMore(AnimationEvent evt)
    {
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            BindBone(((MJValue)m_mjInHand[i]).gameObject, strBoneName, i + 1 - m_mjInHand.Count, 0);
        }
        GameObject go = GetLeftHand();
        go.GetComponent<LhandScript>().PlayAnimation("lzimo_tuipai");
        animation.Play("rzimo_tuipai");
    }
    /// <summary>
    /// Both hands hold their place while the push clips play and the wave starts.
    /// </summary>
    private void zimo_dettachMore(AnimationEvent evt)
    {
        GameObject go = GetLeftHand();
        SetRemoteTranslatePos(go, "lzimo_tuipai2", go.transform.localPosition, go.transform.localPosition, true);
        go.animation.Play("lzimo_tuipai2");
        StartWaveEffect();
        SetTranslatePos("rzimo_tuipai2", transform.localPosition, transform.localPosition, true);
        animation.Play("rzimo_tuipai2");
    }
    /// <summary>
    /// Releases every hand tile and sends both hands back.
    /// </summary>
    private void zimo_dettachMore2(AnimationEvent evt)
    {
        Vector3 v;
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            Transform transform = ((MJValue)m_mjInHand[i]).transform;
            transform.parent = null;
        }
        v = TableCoord.GetInitLHandPos(m_iPlayerIndex);
        GameObject go = GetLeftHand();
        SetRemoteTranslatePos(go, "lzimo_shouhui2", go.transform.localPosition, v, true);
        go.animation.Play("lzimo_shouhui2");
        v = TableCoord.GetInitHandPos(m_iPlayerIndex);
        SetTranslatePos("rzimo_shouhui2", transform.localPosition, v, true);
        animation.Play("rzimo_shouhui2");
    }
    /// <summary>
    /// Ends the self-drawn reveal: tiles are marked out of hand and either the camera returns or
    /// the win is reported with true.
    /// </summary>
    private void finishHuSelf()
    {
        m_eHandStatus = HAND_STATUS.ST_IDLE;
        animation.Stop();
        for (int i = 0; i < m_mjInHand.Count; i++)
        {
            ((MJValue)m_mjInHand[i]).m_bInHand = false;
        }

        if (m_cCameraMoveCallBack.bNeedMoveCamera)
        {
            MoveCameraBack();
        }
        else
        {
            m_mainLogic.OnFinishHu(true);
        }
    }
    /// <summary>
    /// Adds a tile without animation, then re-lays the whole hand with speed 100000; a null tile
    /// shows error "0x100022".
    /// </summary>
    public void RlAddHandCard(GameObject card)
    {
        if (card == null)
        {
            MessageBox.Instance().ShowCommonError("0x100022");
            return;
        }
        AddCard(card, false);
        _updateCard(100000f);
    }
    /// <summary>
    /// Sets a tile straight at the new-tile slot and makes it the new tile.
    /// </summary>
    public void RlSetNewCard(GameObject card)
    {
        if (card == null)
        {
            MessageBox.Instance().ShowCommonError("0x100023");
            return;
        }
        card.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetNewCardPos(m_iPlayerIndex, m_actionList.Count), TableCoord.GetNewCardRotate(m_iPlayerIndex));
        m_mjInNew = card;
    }
    /// <summary>
    /// Appends a discard and places it in its slot, Count - 1.
    /// </summary>
    public void RlAddSendCard(GameObject card)
    {
        if (card == null)
        {
            MessageBox.Instance().ShowCommonError("0x100024");
            return;
        }
        m_abortList.Add(card);
        card.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetAbortCardPos(m_iPlayerIndex, m_abortList.Count - 1), TableCoord.GetAbortCardRotate(m_iPlayerIndex));
    }
    /// <summary>
    /// Appends a flower and places it at index Count, matching the 1-based layout used elsewhere.
    /// </summary>
    public void RlAddFlowerCard(GameObject card)
    {
        if (card == null)
        {
            MessageBox.Instance().ShowCommonError("0x100025");
            return;
        }
        m_flowerList.Add(card);
        card.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetFlowerCardPos(m_iPlayerIndex, m_flowerList.Count), TableCoord.GetFlowerCardRot(m_iPlayerIndex));
    }
    /// <summary>
    /// Appends a claimed set and places it at once. Chi and peng lay three tiles and an exposed
    /// kong four, all face up. A concealed kong lays cards 1 to 3 hidden in slots 0 to 2 and card 0
    /// in slot 3, face up only for seat 1.
    /// </summary>
    public void RlAddSpecialResult(ActionInfo info)
    {
        m_actionList.Add(info);
        if (info.at == ActionInfo.ACTION_TYPE.TYPE_PENG
            || info.at == ActionInfo.ACTION_TYPE.TYPE_CHI
            || info.at == ActionInfo.ACTION_TYPE.TYPE_EXPLICIT_GANG
        )
        {
            int count = 3;
            if (info.at == ActionInfo.ACTION_TYPE.TYPE_EXPLICIT_GANG)
            {
                count = 4;
            }
            for (int i = 0; i < count; i++)
            {
                info.cards[i].GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, i), TableCoord.GetExplicitCardRot(m_iPlayerIndex));
            }
        }
        else if (info.at == ActionInfo.ACTION_TYPE.TYPE_HID_GANG)
        {
            for (int i = 1; i <= 3; i++)
            {
                info.cards[i].GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, i - 1), TableCoord.GetHiddenCardRot(m_iPlayerIndex));
            }

            if (m_iPlayerIndex == 1)
                info.cards[0].GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, 3), TableCoord.GetExplicitCardRot(m_iPlayerIndex));
            else
                info.cards[0].GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, m_actionList.Count - 1, 3), TableCoord.GetHiddenCardRot(m_iPlayerIndex));
        }
    }
    /// <summary>
    /// Re-places every tile this hand owns without animation: the hand, the flowers at 1-based
    /// indexes, the discards, the claimed sets and the new tile.
    /// </summary>
    public void UpdateAllCardPos()
    {
        _updateCard(10000f);
        for (int i = 0; i < m_flowerList.Count; i++)
        {
            ((GameObject)m_flowerList[i]).GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetFlowerCardPos(m_iPlayerIndex, i + 1), TableCoord.GetFlowerCardRot(m_iPlayerIndex));
        }
        for (int i = 0; i < m_abortList.Count; i++)
        {
            ((GameObject)m_abortList[i]).GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetAbortCardPos(m_iPlayerIndex, i), TableCoord.GetAbortCardRotate(m_iPlayerIndex));
        }
        // Exposed sets are laid out face up. A hidden kong is laid out as in RlAddSpecialResult:
        // cards 1–3 face down in slots 0–2, card 0 in slot 3, face up only for seat 1.
        for (int i = 0; i < m_actionList.Count; i++)
        {
            ActionInfo info = (ActionInfo)m_actionList[i];
            // Kongs have four cards and chi and peng three; null cards are skipped.
            int count = 4;
            if (info.at == ActionInfo.ACTION_TYPE.TYPE_CHI || info.at == ActionInfo.ACTION_TYPE.TYPE_PENG)
            {
                count = 3;
            }
            for (int k = 0; k < count; k++)
            {
                if (info.cards[k] != null)
                {
                    int slot = k;
                    Vector3 rot = TableCoord.GetExplicitCardRot(m_iPlayerIndex);
                    if (info.at == ActionInfo.ACTION_TYPE.TYPE_HID_GANG)
                    {
                        // Card 0 goes to slot 3 and cards 1 to 3 to slots 0 to 2, so k = 1 lands
                        // in slot 0.
                        slot = (k == 0) ? 3 : k - 1;
                        if (k != 0 || m_iPlayerIndex != 1)
                            rot = TableCoord.GetHiddenCardRot(m_iPlayerIndex);
                    }
                    info.cards[k].GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetActionCardPos(m_iPlayerIndex, i, slot), rot);

                }
            }
        }
        // The new tile's slot depends on how many sets precede it.
        if (m_mjInNew != null)
        {
            m_mjInNew.GetComponent<MJValue>().SetUnifiedPosAndAngle(TableCoord.GetNewCardPos(m_iPlayerIndex, m_actionList.Count), TableCoord.GetNewCardRotate(m_iPlayerIndex));
        }
    }

    /// <summary>
    /// Win settings read by the camera callbacks and finish handlers; a fresh instance has no
    /// camera move and a self-drawn win.
    /// </summary>
    private class ParamItem
    {
        public bool bNeedMoveCamera;
        public bool bHuOther;
        public GameObject card;
        public ParamItem()
        {
            bNeedMoveCamera = false;
            bHuOther = false;
            card = null;
        }
    }

    /// <summary>
    /// Update moves the camera only in the two non-null states.
    /// </summary>
    private enum CAMERA_MOVE_STATUS
    {
        MOVE_NULL = 0,
        MOVE_TO_STANDARD,
        MOVE_TO_PLAYER,
    }
    /// <summary>
    /// Values 0 to 14 index the effect and sound arrays; EN_NULL is 15, equal to their length, so
    /// BindEffect treats it as no effect.
    /// </summary>
    public enum EFFECT_NAME
    {
        EN_ACTION_EFFECT = 0,
        EN_PENG_PAI,
        EN_CHI_PAI,
        EN_GANG_PAI,
        EN_TING_PAI,
        EN_COMMON_HU_01,
        EN_COMMON_HU_02,
        EN_COMMON_HU_03,
        EN_XUANWU_01,
        EN_BAIHU_01,
        EN_ZHUQUE_01,
        EN_QINGLONG_01,
        EN_ZHUQUE_02,
        EN_QINGLONG_02,
        EN_LONGFENG_01,
        
        EN_NULL,
    }
    /// <summary>
    /// The current step of the hand; the shared handlers and finish methods branch on it and most
    /// chains return it to ST_IDLE.
    /// </summary>
    public enum HAND_STATUS
    {
        ST_IDLE = 0,
        ST_FETCHCARD,
        ST_PLAYCARD,
        ST_INSERTCARD,
        ST_PENG,
        ST_EAT,
        ST_MGANG,
        ST_GANG,
        ST_HU,
        ST_PUSHDOWN,
    }
    #endregion
}
