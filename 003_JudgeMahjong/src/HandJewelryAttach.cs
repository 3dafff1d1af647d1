/*
 * Dresses a character's hand with jewelry chosen by id: rings and watches arrive as skinned meshes
 * that are moved onto named finger or wrist bones, and nails and tattoos arrive as textures set on
 * renderers already in the hand model. Awake indexes the bones and renderers by name and picks the
 * male or female name set, and Start or the first AttachJewelry hides those renderers once.
 * AttachJewelry records the id per jewelry type in HAND_PART_ID and starts an asynchronous load.
 * OnJewelryDone applies the result, checks HAND_PART_ID to drop loads that were replaced
 * meanwhile, and fires the callbacks waiting on that id. Nail textures are also pushed to an
 * optional HandJewelryAttachL.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandJewelryAttach : MonoBehaviour
{
    private void Awake()
    {
        // GetComponentsInChildren also returns this object's own transform. Each transform is
        // first matched against the five ring bone names, and only transforms that match none are
        // compared with the wrist name. If two transforms share a name, the one found later wins.
        Transform[] arr = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < arr.Length; i++)
        {
            bool found = false;
            for (int j = 0; j < RING_BONE_NAME.Length; j++)
            {
                if (arr[i].name == RING_BONE_NAME[j])
                {
                    RING_BONE_ENT[j] = arr[i];
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                if (WRIST_BONE_NAME == arr[i].name)
                {
                    WRIST_BONE_ENT = arr[i];
                    continue;
                }
            }
        }

        // Finding a renderer named after a female-only entry of SKINMESH_NAME[1] switches the
        // character to the female name set. Index 0 is shared by both rows and does not decide it.
        SkinnedMeshRenderer[] smr = transform.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer d in smr)
        {
            if (System.Array.IndexOf(SKINMESH_NAME[1], d.name) > 0)
            {
                m_bIsBoy = false;
            }
        }

        // Row 0 of SKINMESH_NAME is used for m_bIsBoy true and row 1 otherwise.
        int man_or_woman = m_bIsBoy ? 0 : 1;

        foreach (SkinnedMeshRenderer d in smr)
        {
            for (int j = 0; j < SKINMESH_NAME[man_or_woman].Length; j++)
            {
                if (d.name == SKINMESH_NAME[man_or_woman][j])
                {
                    // Only the first three names of the row are kept, filling m_pTattooMesh in
                    // order: the nail renderer, then the two tattoo renderers. Renderers matching
                    // entries 3 and 4 are found but not stored, though _checkDisable still hides
                    // them.
                    if (j < 3)
                    {
                        m_pTattooMesh[j] = d;
                    }
                }
                else if(d.name == "hand_l01" || d.name=="hand_l")
                {
                    m_pHandMesh = d;
                }
            }
        }
    }

    /// <summary>
    /// Hides every renderer named in the chosen row, at most once per component thanks to
    /// m_bNeedCheck. It runs from Start and from AttachJewelry, so whichever comes first does the
    /// hiding. A later Start then cannot hide a mesh that a finished load has already shown.
    /// </summary>
    private void _checkDisable()
    {
        if (m_bNeedCheck)
        {
            m_bNeedCheck = false;
            int man_or_woman = m_bIsBoy ? 0 : 1;
            SkinnedMeshRenderer[] smr = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer d in smr)
            {
                for (int j = 0; j < SKINMESH_NAME[man_or_woman].Length; j++)
                {
                    if (d.name == SKINMESH_NAME[man_or_woman][j])
                    {
                        d.enabled = false;
                    }
                }
            }
        }
    }

    void Start()
    {
        _checkDisable();
    }

    //获取已经装备部位信息,供角色装备缓存用,数值应该与HAND_PART_ID一致
    public int[] GetPartID()
    {
        // Returns a copy so callers cannot change the worn state. Each slot is indexed by (int) of
        // a jewelry type and holds the worn id, or 0 for none.
        int[] ret = new int[HAND_PART_ID.Length];
        System.Array.Copy(HAND_PART_ID, ret, ret.Length);
        return ret;
    }

    //手指修饰脚本
    public void SetLeftHandScript(HandJewelryAttachL hjal)
    {
        // Passing the current nail texture right away keeps a hand that is attached after a nail
        // already loaded in step with this one. A null argument just clears the link.
        m_pLeftHand = hjal;
        if (m_pLeftHand != null)
        {
            m_pLeftHand.SetNailTexture(m_pNailTexture);
        }
    }

    //查询指定配饰是否在使用
    public bool IsJewelryInUse(int id)
    {
        HandJewelry.JEWELRY_TYPE t = HandJewelry.CalcJewelryTypeById(id);
        if (t == HandJewelry.JEWELRY_TYPE.HJ_NONE)
            return false;

        // HAND_PART_ID is written when AttachJewelry starts a load, so this returns true for an id
        // that is still loading, not only for one that is shown.
        if (HAND_PART_ID[(int)t] != id)
            return false;

        return true;
    }

    //外部调用，用于设置角色特殊shader
    public void SetHandShader(Shader shd)
    {
        m_pHandMesh.material.shader = shd;
    }

    public void AttachJewelry(int id, ONJEWELRY_LOADED loaded)
    {
        // Id 0 and ids that map to no jewelry type both report 0 to the callback. An id already
        // recorded for its type reports itself at once with no new load.
        _checkDisable();

        if (id == 0)
        {
            if (loaded != null)
                loaded(this, 0);

            return;
        }
        HandJewelry.JEWELRY_TYPE type = HandJewelry.CalcJewelryTypeById(id);
        if (type == HandJewelry.JEWELRY_TYPE.HJ_NONE)
        {
            Logger.Log("jewelry id maybe error, id=" + id);

            if (loaded != null)
                loaded(this, 0);

            return;
        }

        if (HAND_PART_ID[(int)type] == id)
        {
            if (loaded != null)
                loaded(this, id);

            return;
        }

        // Removes whatever is worn in this slot first; nail and tattoo textures are cleared at
        // once, before the new one arrives.
        DettachJewelry(type);

        // The id is recorded before the load finishes so OnJewelryDone can tell whether a later
        // AttachJewelry replaced it while it loaded.
        HAND_PART_ID[(int)type] = id;

        // intParam1 carries the jewelry type and intParam2 the id; OnJewelryDone reads them back
        // from this Parameter.
        Parameter p = new Parameter();
        p.intParam1 = (int)type;
        p.intParam2 = id;
		p.stringParam = HandJewelry.Instance().GetJewelryPath(id);
		Logger.Log("jewelry path=" + p.stringParam);

		if(loaded != null)
		{
            // Callbacks waiting on the same id are chained with +=, so one completed load for that
            // id calls all of them, then the entry is removed.
            if (m_dicAllCallBack.ContainsKey(id) &&
                (m_dicAllCallBack[id] != null))
            {
                m_dicAllCallBack[id] += loaded;
            }
            else
            {
                m_dicAllCallBack[id] = loaded;
            }
		}
		
		ResourceManager.Instance().LoadLobbyAssets(p.stringParam,
			p, OnJewelryDone,
			1,
			true);
    }


    public void AttachJewelry(int id)
    {
        AttachJewelry(id, null);
    }

    Material GetRingMaterial()
    {
        return m_pRingMaterial;
    }

    Material GetWatchMaterial()
    {
        return m_pWatchMaterial;
    }

    Texture GetRingTexturel()
    {
        return m_pRingTexture;
    }

    Texture GetWatchTexture()
    {
        return m_pWatchTexture;
    }

    /// <summary>
    /// Clears one slot by type without checking which id is in it. Ring and watch meshes are only
    /// removed, and their slot reset, if a mesh exists. The tattoo branch clears both tattoo
    /// renderers and resets the slot and m_iTattooPart either way.
    /// </summary>
    public void DettachJewelry(HandJewelry.JEWELRY_TYPE type)
    {
        if (type == HandJewelry.JEWELRY_TYPE.HJ_NONE)
            return;
        if (type == HandJewelry.JEWELRY_TYPE.HJ_RING)
        {
            if (m_pRingMesh != null)
            {
				// Unparenting first takes the mesh out of the hand hierarchy at once; Unity's
				// Destroy only takes effect at the end of the frame.
				m_pRingMesh.transform.parent = null;
                GameObject targetEnt = m_pRingMesh.gameObject;
                m_pRingMesh = null;
                m_pRingMaterial = null;
                m_pRingTexture = null;
                Destroy(targetEnt);
                HAND_PART_ID[(int)type] = 0;
            }
        }
        else if (type == HandJewelry.JEWELRY_TYPE.HJ_WATCH)
        {
            if (m_pWatchMesh != null)
            {
				m_pWatchMesh.transform.parent = null;
                GameObject targetEnt = m_pWatchMesh.gameObject;
                m_pWatchMesh = null;
                m_pWatchMaterial = null;
                m_pWatchTexture = null;
                Destroy(targetEnt);
                HAND_PART_ID[(int)type] = 0;
            }
        }
        else if (type == HandJewelry.JEWELRY_TYPE.HJ_NAIL)
        {
            if (m_pTattooMesh[0] != null)
            {
                m_pTattooMesh[0].material.SetTexture("_MainTex", null);
                m_pNailTexture = null;
                m_pTattooMesh[0].enabled = false;
                HAND_PART_ID[(int)type] = 0;

                if (m_pLeftHand != null)
                {
                    m_pLeftHand.SetNailTexture(m_pNailTexture);
                }
            }
        }
        else if (type == HandJewelry.JEWELRY_TYPE.HJ_TATTOO)
        {
            if (m_pTattooMesh[1] != null)
            {
                m_pTattooMesh[1].material.SetTexture("_MainTex", null);
                m_pTattooMesh[1].enabled = false;
            }
            if (m_pTattooMesh[2] != null)
            {
                m_pTattooMesh[2].material.SetTexture("_MainTex", null);
                m_pTattooMesh[2].enabled = false;
            }

            m_pTatooTexture = null;
            HAND_PART_ID[(int)type] = 0;
            m_iTattooPart = 0;
        }
    }

    /// <summary>
    /// Unlike the type overload, this one needs a known id that is currently worn, and logs and
    /// returns otherwise. For tattoos it clears only the renderer chosen by the item's extraInfo (0
    /// for the first tattoo renderer, 1 for the second), the same mapping OnJewelryDone uses when
    /// applying.
    /// </summary>
    public void DettachJewelry(int id)
    {
        HandJewelry.JEWELRY_TYPE type = HandJewelry.CalcJewelryTypeById(id);
        HandJewelry.HandJewelryDesc hjd = HandJewelry.Instance().GetJewelryItem(id);
        if (type == HandJewelry.JEWELRY_TYPE.HJ_NONE || hjd == null)
        {
            Logger.Log("invalid Jewelry id, id=" + id);
            return;
        }
        if (HAND_PART_ID[(int)type] != id)
        {
            Logger.Log("invalid Jewelry id, the jewelry is not wearing, id=" + id);
            return;
        }

        if (type == HandJewelry.JEWELRY_TYPE.HJ_RING)
        {
            if (m_pRingMesh != null)
            {
				m_pRingMesh.transform.parent = null;
                GameObject targetEnt = m_pRingMesh.gameObject;
                m_pRingMesh = null;
                m_pRingMaterial = null;
                m_pRingTexture = null;
                Destroy(targetEnt);
                HAND_PART_ID[(int)type] = 0;
            }
        }
        else if (type == HandJewelry.JEWELRY_TYPE.HJ_WATCH)
        {
            if (m_pWatchMesh != null)
            {
				m_pWatchMesh.transform.parent = null;
                GameObject targetEnt = m_pWatchMesh.gameObject;
                m_pWatchMesh = null;
                m_pWatchMaterial = null;
                m_pWatchTexture = null;
                Destroy(targetEnt);
                HAND_PART_ID[(int)type] = 0;
            }
        }
        else if (type == HandJewelry.JEWELRY_TYPE.HJ_NAIL)
        {
            if (m_pTattooMesh[0] != null)
            {
                m_pTattooMesh[0].material.SetTexture("_MainTex", null);
                m_pNailTexture = null;
                m_pTattooMesh[0].enabled = false;
                HAND_PART_ID[(int)type] = 0;

                if (m_pLeftHand != null)
                {
                    m_pLeftHand.SetNailTexture(m_pNailTexture);
                }
            }
        }
        else if (type == HandJewelry.JEWELRY_TYPE.HJ_TATTOO)
        {
            if (hjd.extraInfo == 0)
            {
                if (m_pTattooMesh[1] != null)
                {
                    m_pTattooMesh[1].material.SetTexture("_MainTex", null);
                    m_pTatooTexture = null;
                    m_pTattooMesh[1].enabled = false;
                    HAND_PART_ID[(int)type] = 0;
                    m_iTattooPart = 0;
                }
            }
            else if (hjd.extraInfo == 1)
            {
                if (m_pTattooMesh[2] != null)
                {
                    m_pTattooMesh[2].material.SetTexture("_MainTex", null);
                    m_pTatooTexture = null;
                    m_pTattooMesh[2].enabled = false;
                    HAND_PART_ID[(int)type] = 0;
                    m_iTattooPart = 0;
                }
            }
        }
    }

    /// <summary>
    /// Clears every slot that has a renderer. The tattoo texture and m_iTattooPart are reset only
    /// when a tattoo texture is held.
    /// </summary>
    public void DettachAllJewelry()
    {
        if (m_pRingMesh != null)
        {
			m_pRingMesh.transform.parent = null;
            GameObject targetEnt = m_pRingMesh.gameObject;
            m_pRingMesh = null;
            m_pRingMaterial = null;
            m_pRingTexture = null;
            Destroy(targetEnt);
            HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_RING] = 0;
        }

        if (m_pWatchMesh != null)
        {
			m_pWatchMesh.transform.parent = null;
            GameObject targetEnt = m_pWatchMesh.gameObject;
            m_pWatchMesh = null;
            m_pWatchMaterial = null;
            m_pWatchTexture = null;
            Destroy(targetEnt);
            HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_WATCH] = 0;
        }

        if (m_pTattooMesh[0] != null)
        {
            m_pTattooMesh[0].material.SetTexture("_MainTex", null);
            m_pNailTexture = null;
            m_pTattooMesh[0].enabled = false;
            HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_NAIL] = 0;

            if (m_pLeftHand != null)
            {
                m_pLeftHand.SetNailTexture(m_pNailTexture);
            }
        }

        if (m_pTattooMesh[1] != null)
        {
            m_pTattooMesh[1].enabled = false;
            m_pTattooMesh[1].material.SetTexture("_MainTex", null);
            HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_TATTOO] = 0;
        }

        if (m_pTattooMesh[2] != null)
        {
            m_pTattooMesh[2].enabled = false;
            m_pTattooMesh[2].material.SetTexture("_MainTex", null);
            HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_TATTOO] = 0;
        }

        if (m_pTatooTexture != null)
        {
            m_iTattooPart = 0;
            m_pTatooTexture = null;
        }
    }

    /// <summary>
    /// Completion handler for the load started by AttachJewelry, and it returns true on every path.
    /// A failed load frees the slot only if it still holds this id, and waiting callbacks get 0.
    /// </summary>
    bool OnJewelryDone(IResource res, Parameter param)
    {
        if (true == res.m_bIsError)
        {
            if (HAND_PART_ID[param.intParam1] == param.intParam2)
                HAND_PART_ID[param.intParam1] = 0;
            if (m_dicAllCallBack.ContainsKey(param.intParam2))
            {
                ONJEWELRY_LOADED cb = m_dicAllCallBack[param.intParam2];
                m_dicAllCallBack.Remove(param.intParam2);
                if (cb != null) cb(this, 0);
            }
            Logger.Log("jewelry resource load error, id=" + param.intParam2);
            return true;
        }
        //如果装备路径发生了变化
        if (HAND_PART_ID[param.intParam1] != param.intParam2)
        {
            if (m_dicAllCallBack.ContainsKey(param.intParam2))
            {
                ONJEWELRY_LOADED cb = m_dicAllCallBack[param.intParam2];
                m_dicAllCallBack.Remove(param.intParam2);
                if (cb != null) cb(this, 0);
            }
            res.m_bCached = false;
            return true;
        }
        try
        {
            HandJewelry.HandJewelryDesc hjd = HandJewelry.Instance().GetJewelryItem(param.intParam2);
            // tattooOrMesh 1 marks an item delivered as a prefab holding a mesh; any other value
            // is read as a texture.
            if (hjd.tattooOrMesh == 1)
            {
                GameObject target = (GameObject)Instantiate(res.assetBundle.mainAsset);
                if (param.intParam1 == (int)HandJewelry.JEWELRY_TYPE.HJ_WATCH)
                {
                    // Only the first SkinnedMeshRenderer under the prefab is kept. It is moved
                    // onto the bone with zero local offset, unit scale and no rotation, takes this
                    // object's layer, and is shown only if SetActive last allowed it.
                    m_pWatchMesh = target.GetComponentInChildren<SkinnedMeshRenderer>();
                    m_pWatchMesh.transform.parent = null;
					if (m_pWatchMesh != null && WRIST_BONE_ENT != null)
					{
						m_pWatchMesh.transform.parent = WRIST_BONE_ENT;
						m_pWatchMesh.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						m_pWatchMesh.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						m_pWatchMesh.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
                        m_pWatchMesh.gameObject.layer = gameObject.layer;
                        m_pWatchMesh.enabled = m_bShowJewelry;
                        m_pWatchMaterial = m_pWatchMesh.material;
                        m_pWatchTexture = m_pWatchMesh.material.GetTexture("_MainTex");
					}

                    // The renderer was already moved out from under target, so destroying the
                    // leftover prefab root does not destroy it.
                    Destroy(target);
                }
                else if (param.intParam1 == (int)HandJewelry.JEWELRY_TYPE.HJ_RING)
                {
                    m_pRingMesh = target.GetComponentInChildren<SkinnedMeshRenderer>();
                    m_pRingMesh.transform.parent = null;
                    // extraInfo picks the finger from 1 to 5, mapped to RING_BONE_ENT[extraInfo -
                    // 1]; for example extraInfo 3 uses RING_BONE_ENT[2], the bone named
                    // "R_jiezhi_03". Values outside 1..5 or a missing bone leave the ring
                    // unattached and its material uncached.
                    if(hjd.extraInfo>=1 && hjd.extraInfo<=5 && RING_BONE_ENT[hjd.extraInfo-1]!=null)
                    {
                        m_pRingMesh.transform.parent = RING_BONE_ENT[hjd.extraInfo - 1];
                        m_pRingMesh.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        m_pRingMesh.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        m_pRingMesh.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
                        m_pRingMesh.gameObject.layer = gameObject.layer;
                        m_pRingMesh.enabled = m_bShowJewelry;
                        m_pRingMaterial = m_pRingMesh.material;
                        m_pRingTexture = m_pRingMesh.material.GetTexture("_MainTex");
                    }

                    Destroy(target);
                }
            }
            else
            {
                // The asset's main object is cast straight to Texture; an asset of another type
                // throws and lands in the catch below.
                Texture tex = (Texture)res.assetBundle.mainAsset;
                if (param.intParam1 == (int)HandJewelry.JEWELRY_TYPE.HJ_NAIL)
                {
                    if(m_pTattooMesh[0] != null)
                    {
                        m_pTattooMesh[0].material.SetTexture("_MainTex", tex);
                        m_pTattooMesh[0].enabled = m_bShowJewelry;
                        m_pNailTexture = tex;

                        if (m_pLeftHand != null)
                        {
                            m_pLeftHand.SetNailTexture(m_pNailTexture);
                        }
                    }
                }
                else if (param.intParam1 == (int)HandJewelry.JEWELRY_TYPE.HJ_TATTOO)
                {
                    // extraInfo 0 puts the tattoo on the first tattoo renderer and sets
                    // m_iTattooPart to 1, while extraInfo 1 uses the second and sets it to 2;
                    // SetActive shows only the renderer matching m_iTattooPart.
                    if (hjd.extraInfo == 0)
                    {
                        if (m_pTattooMesh[1] != null)
                        {
                            m_pTattooMesh[1].material.SetTexture("_MainTex", tex);
                            m_pTattooMesh[1].enabled = m_bShowJewelry;
                            m_pTatooTexture = tex;
                            m_iTattooPart = 1;
                        }
                    }
                    else if (hjd.extraInfo == 1)
                    {
                        if (m_pTattooMesh[2] != null)
                        {
                            m_pTattooMesh[2].material.SetTexture("_MainTex", tex);
                            m_pTattooMesh[2].enabled = m_bShowJewelry;
                            m_pTatooTexture = tex;
                            m_iTattooPart = 2;
                        }
                    }
                }
            }
            // Waiting callbacks get the real id only after the asset has been applied.
            if (m_dicAllCallBack.ContainsKey(param.intParam2))
            {
                ONJEWELRY_LOADED cb = m_dicAllCallBack[param.intParam2];
                m_dicAllCallBack.Remove(param.intParam2);
                cb(this, param.intParam2);
            }
        }
        catch (System.Exception e)
        {
            Logger.Log("jewelry resource instantiate error: " + e.Message);
            if (m_dicAllCallBack.ContainsKey(param.intParam2))
            {
                ONJEWELRY_LOADED cb = m_dicAllCallBack[param.intParam2];
                m_dicAllCallBack.Remove(param.intParam2);
                cb(this, 0);
            }
            return true;
        }

        res.m_bCached = false;
        return true;
    }

    public delegate void ONJEWELRY_LOADED(HandJewelryAttach hja, int id);
    /// <summary>
    /// m_bShowJewelry is stored so that loads finishing later use the same visibility. Nail and
    /// tattoo renderers are shown only when a texture is held; tattoo renderers also need a valid
    /// id in the tattoo slot and must match m_iTattooPart.
    /// </summary>
    public void SetActive(bool bShow)
    {
        m_bShowJewelry = bShow;
        if (m_pRingMesh != null)
        {
            if (bShow)
            {
                m_pRingMesh.enabled = true;
            }
            else
            {
                m_pRingMesh.enabled = false;
            }
        }
        if (m_pWatchMesh != null)
        {
            if (bShow)
            {
                m_pWatchMesh.enabled = true;
            }
            else
            {
                m_pWatchMesh.enabled = false;
            }
        }
        if (m_pTattooMesh[0] != null)
        {
            if (m_pNailTexture != null && bShow)
            {
                m_pTattooMesh[0].enabled = true;
            }
            else
            {
                m_pTattooMesh[0].enabled = false;
            }
        }
        if ((m_pTattooMesh[1] != null))
        {
            if (m_pTatooTexture != null && HandJewelry.JudgeValidJewelryID(HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_TATTOO])
                && m_iTattooPart == 1 && bShow)
            {
                m_pTattooMesh[1].enabled = true;
            }
            else
            {
                m_pTattooMesh[1].enabled = false;
            }
        }
        if ((m_pTattooMesh[2] != null))
        {
            if (m_pTatooTexture != null && HandJewelry.JudgeValidJewelryID(HAND_PART_ID[(int)HandJewelry.JEWELRY_TYPE.HJ_TATTOO])
                && m_iTattooPart == 2 && bShow)
            {
                m_pTattooMesh[2].enabled = true;
            }
            else
            {
                m_pTattooMesh[2].enabled = false;
            }
        }
    }

    #region member variable

    /// <summary>
    /// Set in Awake from the transform named WRIST_BONE_NAME; watches are parented here.
    /// </summary>
    public Transform WRIST_BONE_ENT;
    /// <summary>
    /// 0 when no tattoo is shown, otherwise 1 or 2 for the tattoo renderer that holds it.
    /// </summary>
    private int m_iTattooPart;
    private Texture m_pNailTexture;
    private SkinnedMeshRenderer m_pRingMesh;
    private Material m_pRingMaterial;
    private Texture m_pRingTexture;
    private Texture m_pTatooTexture;
    private SkinnedMeshRenderer m_pWatchMesh;
    private Material m_pWatchMaterial;
    private Texture m_pWatchTexture;
    private SkinnedMeshRenderer m_pHandMesh;
    private HandJewelryAttachL m_pLeftHand;
    /// <summary>
    /// Callbacks waiting on a load, keyed by jewelry id; OnJewelryDone removes an entry once it
    /// calls it.
    /// </summary>
    private Dictionary<int, ONJEWELRY_LOADED> m_dicAllCallBack = new Dictionary<int, HandJewelryAttach.ONJEWELRY_LOADED>();
    /// <summary>
    /// Worn id per jewelry type, indexed by (int) of the type, with 0 for none.
    /// </summary>
    private int[] HAND_PART_ID = new int[4];
    public readonly string[] RING_BONE_NAME = { "R_jiezhi_01", "R_jiezhi_02", "R_jiezhi_03", "R_jiezhi_04", "R_jiezhi_05" };
    /// <summary>
    /// Filled in Awake in the same order as RING_BONE_NAME; entries stay null for bones that are
    /// not found.
    /// </summary>
    public Transform[] RING_BONE_ENT = new Transform[5];
    public readonly string WRIST_BONE_NAME = "R_shoubiao";
    /// <summary>
    /// Row 0 is the male set and row 1 the female set; index 0 is the same name in both.
    /// </summary>
    public readonly string[][] SKINMESH_NAME = {new string[]{"ZJ_f_01", "T_hukou_m_01", "T_shoubei_m_01", "T_shouzhi_m_01", "T_whrist_m_01"}, 
                                                   new string[]{"ZJ_f_01", "T_hukou_f_01", "T_shoubei_f_01", "T_shouzhi_f_01", "T_whrist_f_01"}};

    public SkinnedMeshRenderer[] m_pTattooMesh = new SkinnedMeshRenderer[3];  //指甲，纹身一，纹身二(分前后夹)
    [HideInInspector]
    private bool m_bIsBoy = true;
    private bool m_bShowJewelry = true;
    bool m_bNeedCheck = true;
    #endregion
}
