/*
 * Drives a left-hand model: it finds the hand mesh, places the hand from TableCoord by player
 * index, and hooks end-of-clip events so each clip triggers the next step. In the gang sequence,
 * PlayAnimation with tiles moves the hand, then gp_attach binds the tiles to a bone and gp_dettach
 * lays them on the table and sends the hand home. finishGang then passes control to the right
 * hand's AnimateScript. m_objsToAttached carries the tiles between these steps, and m_iPlayerIndex
 * selects every position.
 */
using UnityEngine;
using System.Collections;
using System;

public class LhandScript : MonoBehaviour
{
    private ArrayList m_objsToAttached;
    private float m_fOriginAlpha;
    private SkinnedMeshRenderer m_sknMeshHand;
    private GameObject m_cRightHand;

    public string boneName = string.Empty;
    private int m_iPlayerIndex = -1;

    /// <summary>
    /// Alternative child names for the hand mesh, tried in order in Awake; the first one found is
    /// used.
    /// </summary>
    private static string[] MESH_NAME = { "hand_l01", " hand_l01", "hand_l" };

    //给下列动画实例化一份动画剪提对象，解决共用的缩放同时变化的问题
    static string[] INSTANTIATE_ANI_NAME = 
    { 
        "lhuop_shouhui2", 
        "lhuop_tuipai", 
        "lhuop_tuipai2", 
        "lhuop_napais",
        "lzimo_shouhui2", 
        "lzimo_napais", 
        "lzimo_tuipai", 
        "lzimo_tuipai2"
    };

    void Awake()
    {
        Transform tr = null;
        for (int i = 0; i < MESH_NAME.Length; ++i)
        {
            tr = transform.FindChild(MESH_NAME[i]);
            if (tr != null)
            {
                break;
            }
        }

        if (tr != null)
        {
            SkinnedMeshRenderer skinnedMeshRender = tr.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRender != null)
            {
                // The original alpha is kept so SetPlayerIndex can scale from it instead of
                // compounding earlier changes.
                m_fOriginAlpha = skinnedMeshRender.material.color.a;
                m_sknMeshHand = skinnedMeshRender;
            }
            else
            {
                Logger.Log("cannot find skinMeshRender....");
            }
        }
        else
        {
            Logger.Log("cannot find hand_l01....");
        }
    }

    void Start()
    {   //初始化
        // Uses whatever index SetPlayerIndex set before Start runs, or -1 if none.
        transform.localPosition = TableCoord.GetInitLHandPos(m_iPlayerIndex);
        transform.localRotation = Quaternion.Euler(TableCoord.GetInitHandRotate(m_iPlayerIndex)); 

        // Each call adds an event at the end of a clip that calls the named method, chaining
        // lgp_napai to gp_attach, lgp_fangpai to gp_dettach and lgp_shouhui to finishGang; the
        // rest end in a stop or a no-op.
        RegisterEvent("lgp_napai", "gp_attach");
        RegisterEvent("lgp_fangpai", "gp_dettach");
        RegisterEvent("lgp_shouhui", "finishGang");
        RegisterEvent("lhuop_shouhui2", "finishHuOther");
        RegisterEvent("lhp_napai", "DoNothingCallBack");
        RegisterEvent("lhp_move", "DoNothingCallBack");
        RegisterEvent("lhp_shouhui", "DoNothingCallBack");
        RegisterEvent("lhuop_tuipai", "DoNothingCallBack");
        RegisterEvent("lhuop_tuipai2", "DoNothingCallBack");
        RegisterEvent("lhuop_napais", "DoNothingCallBack");
        RegisterEvent("lzimo_shouhui2", "DoNothingCallBack");
        RegisterEvent("lzimo_napais", "DoNothingCallBack");
        RegisterEvent("lzimo_tuipai", "DoNothingCallBack");
        RegisterEvent("lzimo_tuipai2", "DoNothingCallBack");

        // Every clip on the object, registered or not, runs at the shared AnimateScript rate.
        foreach (AnimationState ani in animation)
        {
            ani.speed = AnimateScript.ANIMATION_SPEED_RATE;
        }
    }

    public void Show(bool show)
    {
        if (m_sknMeshHand != null)
        {
            m_sknMeshHand.enabled = show;
        }

        if (this.GetComponent<HandJewelryAttachL>() != null)
        {
            GetComponent<HandJewelryAttachL>().SetActive(show);
        }
    }

    public void Clear()
    {
        m_cRightHand = null;
        m_objsToAttached = null;
        // -1 makes the next SetPlayerIndex call with any real index reapply its alpha and drop the
        // cached right hand.
        m_iPlayerIndex = -1;
    }

    void OnDestroy()
    {
        m_sknMeshHand = null;
    }

    public void ForceBack()
    {
        transform.localPosition = TableCoord.GetInitLHandPos(m_iPlayerIndex);        
    }

    //别人胡牌的最后一个动画                         
    void finishHuOther()
    {
        this.animation.Stop();
    }

    //什么都不做
    void DoNothingCallBack()
    {

    }

    void AnimationPublicCallBack(AnimationEvent evt)
    {
        this.animation.Stop();
        this.animation.Play(evt.stringParameter);
    }

    public void SetPlayerIndex(int i)
    {
        if (m_iPlayerIndex != i)
        {
            m_iPlayerIndex = i;
            // The cached right hand belongs to the old index, so it is dropped and looked up again
            // by GetRHand.
            m_cRightHand = null;
            if (m_sknMeshHand != null)
            {
                Color c = m_sknMeshHand.material.color;
                // Player 1's hand is drawn 25% more opaque; for example, an original alpha of 0.4
                // becomes 0.5.
                if (m_iPlayerIndex == 1)
                {
                    c.a = m_fOriginAlpha * 1.25f;
                }
                else
                {
                    c.a = m_fOriginAlpha;
                }
                m_sknMeshHand.material.color = c;
            }
        }
    }

    public GameObject GetRHand()
    {
        if (m_cRightHand == null)
        {
            // Found by name, so index 2 looks for "hand2"; the result is cached until the index
            // changes or Clear runs.
            m_cRightHand = GameObject.Find("hand" + m_iPlayerIndex);
        }
        return m_cRightHand;
    }

    //攥牌
    public void gp_attach(AnimationEvent evt)
    {
        this.animation.Stop();
        for (int i = 0; i < m_objsToAttached.Count; ++i)
        {
            // Tile i is bound with index i - 1, so four tiles get -1, 0, 1 and 2, the range
            // BindBone accepts; a fifth would be rejected.
            BindBone(((MJValue)m_objsToAttached[i]).gameObject, boneName, i - 1);
        }
        this.animation.Play("lgp_fangpai");
    }

    //放牌
    public void gp_dettach(AnimationEvent evt)
    {
        AnimateScript rs = GetRHand().GetComponent<AnimateScript>();

        for (int i = 0; i < m_objsToAttached.Count; ++i)
        {
            MJValue mj = ((MJValue)m_objsToAttached[i]);
            mj.transform.parent = null;
            // The table position comes from the tile's place in the hand and from the right hand's
            // action count.
            mj.transform.localPosition = TableCoord.GetAnGangTmpPos(m_iPlayerIndex, mj.GetIndexInHand(), (rs.m_actionList.Count - 1), false);
            mj.transform.localRotation = Quaternion.Euler(TableCoord.GetHiddenCardRot(m_iPlayerIndex));
        }

        SoundController.Instance().PlayEffect("esound/effect/send", 1);

        this.animation.Stop();
        // Animates from wherever the hand stopped back to its starting position; the clip's end
        // event then calls finishGang.
        SetTranslatePos("lgp_shouhui", transform.localPosition, TableCoord.GetInitLHandPos(m_iPlayerIndex), true);
        this.animation.Play("lgp_shouhui");
    }

    //杠牌后继续
    public void finishGang(AnimationEvent evt)
    {
        this.animation.Stop();
        // The tile list is released before control passes to the right hand.
        m_objsToAttached = null;
        GameObject handR = GetRHand();
        handR.GetComponent<AnimateScript>().ContinueAGang();
    }

    private void BindBone(GameObject obj, string boneName, int index)
    {
        // Only -1 to 2 are valid; any other index shows an error and leaves the object unchanged.
        if (index < -1 || index > 2)
        {
            MessageBox.Instance().ShowCommonError("0x100026");
            return;
        }

        Transform tr = GetBone(boneName, null);
        obj.transform.parent = tr;
        obj.transform.localRotation = Quaternion.Euler(new Vector3(270, 180, 0));
        if (index >= -1 && index < 2)
        {
            // Indices -1, 0 and 1 lie side by side along x, one tenth of a tile width apart, with
            // -1 at +x/10 and 1 at -x/10; index 2 sits on top, one tenth of the tile's z size up.
            obj.transform.localPosition = new Vector3(-1 * index * TableCoord.GetMJSize().x / 10.0f, 0, 0);
        }
        else
        {
            obj.transform.localPosition = new Vector3(0, TableCoord.GetMJSize().z / 10.0f, 0);
        }

    }

    public Transform GetBone(string name, Transform tr)
    {
        if (tr == null)
        {
            tr = transform;
        }

        // A name among the direct children wins over any deeper match; below that, earlier
        // children's subtrees are searched completely before later ones.
        foreach (Transform tran in tr)
        {
            if (tran.name == name)
            {
                return tran;
            }
        }

        Transform tr1 = null;
        foreach (Transform tran in tr)
        {
            tr1 = GetBone(name, tran);
            if (tr1 != null)
            {
                return tr1;
            }
        }
        return null;
    }

    private void RegisterEvent(string aniName, string funName)
    {
        AnimationState state = animation[aniName];
        if (state == null)
        {
            MessageBox.Instance().ShowCommonError("0x100027", aniName + string.Empty);
            return;
        }
        
        // Clips in INSTANTIATE_ANI_NAME are swapped for a copy under the same name, so
        // SetTranslatePos and AddEvent change only this object's clip rather than the clip asset
        // other objects may also play.
        if (Array.IndexOf(INSTANTIATE_ANI_NAME, aniName) != -1)
        {
            AnimationClip source = state.clip;
            AnimationClip clip = Instantiate(source) as AnimationClip;
            clip.name = source.name;
            animation.RemoveClip(source);
            animation.AddClip(clip, clip.name);
            state = animation[aniName];
        }

        if (state == null)
        {
            Logger.Log("RegisterEvent2(" + m_iPlayerIndex + ")" + aniName);
            MessageBox.Instance().ShowCommonError("0x100028", aniName + string.Empty);
            return;
        }
        
        AnimationEvent evt = new AnimationEvent();
        // The event fires at the clip's final time, when it finishes playing.
        evt.time = state.length;
        evt.functionName = funName;
        state.clip.AddEvent(evt);
    }

    private void RegisterEvent(string aniName, string funName, string para)
    {
        AnimationState state = animation[aniName];
        if (state == null)
        {
            MessageBox.Instance().ShowCommonError("0x100029", aniName + string.Empty);
            return;
        }

        if (Array.IndexOf(INSTANTIATE_ANI_NAME, aniName) != -1)
        {
            AnimationClip source = state.clip;
            AnimationClip clip = Instantiate(source) as AnimationClip;
            clip.name = source.name;
            animation.RemoveClip(source);
            animation.AddClip(clip, clip.name);
            state = animation[aniName];
        }

        if (state == null)
        {
            Logger.Log("RegisterEvent2(" + m_iPlayerIndex + ")" + aniName);
            MessageBox.Instance().ShowCommonError("0x100030", aniName + string.Empty);
            return;
        }

        AnimationEvent evt = new AnimationEvent();
        evt.time = state.length;
        evt.functionName = funName;
        // The string reaches the handler; AnimationPublicCallBack, for example, plays the clip it
        // names.
        evt.stringParameter = para;
        state.clip.AddEvent(evt);
    }

    public void PlayAnimation(string name)
    {
        this.animation.Stop();
        this.animation.Play(name);
    }

    public void PlayAnimation(string name, Vector3 targetPos, ArrayList objs)
    {
        m_objsToAttached = objs;
        this.animation.Stop();
        SetTranslatePos(name, transform.localPosition, targetPos, true);
        this.animation.Play(name);
    }

    public void SetTranslatePos(string aniName, Vector3 kStart, Vector3 kEnd, bool ignoreY)
    {
        AnimationState state = animation[aniName];
        AnimationCurve curve;

        // x and z move linearly from kStart to kEnd over the first 80% of the clip, replacing any
        // curves the clip had for them.
        curve = AnimationCurve.Linear(0, kStart.x, state.length * 0.8f, kEnd.x);
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", curve);
        curve = AnimationCurve.Linear(0, kStart.z, state.length * 0.8f, kEnd.z);
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", curve);
        if (!ignoreY)
        {
            curve = AnimationCurve.Linear(0, kStart.y, state.length * 0.8f, kEnd.y);
        }
        else
        {
            // With ignoreY the y curve stays flat at the starting height.
            curve = AnimationCurve.Linear(0, kStart.y, state.length * 0.8f, kStart.y);
        }
        state.clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", curve);
    }
}
