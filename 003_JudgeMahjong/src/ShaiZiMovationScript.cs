/*
 * Throws two physics dice, waits for them to settle and then fades them out. MoveByNumber resets
 * and launches both dice and starts the settle check. Update ends that check when both rigidbodies
 * sleep or 4 seconds have passed, notifies MainLogic and schedules HideWithAlpha one second later.
 * Update also drives the alpha fade frame by frame: ShowWithAlpha starts a fade, while Show sets
 * visibility at once and cancels any fade. Scene objects are found by path on first use and then
 * cached.
 */
using UnityEngine;

public class ShaiZiMovationScript : MonoBehaviour {


    private GameObject m_szPrefab0;
    private GameObject m_szPrefab1;
    private GameObject m_szPrefab0Child;
    private GameObject m_szPrefab1Child;
    private bool m_bNeedCheckShaiZi = false;
    private float m_fShaiZiStartTime;
    private bool m_bNeedChangAlpha = false;
    private float m_fShaiziAlpha = 1f;
    private int m_iAlphaDir;

    /// <summary>
    /// Returns the cached object for one of four exact paths and calls GameObject.Find only while
    /// that cache entry is null; any other string returns null.
    /// </summary>
    GameObject _getGameObject(string str)
    {
        if( str == "szPrefab0" )
        {
            if(m_szPrefab0 == null)
            {
               m_szPrefab0 =  GameObject.Find(str);
            }

            return m_szPrefab0;

        }

        if( str == "szPrefab1" )
        {
            if(m_szPrefab1 == null)
            {
               m_szPrefab1 =  GameObject.Find(str);
            }
            return m_szPrefab1;
        }



        if( str == "szPrefab0/shaizi" )
        {
            if(m_szPrefab0Child == null)
            {
               m_szPrefab0Child =  GameObject.Find(str);
            }

            return m_szPrefab0Child;

        }

        if( str == "szPrefab1/shaizi" )
        {
            if(m_szPrefab1Child == null)
            {
               m_szPrefab1Child =  GameObject.Find(str);
            }

            return m_szPrefab1Child;

        }

        return null;

    }

	// Use this for initialization
	void Start () {
	
	}

   void HideWithAlpha()
   {
       ShowWithAlpha(false);
   }
    
	// Update is called once per frame
	void Update () {

        if (m_bNeedCheckShaiZi)
        {
            GameObject sz0 = _getGameObject("szPrefab0");
            GameObject sz1 = _getGameObject("szPrefab1");

            // The 4 s limit is measured in real time from the throw, so a die that never sleeps
            // still ends the check; the forced Sleep calls then stop any remaining motion.
            if ((sz0.rigidbody.IsSleeping() && sz1.rigidbody.IsSleeping()) || Time.realtimeSinceStartup - m_fShaiZiStartTime >= 4f)
            {
                m_bNeedCheckShaiZi = false;
                sz0.rigidbody.Sleep();
                sz1.rigidbody.Sleep();
                MainLogic.Instance().OnShaiZiThrowed();
                Invoke("HideWithAlpha", 1);
            }
        }

        if( m_bNeedChangAlpha)
        {
            // Alpha changes by 0.03 per frame, so a fade from 1 to 0 takes 34 frames, and the
            // clamps below keep the final value exactly at 0 or 1.
            m_fShaiziAlpha += 0.03f * m_iAlphaDir;
           
            if (m_iAlphaDir < 0 && m_fShaiziAlpha <= 0)
            {
                m_fShaiziAlpha = 0;
                m_iAlphaDir = 0;
                m_bNeedChangAlpha = false;
            }
            else if (m_iAlphaDir > 0 && m_fShaiziAlpha >= 1)
            {
                m_fShaiziAlpha = 1;
                m_iAlphaDir = 0;
                m_bNeedChangAlpha = false;
            }
            GameObject sz0 = _getGameObject("szPrefab0/shaizi");
            // Both dice get the same grey tint, and only the alpha changes.
            sz0.renderer.material.color = new Color(0.5859f, 0.5859f, 0.5859f, m_fShaiziAlpha);
            sz0 = _getGameObject("szPrefab1/shaizi");
            sz0.renderer.material.color = new Color(0.5859f, 0.5859f, 0.5859f, m_fShaiziAlpha);            
        }
	}



    public  void ShowWithAlpha(bool bShow)
    {
        GameObject sz0 = null;
        sz0 = _getGameObject("szPrefab0/shaizi");
        // The starting alpha is read from die 0 and then applied to both dice, so a fade continues
        // from wherever die 0 currently is.
        m_fShaiziAlpha = sz0.renderer.material.color.a;
        m_bNeedChangAlpha = true;

        if( !bShow )
        {
            m_iAlphaDir = -1;
        }
        else
        {
            m_iAlphaDir = 1;
        }
    }

    public  void Show(bool bShow)
    {
        GameObject sz0 = null;
        sz0 = _getGameObject("szPrefab0/shaizi");
        if (bShow)
        sz0.renderer.material.color = new Color(0.5859f, 0.5859f, 0.5859f, 1);
        else
        sz0.renderer.material.color = new Color(0.5859f, 0.5859f, 0.5859f, 0);

        sz0 = _getGameObject("szPrefab1/shaizi");
        if (bShow)
            sz0.renderer.material.color = new Color(0.5859f, 0.5859f, 0.5859f, 1);
        else
            sz0.renderer.material.color = new Color(0.5859f, 0.5859f, 0.5859f, 0);
          

        // Cancels any running fade so Update does not overwrite the alpha just set.
        m_bNeedChangAlpha = false;
    }

	public void MoveByNumber(int one, int two)
	{
        // Turns on the settle check that Update watches, timed from this moment.
        m_bNeedCheckShaiZi = true;
        m_fShaiZiStartTime = Time.realtimeSinceStartup;


        GameObject sz0 = _getGameObject("szPrefab0");
        // Both dice stay inactive while they are repositioned and configured, and both are
        // activated together at the end of this method.
        sz0.SetActive(false);
        // Sleep thresholds of 0.001 make IsSleeping true only once a die is almost motionless.
        sz0.rigidbody.sleepVelocity = 0.001f;
        sz0.rigidbody.sleepAngularVelocity = 0.001f;

        // The offset is half the die's width plus 0.05, which places the centre of mass just
        // outside the surface along one axis; for example, a die 1 unit wide gives 0.55.
        float fCenterOffset = sz0.renderer.bounds.extents.x + 0.05f;
        // Values 6 and 1 choose +y and -y, 5 and 2 choose +x and -x, 4 chooses +z, and any other
        // value, including 3, chooses -z.
        if (one == 6)
        {
            sz0.rigidbody.centerOfMass = new Vector3(0f, fCenterOffset, 0f);
        }
        else if (one == 1)
        {
            sz0.rigidbody.centerOfMass = new Vector3(0f, -fCenterOffset, 0f);
        }
        else if (one == 5)
        {
            sz0.rigidbody.centerOfMass = new Vector3(fCenterOffset, 0f, 0f);
        }
        else if (one == 2)
        {
            sz0.rigidbody.centerOfMass = new Vector3(-fCenterOffset, 0f, 0f);
        }
        else if (one == 4)
        {
            sz0.rigidbody.centerOfMass = new Vector3(0f, 0f, fCenterOffset);
        }
        else
        {
            sz0.rigidbody.centerOfMass = new Vector3(0f, 0f, -fCenterOffset);
        }

        sz0.rigidbody.AddTorque(new Vector3(400f, 4000f, 0f));
        sz0.transform.localPosition = new Vector3(1.1f, 8.2f, -1.1f);
        sz0.rigidbody.MovePosition(new Vector3(1.1f, 8.2f, -1.1f));
        sz0.rigidbody.velocity = new Vector3(-2f, 0f, 2f);
        sz0.rigidbody.AddForce(new Vector3(0.2f, 0f, 0.2f));


        GameObject sz1 = _getGameObject("szPrefab1");
        sz1.SetActive(false);
        // Uses the same value-to-axis mapping as die 0 and reuses the offset computed from die 0's
        // bounds.
        if (two == 6)
        {
            sz1.rigidbody.centerOfMass = new Vector3(0f, fCenterOffset, 0f);
        }
        else if (two == 1)
        {
            sz1.rigidbody.centerOfMass = new Vector3(0f, -fCenterOffset, 0f);
        }
        else if (two == 5)
        {
            sz1.rigidbody.centerOfMass = new Vector3(fCenterOffset, 0f, 0f);
        }
        else if (two == 2)
        {
            sz1.rigidbody.centerOfMass = new Vector3(-fCenterOffset, 0f, 0f);
        }
        else if (two == 4)
        {
            sz1.rigidbody.centerOfMass = new Vector3(0f, 0f, fCenterOffset);
        }
        else
        {
            sz1.rigidbody.centerOfMass = new Vector3(0f,0f, -fCenterOffset);
        }


        sz1.rigidbody.sleepVelocity = 0.001f;
        sz1.rigidbody.sleepAngularVelocity = 0.001f;
        sz1.transform.localPosition = new Vector3(1.1f, 8f, -1.17f);
        sz1.rigidbody.MovePosition(new Vector3(1.1f, 8f, -1.17f));
        sz1.rigidbody.velocity = new Vector3(-2f, 0f, 2f);
        sz1.rigidbody.AddTorque(new Vector3(4000f, 400f, 0f));
        sz1.rigidbody.AddForce(new Vector3(0.2f, 0f, -0.2f));
        SoundController.Instance().PlayEffect("esound/effect/sezi_0", 1);

        sz0.SetActive(true);
        sz1.SetActive(true);
	}
}
