/*
 * Renders one GameObject, plus an optional effect object, into a RenderTexture through its own
 * camera and point light, laid out from an XML description. Initialize asks ResourceManager to
 * load the XML, and OnResLoaded decodes it and calls _init. _init parses the text into the object
 * and camera fields, places the current object, creates or reuses the camera GameObject, and sets
 * m_bInited once every step has succeeded. The camera and light culling masks are both 1 << layer,
 * and every placed object is moved into that layer, so the camera sees only those objects.
 * SetObject and SetEffect do nothing until initialized; Start and Stop switch camera and light
 * together, and DestroyAll releases the texture and the camera object.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;

public class UnityRTT {
	
	private Camera          m_pRTTCamera  = null;
	private GameObject      m_cmrObject   = null;
	private GameObject      m_pPersonObject = null;
	private GameObject		m_pEffectObject = null;

	/// <summary>
	/// Placement read from the XML's object element. Scale starts at zero, so an object placed when
	/// the XML gives no object scale is shrunk to nothing.
	/// </summary>
	private Vector3 objectPos = Vector3.zero;
	private Vector3 objectScale = Vector3.zero;
	/// <summary>
	/// Rotations are Euler angles in degrees, applied through Quaternion.Euler.
	/// </summary>
	private Vector3 objectQtn = new Vector3(0,0,0);

	private Vector3 cameraPos = Vector3.zero;
	private Vector3 cameraScale = Vector3.zero;
	private Vector3 cameraQtn = new Vector3(0,0,0);
	/// <summary>
	/// Camera defaults kept when the XML leaves an item out. Colours in the XML are 0–255 and are
	/// divided by 255 into these fields.
	/// </summary>
	private float	cameraFov = 20f;
	private Color   cameraBgColor = new Color(1,1,1,0);
	private Color   cameraLightColor = new Color(0.84313726f,0.84313726f,0.84313726f,0);
	private float   cameraLightIntensity = 0.5f;

    /// <summary>
    /// Layer index used for the camera and light culling masks and given to placed objects;
    /// Initialize and _init overwrite it.
    /// </summary>
    private int m_layMask = 256;

    private bool m_bInited = false;

	/// <summary>
	/// RenderTexture size, from the camera element's width and height attributes.
	/// </summary>
	private int texWidth;
	private int texHeight;

	/// <summary>
	/// Reads the children of root. camera supplies width and height attributes and position,
	/// rotation, scale, fov, bgColor, lightColor and lightIntensity items; object supplies
	/// position, rotation and scale. Unknown names are ignored. Numbers use the invariant culture,
	/// so decimals must use a dot.
	/// </summary>
	void ParseXml(string xml)
	{
		try
        {
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops the document from loading external entities or DTDs.
            doc.XmlResolver = null;
		    doc.LoadXml(xml);
		    XmlNode root = doc.SelectSingleNode("root");
		    // Without a root element SelectSingleNode returns null and this loop throws. Like any
		    // parse failure that is logged below, and fields set before the failure keep their new
		    // values.
		    foreach (XmlElement child in root.SelectNodes("*"))
		    {
				if( child.Name == "camera" )
				{
					// Convert.ToInt32 throws on a missing attribute, since GetAttribute then
					// returns an empty string.
					texWidth = Convert.ToInt32(child.GetAttribute("width"));
					texHeight = Convert.ToInt32(child.GetAttribute("height"));
					Logger.Log("rtt_tex width="+texWidth+" height="+texHeight);
				}
			    foreach (XmlElement item in child.SelectNodes("*"))
			    {
					if( child.Name == "camera" )
					{
						if( item.Name == "position" )
						{
							cameraPos.x = float.Parse(item.GetAttribute("x"), CultureInfo.InvariantCulture);
							cameraPos.y = float.Parse(item.GetAttribute("y"), CultureInfo.InvariantCulture);
							cameraPos.z = float.Parse(item.GetAttribute("z"), CultureInfo.InvariantCulture);
						}
						else if( item.Name == "rotation" )
						{
							cameraQtn.x = float.Parse(item.GetAttribute("x"), CultureInfo.InvariantCulture);
                            cameraQtn.y = float.Parse(item.GetAttribute("y"), CultureInfo.InvariantCulture);
                            cameraQtn.z = float.Parse(item.GetAttribute("z"), CultureInfo.InvariantCulture);
						}
						else if( item.Name == "scale" )
						{
							cameraScale.x = float.Parse(item.GetAttribute("x"), CultureInfo.InvariantCulture);
							cameraScale.y = float.Parse(item.GetAttribute("y"), CultureInfo.InvariantCulture);
							cameraScale.z = float.Parse(item.GetAttribute("z"), CultureInfo.InvariantCulture);
						}
						else if( item.Name == "fov" )
						{
							cameraFov = float.Parse(item.GetAttribute("v"), CultureInfo.InvariantCulture);
						}
						else if( item.Name == "bgColor" )
						{
							// Example: r="128" becomes about 0.502.
							cameraBgColor.r = float.Parse(item.GetAttribute("r"), CultureInfo.InvariantCulture) / 255.0f;
							cameraBgColor.g = float.Parse(item.GetAttribute("g"), CultureInfo.InvariantCulture) / 255.0f;
							cameraBgColor.b = float.Parse(item.GetAttribute("b"), CultureInfo.InvariantCulture) / 255.0f;
							cameraBgColor.a = float.Parse(item.GetAttribute("a"), CultureInfo.InvariantCulture) / 255.0f;
						}
						else if( item.Name == "lightColor" )
						{
							cameraLightColor.r = float.Parse(item.GetAttribute("r"), CultureInfo.InvariantCulture) / 255.0f;
							cameraLightColor.g = float.Parse(item.GetAttribute("g"), CultureInfo.InvariantCulture) / 255.0f;
							cameraLightColor.b = float.Parse(item.GetAttribute("b"), CultureInfo.InvariantCulture) / 255.0f;
							cameraLightColor.a = float.Parse(item.GetAttribute("a"), CultureInfo.InvariantCulture) / 255.0f;
						}
						else if( item.Name == "lightIntensity" )
						{
							cameraLightIntensity = float.Parse(item.GetAttribute("v"), CultureInfo.InvariantCulture);
						}
					}
					else if( child.Name == "object" )
					{
						if( item.Name == "position" )
						{
							objectPos.x = float.Parse(item.GetAttribute("x"), CultureInfo.InvariantCulture);
							objectPos.y = float.Parse(item.GetAttribute("y"), CultureInfo.InvariantCulture);
							objectPos.z = float.Parse(item.GetAttribute("z"), CultureInfo.InvariantCulture);
						}
						else if( item.Name == "rotation" )
						{
							objectQtn.x = float.Parse(item.GetAttribute("x"), CultureInfo.InvariantCulture);
                            objectQtn.y = float.Parse(item.GetAttribute("y"), CultureInfo.InvariantCulture);
                            objectQtn.z = float.Parse(item.GetAttribute("z"), CultureInfo.InvariantCulture);
						}
						else if( item.Name == "scale" )
						{
							objectScale.x = float.Parse(item.GetAttribute("x"), CultureInfo.InvariantCulture);
							objectScale.y = float.Parse(item.GetAttribute("y"), CultureInfo.InvariantCulture);
							objectScale.z = float.Parse(item.GetAttribute("z"), CultureInfo.InvariantCulture);
						}
					}
			    }
		    }
        }
        catch (Exception e)
        {
            Logger.LogError("..............."+e.Message+"................");
        }
	}

    public int GetLayerMask()
    {
        return m_layMask;
    }

    /// <summary>
    /// Recursive layer assignment over tf and all its descendants, as in StandardUtil.SetLayerMask.
    /// </summary>
    private static void SetLayerMask(Transform tf, int layerMask)
    {
        tf.gameObject.layer = layerMask;
        foreach (Transform t in tf)
        {
            SetLayerMask(t, layerMask);
        }
    }

    /// <summary>
    /// Replaces the shown object. With deleteOld the previous one is destroyed unless it is go
    /// itself, and Object.Destroy takes effect at frame end. Passing null just clears the
    /// reference. The new object gets the XML placement and the RTT layer.
    /// </summary>
    public void SetObject(GameObject go, bool deleteOld)
	{
		if (!m_bInited) return;
        if (m_pPersonObject != null)
        {
			if(go != m_pPersonObject && deleteOld)
			{
            	UnityEngine.Object.Destroy(m_pPersonObject);
               	m_pPersonObject = null;
			}
        }
        m_pPersonObject = go;
        if (m_pPersonObject != null)
        {
            m_pPersonObject.transform.position = objectPos;
			m_pPersonObject.transform.rotation = Quaternion.Euler(objectQtn);
			m_pPersonObject.transform.localScale = objectScale;
            SetLayerMask(m_pPersonObject.transform, m_layMask);
        }
	}

	/// <summary>
	/// Valid only after _init has created the camera; before that m_pRTTCamera is null.
	/// </summary>
	public Transform GetCameraTransform()
	{
		return m_pRTTCamera.transform;
	}

	public void SetEffect(GameObject go, bool deleteOld)
	{
		if (!m_bInited) return;
		if (m_pEffectObject != null)
		{
			if(go != m_pEffectObject && deleteOld)
			{
            	UnityEngine.Object.Destroy(m_pEffectObject);
               	m_pEffectObject = null;
			}
		}
		m_pEffectObject = go;
		if (m_pEffectObject != null)
		{
			m_pEffectObject.transform.position = objectPos;
			m_pEffectObject.transform.rotation = Quaternion.Euler(objectQtn);
			m_pEffectObject.transform.localScale = objectScale;
			SetLayerMask(m_pEffectObject.transform, m_layMask);
		}
	}

    public bool IsInited()
    {
        return m_bInited;
    }
	
	public void Initialize(string filename, bool lobbyRes, int layerMask)
	{
		m_layMask = layerMask;
		if(lobbyRes)
			ResourceManager.Instance().LoadLobbyAssets(filename, null, new OnLoadDone(OnResLoaded), 0, true);
		else
			ResourceManager.Instance().LoadAssets(filename, null, new OnLoadDone(OnResLoaded), 0, true);
	}

	/// <summary>
	/// Load callback that clears m_bCached on the resource. A failed load logs the file name and
	/// disables any existing camera. A successful load decodes the bytes as UTF-8 and runs _init.
	/// Both paths return true.
	/// </summary>
	public bool OnResLoaded(IResource res, Parameter param)
	{
		res.m_bCached = false;
		if (res.m_bIsError)
		{
			Logger.Log(res.m_strFileName ?? "");
			if (m_pRTTCamera != null)
				m_pRTTCamera.enabled = false;
			return true;
		}
		string str = System.Text.Encoding.UTF8.GetString(res.bytes);
		// The current object is passed in; _init keeps it rather than destroying it when the
		// same object is reassigned.
		_init(str, m_pPersonObject, m_layMask);
		return true;
	}
	
	/// <summary>
	/// Rebuilds the setup from XML text. A previous object other than o is removed with
	/// DestroyImmediate, at once rather than at frame end. If o is given, it is shown, renamed with
	/// its instance ID appended, placed and moved to the layer.
	/// </summary>
	public void _init(string xmlFile, GameObject o, int layerMask)
	{
		try
		{
            m_layMask = layerMask;
			ParseXml(xmlFile);
            if (null != m_pPersonObject && m_pPersonObject != o)
            {
				GameObject.DestroyImmediate(m_pPersonObject);
            }
			if (o != null)
			{
				m_pPersonObject = o;
                StandardUtil.ShowGameObject(m_pPersonObject, true);
				m_pPersonObject.name = o.name + m_pPersonObject.GetInstanceID();
				m_pPersonObject.transform.position = objectPos;
				m_pPersonObject.transform.rotation = Quaternion.Euler(objectQtn);
				m_pPersonObject.transform.localScale = objectScale;
                SetLayerMask(m_pPersonObject.transform, m_layMask);
			}
            // The camera object is created once and reused on later calls. The light is added
            // once, gets its colour and intensity only then, and starts disabled until Start or
            // SetLightOn.
            if (null == m_cmrObject)
            {
                m_cmrObject = new GameObject();
				m_pRTTCamera = m_cmrObject.AddComponent<Camera>();
			}
			Light light = m_cmrObject.GetComponent<Light>();
			if(light == null){
				light = m_cmrObject.AddComponent<Light>();
				light.shadows = LightShadows.None;
				light.type = LightType.Point;
				
				light.color = cameraLightColor;
				light.intensity = cameraLightIntensity;
				light.enabled = false;
			}
			// Both masks cover only the one layer: layer 8 gives 256.
			light.cullingMask = 1 << layerMask;
			light.transform.localRotation = Quaternion.LookRotation(objectPos - cameraPos);
			m_cmrObject.name = "_rtt_" + m_cmrObject.GetInstanceID();
			m_cmrObject.transform.position = cameraPos;
			m_cmrObject.transform.rotation = Quaternion.Euler(cameraQtn);
			m_cmrObject.transform.localScale = cameraScale;
			m_pRTTCamera.fieldOfView = cameraFov;
			m_pRTTCamera.cullingMask = 1 << layerMask;
			m_pRTTCamera.backgroundColor = cameraBgColor;
			m_pRTTCamera.clearFlags = CameraClearFlags.SolidColor;
			// Each call assigns a new RenderTexture at the XML size with a 24-bit depth buffer.
			// The aspect ratio follows that size: 256×512 gives 0.5.
			m_pRTTCamera.targetTexture = new RenderTexture(texWidth,texHeight,24);
			m_pRTTCamera.targetTexture.isPowerOfTwo = false;
			m_pRTTCamera.aspect = 1f*texWidth / texHeight;
			m_pRTTCamera.enabled = true;
			m_pRTTCamera.nearClipPlane = 0.01f;
			m_pRTTCamera.farClipPlane = 10;
            // Set last, so an exception anywhere above leaves the instance uninitialized and
            // SetObject and SetEffect stay no-ops.
            m_bInited = true; 
		}
        catch (Exception e)
        {
            Logger.Log(e.Message ?? "");
        }
	}
	
	/// <summary>
	/// Needs the camera object to exist; Start and Stop call this only when the camera is set.
	/// </summary>
	public void SetLightOn(bool on)
	{
		Light light = m_cmrObject.GetComponent<Light>();
		if(light != null)
		{
			light.enabled = on;
		}
	}

    /// <summary>
    /// Adds angle degrees about Y to the current world Euler angles and writes the result as the
    /// local rotation. That matches the world rotation only when the object has no rotated parent.
    /// </summary>
    public void RotateGameObject(float angle)
    {
        if (m_pPersonObject != null)
        {
            Vector3 v = m_pPersonObject.transform.eulerAngles + new Vector3(0, angle, 0);
            m_pPersonObject.transform.localRotation = Quaternion.Euler(v);
        }
    }

    public GameObject gameObject
    {
        get { return m_pPersonObject; }
    }

	public GameObject GetEffect()
	{
		return m_pEffectObject;
	}

	public GameObject GetObject()
	{
		return m_pPersonObject;
	}

	public Camera camera
    {
        get { return m_pRTTCamera; }
    }

   
    public RenderTexture texture
    {
        get { return null != m_pRTTCamera ? m_pRTTCamera.targetTexture : null; }
    }

	/// <summary>
	/// Stops first, then detaches the target texture before destroying it. Destroying the camera
	/// object takes its Camera and Light components with it, and the person object is destroyed
	/// too.
	/// </summary>
	public void DestroyAll()
	{
		Stop();
		if(m_pRTTCamera != null)
		{
			RenderTexture rt = m_pRTTCamera.targetTexture;
			m_pRTTCamera.targetTexture = null;
			if (rt != null)
				UnityEngine.Object.Destroy(rt);
		}
		if (m_cmrObject != null)
		{
			UnityEngine.Object.Destroy(m_cmrObject);
			m_cmrObject = null;
		}
		if(m_pPersonObject != null)
		{
			UnityEngine.Object.Destroy(m_pPersonObject);
			m_pPersonObject = null;
		}
		m_pRTTCamera = null;
	}

	/// <summary>
	/// Like DestroyAll, but the person object is destroyed only when includePerson is true. The
	/// reference is dropped either way, so a kept object is left to the caller.
	/// </summary>
	public void DestroyAll(bool includePerson)
	{
		Stop();
		if (m_pRTTCamera != null)
		{
			RenderTexture rt = m_pRTTCamera.targetTexture;
			m_pRTTCamera.targetTexture = null;
			if (rt != null)
				UnityEngine.Object.Destroy(rt);
		}
		if (m_cmrObject != null)
		{
			UnityEngine.Object.Destroy(m_cmrObject);
			m_cmrObject = null;
		}
		if(m_pPersonObject != null && includePerson)
		{
			UnityEngine.Object.Destroy(m_pPersonObject);
		}
		m_pPersonObject = null;
		m_pRTTCamera = null;
	}

	/// <summary>
	/// Restores the XML camera placement, undoing MoveCamera.
	/// </summary>
	public void ResetCameraPos()
	{
		if(m_pRTTCamera != null)
		{
			m_pRTTCamera.transform.position = cameraPos;
			m_pRTTCamera.transform.rotation = Quaternion.Euler(cameraQtn);
			m_pRTTCamera.transform.localScale = cameraScale;
		}
	}

	/// <summary>
	/// Offsets the camera's local position by v; repeated calls add up.
	/// </summary>
	public void MoveCamera(Vector3 v)
	{
		if(m_pRTTCamera != null)
		{
			m_pRTTCamera.transform.localPosition += v;
		}
	}

	/// <summary>
	/// Enables the camera and its light, and does nothing before _init has created the camera.
	/// </summary>
	public void Start()
	{
		if(null != m_pRTTCamera)
		{
			m_pRTTCamera.enabled = true;
			SetLightOn(true);
		}
	}
	
	public void Stop()
	{
		if (null != m_pRTTCamera)
		{
			m_pRTTCamera.enabled = false;
			SetLightOn(false);
		}
	}
}
