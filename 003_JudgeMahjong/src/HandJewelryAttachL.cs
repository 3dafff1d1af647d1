/*
 * Shows a nail texture on a second hand, driven by HandJewelryAttach through SetNailTexture. Awake
 * finds the renderer named NAIL_MESH_NAME and hides it, and the renderer stays hidden until a
 * non-null texture is set.
 */
using UnityEngine;

public class HandJewelryAttachL : MonoBehaviour
{
    private void Awake()
    {
        SkinnedMeshRenderer[] smr = transform.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (SkinnedMeshRenderer d in smr)
        {
            if (d.name == NAIL_MESH_NAME)
            {
                m_pRingMesh = d;
                m_pRingMesh.enabled = false;
            }
        }
    }

    void Start()
    {
        _checkDisable();
    }

    void _checkDisable()
    {
        if (m_bNeedCheck)
        {
            m_bNeedCheck = false;
            SkinnedMeshRenderer[] smr = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer d in smr)
            {
                if (d.name == NAIL_MESH_NAME)
                {
                    d.enabled = false;
                }
            }
        }
    }

    public void SetActive(bool active)
    {
        if(m_pRingMesh != null)
        {
            if (active && m_pNailTexture != null)
            {
                m_pRingMesh.enabled = true;
            }
            else
            {
                 m_pRingMesh.enabled = false;
            }
        }
    }

    public void SetNailTexture(Texture tex)
    {
        // Runs the one-time hiding pass here too, so a Start that comes after a texture has been
        // set cannot hide the nail again. Passing the texture already held does nothing.
        _checkDisable();
		if(m_pNailTexture == tex)
		{
			return;
		}
		m_pNailTexture = tex;
		m_pRingMesh.material.SetTexture("_MainTex", m_pNailTexture);
		m_pRingMesh.enabled = (m_pNailTexture != null);
    }

    public readonly string NAIL_MESH_NAME = "ZJ_f_01";
    private Texture m_pNailTexture;
    /// <summary>
    /// Holds the nail renderer found in Awake.
    /// </summary>
    private SkinnedMeshRenderer m_pRingMesh;
    bool m_bNeedCheck = true;
}
