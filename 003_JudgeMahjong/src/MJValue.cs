/*
 * Drives one mahjong tile object: it stores the tile's encoded value, owner and hand slot, and
 * shows the value by shifting the face texture. It also animates position, rotation, scale and
 * transparency frame by frame. MoveTo and the fade calls only set targets and flags, and Update
 * then advances them each frame. The face renderer (child "mp") and back renderer (child "mj")
 * share tint rules in which the disabled state outranks the action state, which outranks
 * selection. The first instance to wake measures its mesh once and hands the box to TableCoord.
 */
using UnityEngine;

public class MJValue : MonoBehaviour
{
	/// <summary>
	/// When true, SetValue still stores the value but leaves the face texture alone, so the blank
	/// face set by SetNullValue stays.
	/// </summary>
	bool m_bShowNullValue = false;
    public const int EMPTY_CARD_VALUE = 0; //null card.

	[HideInInspector]
	public int m_iValue = -1;
	[HideInInspector]
	public int m_iPlayer = -1;
	[HideInInspector]
	public bool m_bInHand = false;
	private int m_iIndexInHand = -1;
	/// <summary>
	/// Only one pending effect name is kept; a second DelayDestroyEffect before the first fires
	/// makes both invocations act on the newer name.
	/// </summary>
	private string m_effectToBeDestroy;
	
	Transform tsMP, tsMJ;

    /// <summary>
    /// 获取麻将正面图片对象
    /// </summary>
    /// <value>
    /// The m_ts MP.
    /// </value>
    Transform m_tsMP
    {
	 	get{
		 	if (tsMP == null)
			{
				tsMP = transform.Find("mp");
			}
			return tsMP;
		}
	}
    /// <summary>
    /// 获取麻将背面图片对象
    /// </summary>
    /// <value>
    /// The m_ts MJ.
    /// </value>
    Transform m_tsMJ
    {
	 	get{
		 	if (tsMJ == null)
			{
				tsMJ = transform.Find("mj");
			}
			return tsMJ;
		}
	}
	
	
	/// <summary>
	/// Shader used when alpha is above 0.95, captured once in Awake.
	/// </summary>
	Shader m_cShader;
	bool m_bIsMove = false;
	
	/// <summary>
	/// Move progress runs from 0 to 1; m_fSpeed is progress per second, so speed 2 finishes a move
	/// in 0.5 s.
	/// </summary>
	float m_fProgress = 0;
    float m_fSpeed = 0;
	/// <summary>
	/// Rotation advances this many times faster than position, capped at 1: with rate 2 the turn
	/// completes at progress 0.5.
	/// </summary>
	float m_fRotProgressRate = 1;
	float m_fAlpha = 1.0f;
	int m_bFading = 0;
	
    /// <summary>
    /// 0:no scale, 1:scale bigger, -1, scale smaller
    /// </summary>
    [HideInInspector]
	public int m_bScale = 0;
	
	bool m_bDisable = false;
	Color m_disMJColor = new Color(0.3f,0.3f,0.3f,1);
	Color m_oriMJColor = new Color(0.5f,0.5f,0.5f,1);
	Color m_oriMPColor = new Color(0.588235f,0.588235f,0.588235f,1);
	Color m_selectColor = new Color(0.874509f,0.435294f,0.435294f,1);
	Color m_actionMJColor = new Color(0.352941f, 0.392156f, 0.596078f, 1);
	/// <summary>
	/// Remembered even while disabled, so re-enabling can restore the action tint.
	/// </summary>
	bool m_bInActionStatus = false;

	[HideInInspector]
	public Vector3 m_initScale = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_startScale = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_targetPos = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_targetRot = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_initPos = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_initRot = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_curPos = new Vector3(0,0,0);
	[HideInInspector]
	public Vector3 m_curRot = new Vector3(0,0,0);
	
	/// <summary>
	/// Shared by all instances, so only the first Awake computes the unit box.
	/// </summary>
	static bool g_bInited = false;

	public void SetIndexInHand(int i)
	{
		m_iIndexInHand = i;
	}
	public int GetIndexInHand()
	{
		return m_iIndexInHand;
	}
	
	//set to disable move
	public void SetUnifiedPosAndAngle(Vector3 pos, Vector3 angle)
	{
		// Initial, current and target all become this pose, so a later MoveTo starts from here; a
		// move still running now blends identical poses and the tile stays put.
		m_targetPos = m_initPos = m_curPos = pos;
		m_targetRot = m_initRot = m_curRot = angle;
		transform.localPosition = m_curPos;
		transform.localRotation = Quaternion.Euler(angle);
	}
	
	public void MoveTo(Vector3 pos, Vector3 angle, float spd, float rotRate, int scale)
	{
		MoveTo(pos, angle, spd);
		if(transform.parent != null)
		{
			// The scale blend starts from world scale when parented and from local scale
			// otherwise; Update writes the result to localScale.
			m_startScale = transform.lossyScale;
		}else{
			m_startScale = transform.localScale;
		}
		m_bScale = scale;
		// Rates below 0.999 are ignored and the reset value 1 stays, so rotation is never slower
		// than position.
		if(rotRate >= 0.999f) m_fRotProgressRate = rotRate;
	}
	
	public void MoveTo(Vector3 pos, Vector3 angle, float spd, int scale)
	{
		MoveTo(pos, angle, spd);
		if(transform.parent != null)
		{
			m_startScale = transform.lossyScale;
		}else{
			m_startScale = transform.localScale;
		}
		m_bScale = scale;
	}
	
	public void MoveTo(Vector3 pos, Vector3 angle, float spd)
	{
		m_targetPos = pos;
		m_targetRot = angle;
		// The move starts from the last pose stored in m_curPos (set by Update or
		// SetUnifiedPosAndAngle), not from the transform.
		m_initPos = m_curPos;
		m_initRot = m_curRot;
		m_fSpeed = spd;
		m_fProgress = 0;
		m_fRotProgressRate = 1;
		m_bScale = 0;
		// A near-zero speed stores the targets without animating; the transform stays where it is.
		if(spd <= 0.00001f)
		{
			m_bIsMove = false;
		}else{
			m_bIsMove = true;
		}
	}
	
	void Awake()
	{ 
		Init();
		m_initScale = transform.localScale;
		// Original tints are captured here with alpha forced to 1; SetSelected, SetActionStatus
		// and SetDisable restore from them.
		m_oriMPColor = m_tsMP.gameObject.renderer.material.GetColor("_Color");
		m_oriMJColor = m_tsMJ.gameObject.renderer.material.GetColor("_Color");
		m_cShader = Shader.Find("Specular");
		
		m_oriMJColor.a = 1.0f;
		m_oriMPColor.a = 1.0f;
	}
	
	void Start()
	{

	}
	
	public void FadeOut()
	{
		m_bFading = -1;
	}
	public void FadeIn()
	{
		m_bFading = 1;
		transform.localScale = m_initScale;
	}
	
	void SetAlpha(float tAlpha)
	{
		m_fAlpha = tAlpha;

		Color mpColor = m_tsMP.renderer.material.color;
		mpColor.a = m_fAlpha;
		m_tsMP.renderer.material.color = mpColor;

		// Near-opaque tiles get the stored Specular shader back; at or below 0.95 the back
		// switches to a transparent shader so its alpha shows.
		if(tAlpha > 0.95)
		{
			m_tsMJ.renderer.material.shader = m_cShader;
		}else{
			m_tsMJ.renderer.material.shader = Shader.Find("Custom/Transparent/SelfSpecular");
		}
		Color mjColor = m_tsMJ.renderer.material.color;
		mjColor.a = m_fAlpha;
		m_tsMJ.renderer.material.color = mjColor;
	}
		
	public void DelayDestroyEffect(string name, int secs)
	{
		m_effectToBeDestroy = name;
		// Invoke calls the method by name after secs seconds; that method stops particle emission
		// and lights but leaves the effect objects in place.
		Invoke("_destroyEffect", secs);
	}
	
	void _destroyEffect()
	{
		if(m_effectToBeDestroy == null)
		{
			return;
		}
		// With no name set, or no child of that name, the delayed call does nothing.
		Transform target = transform.Find(m_effectToBeDestroy);
		if (target == null)
			return;
			
		ParticleEmitter[] emitters = target.GetComponentsInChildren<ParticleEmitter>();
        for (int i = 0; i < emitters.Length; i++)
        {
            emitters[i].emit = false;
        }
        Light[] lights = target.GetComponentsInChildren<Light>();
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = false;
        }
	}
	
	public void SetVisible(bool bVisible)
	{
		// Cancels any running fade so Update does not overwrite the alpha set here.
		m_bFading = 0;
		if(bVisible)
		{
			SetAlpha(1.0f);
		}else{
			SetAlpha(0.0f);
		}
	}
	
    /// <summary>
    /// 检查是否是有效的麻将值
    /// </summary>
    /// <param name="vl">
    /// A <see cref="System.Int32"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/>
    /// </returns>
    public static bool IsValidValue(int vl)
    {
        // High nibble is the suit (0 to 4) and low nibble the rank. 0x37 is valid, 0x38 fails the
        // suit-3 limit of 7, 0x49 the suit-4 limit of 8, and 0x50 the suit range.
        int devColor = (vl >> 4) & 0xf;
        int dev = vl & 0xf;

        //颜色从0 到 4, 即为 万 条 筒 风 箭
        if (devColor < 0 || devColor > 4)
        {
            return false;
        }

        //麻将值1 到 9 (1为单位，9也为单位)
        if (dev < 1 || dev > 9)
        {
            return false;
        }

        //若设置8位萝卜或9对羊应该分别返回异常
		if ( devColor == 3 && dev > 7 ) {
			return false;
		}
		if ( devColor == 4 && dev > 8 ) {
			return false;
		}
		 
        return true;
    }

    /// <summary>
    /// 设置麻将值，修改Texture
    /// </summary>
    /// <param name="vl">
    /// A <see cref="System.Int32"/>
    /// </param>
    public void SetValue(int vl)
    {
			this.name = "MJPrefab";
			m_iValue = vl;
			// Invalid values are logged but still stored and drawn; EMPTY_CARD_VALUE (0) is
			// accepted without logging.
			if(!IsValidValue(vl) && vl != EMPTY_CARD_VALUE)
			{
				Logger.Log("invalid value("+vl+")");
			}
			
			if(!m_bShowNullValue)
			{
				//获取麻将正面信息，修改材质
				Renderer _rendrs = m_tsMP.gameObject.renderer;
				// The face atlas has 9 columns and 5 rows: 0x23 gives rank 3, so x is 0.222222,
				// and suit 2, so y is 1 - 0.4 = 0.6.
				_rendrs.material.SetTextureOffset("_MainTex", new Vector2(0.111111f*((m_iValue & 0xf)-1), 1.0f-((m_iValue & 0xf0) >> 4)*0.2f));
			}
    }

    /// <summary>
    /// 设置麻将背面背景图
    /// </summary>
    /// <param name="tex">
    /// A <see cref="Texture"/>
    /// </param>
    public void SetCardBackTex(Texture tex)
    {
			if(tex != null)
			{
				//获取麻将背面材质，修改主贴图
				Renderer _rendrs = m_tsMJ.gameObject.renderer;
				_rendrs.material.SetTexture("_MainTex", tex);
			}
    }

    /// <summary>
    /// 获取麻将背面背景图
    /// </summary>
    /// <returns>
    /// A <see cref="Texture"/>
    /// </returns>
    public Texture GetCardBackTex()
    {
			//获取麻将背面材质的主贴图
			Renderer _rendrs = m_tsMJ.gameObject.renderer;
			return _rendrs.material.GetTexture("_MainTex");
    }

	public void SetNullValue(bool nullValue)
	{
			this.name = "MJPrefab";
			m_bShowNullValue = nullValue;
			
			//修改麻将正面显示为无字模式
			if(m_bShowNullValue)
			{
				// 0x39 maps to offset (0.888888, 0.4), a suit-3 cell that IsValidValue rejects, so
				// no valid tile value uses it.
				int vl = 0x39;
				Renderer _rendrs = m_tsMP.gameObject.renderer;
				_rendrs.material.SetTextureOffset("_MainTex", new Vector2(0.111111f*((vl & 0xf)-1), 1.0f-((vl & 0xf0) >> 4)*0.2f));
			}
			else
			{
				SetValue(m_iValue);
			}	
	}

	public void SetActionStatus(bool action)
	{
		m_bInActionStatus = action;

		// The disabled tint wins: the flag is recorded, but the colors are left for
		// SetDisable(false) to restore.
		if(m_bDisable)
		{
			return;
		}

		if(m_bInActionStatus)
		{
			Renderer _rendrs = m_tsMP.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_actionMJColor);
			_rendrs = m_tsMJ.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_actionMJColor);
		}else{
			Renderer _rendrs = m_tsMP.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_oriMPColor);
			_rendrs = m_tsMJ.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_oriMJColor);
		}
	}

	public void SetSelected(bool bSelect)
	{
		// The selection tint is ignored while disabled or in action status, so those tints are not
		// overwritten.
		if(m_bDisable || m_bInActionStatus)
		{
			return ;
		}

		if(bSelect)
		{
			Renderer _rendrs = m_tsMP.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_selectColor);
			_rendrs = m_tsMJ.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_selectColor);
		}else{
			Renderer _rendrs = m_tsMP.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_oriMPColor);
			_rendrs = m_tsMJ.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_oriMJColor);
		}
	}

	public void SetDisable(bool bDisable)
	{
		m_bDisable = bDisable;
		
		if(m_bDisable)
		{
			Renderer _rendrs = m_tsMP.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_disMJColor);
			_rendrs = m_tsMJ.gameObject.renderer;
			_rendrs.material.SetColor("_Color", m_disMJColor);
		}else{
			// Re-enabling returns to the action tint if that flag is still set, and otherwise to
			// the original colors.
			if(m_bInActionStatus)
			{
				SetActionStatus(m_bInActionStatus);
			}else{
				Renderer _rendrs = m_tsMP.gameObject.renderer;
				_rendrs.material.SetColor("_Color", m_oriMPColor);
				_rendrs = m_tsMJ.gameObject.renderer;
				_rendrs.material.SetColor("_Color", m_oriMJColor);
			}
		}
	}
	
	public bool IsDisable()
	{
		return m_bDisable;
	}

	void Update()
	{
		// Position, rotation and scale advance only while the tile has no parent; a parented tile
		// keeps its pending move until it is detached.
		if(m_bIsMove && transform.parent == null)
		{
			m_fProgress += m_fSpeed * Time.deltaTime;
			if(m_fProgress >= 1)
			{
				m_fProgress = 1;
				m_bIsMove = false;
			}
			m_curPos = m_initPos * (1-m_fProgress) + m_targetPos * m_fProgress;
			float rtProg = m_fProgress * m_fRotProgressRate;
			if(rtProg > 1) rtProg = 1;
			m_curRot = m_initRot * (1-rtProg) + m_targetRot * rtProg;
			transform.localPosition = m_curPos;
			transform.localRotation = Quaternion.Euler(m_curRot);

			// Scale finishes at progress 1/1.3, about 0.77, then holds; shrinking aims at half the
			// Awake scale and growing at the full Awake scale.
			float fScaleRate = m_fProgress * 1.3f;
			if(fScaleRate > 1) fScaleRate = 1;

			if(m_bScale < 0)
			{
				transform.localScale = m_startScale*(1-fScaleRate) + m_initScale/2*fScaleRate;
			}else if(m_bScale > 0)
			{
				transform.localScale = m_startScale*(1-fScaleRate) + m_initScale*fScaleRate;
			}
			
            if (m_fProgress >= 1)
            {
                m_bScale = 0;
            }
		}
		
		if(m_bFading < 0)
		{
			// Fades step per frame, not per second: fading out from 1 takes 34 frames, and fading
			// in from 0 takes about 10.
			m_fAlpha -= 0.03f;
			if(m_fAlpha < 0)
			{
				m_fAlpha = 0;
				m_bFading = 0;
			}
			SetAlpha(m_fAlpha);
		}
		
		if(m_bFading > 0)
		{
			m_fAlpha += 0.1f;
			if(m_fAlpha > 1)
			{
				m_fAlpha = 1;
				m_bFading = 0;
			}
			SetAlpha(m_fAlpha);
		}
	}
	
	void Init()
	{
	    if (g_bInited)
	    {
	        return;
	    }
	    // Mesh bounds are scaled by this instance's localScale only, with parents ignored, and
	    // passed to TableCoord as max then min.
	    MeshFilter meshFilter = GetComponent<MeshFilter>();
	    Vector3 tmpMin = new Vector3();
	    Vector3 tmpMax = new Vector3();
	    tmpMin = meshFilter.mesh.bounds.min;
	    tmpMax = meshFilter.mesh.bounds.max;
	    tmpMin.x *= transform.localScale.x;
	    tmpMin.y *= transform.localScale.y;
	    tmpMin.z *= transform.localScale.z;
	    tmpMax.x *= transform.localScale.x;
	    tmpMax.y *= transform.localScale.y;
	    tmpMax.z *= transform.localScale.z;
	    TableCoord.SetUnitBox(tmpMax, tmpMin);
	    g_bInited = true;
	}
}
