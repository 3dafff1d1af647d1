/*
 * Wraps one resource load by path: Load hands itself to the ResourceManager once, and callers then
 * poll IsLoaded and IsError and read the raw bytes or decode them as an image.
 */
using System;
using UnityEngine;

	
public class CustomWWW {

    public enum ENUM_STATUS { IDLE, LOADING, DONE }

    public string m_strPath = "";
    public int m_iLoadStatus = 0;
    public string m_bHasError = null;       //为NULL，则没有错误
    Texture2D m_texture = null;
    public byte[] m_iBytes = null;
    ResourceManager m_pScriptHost;

	public CustomWWW(ResourceManager scriptHost, String path) 
    {
        m_strPath = path;
        m_pScriptHost = scriptHost;
	}

    public bool IsLoaded()
    {
        // Status 2 matches ENUM_STATUS.DONE and 1 matches LOADING.
        return m_iLoadStatus == 2;
    }

    public string IsError()
    {
        return m_bHasError;
    }


    public byte[] bytes
    {
        get
        {
            return m_iBytes;

        }
    }

    public Texture texture
    {
        get
        {
            // Each read builds a new texture; LoadImage replaces the 4x4 size, and null comes back
            // if the bytes cannot be decoded as an image.
            m_texture = new Texture2D (4, 4) ;
            if (m_texture.LoadImage (m_iBytes)) {
                return m_texture;
            } 
            else 
            {
                m_texture = null;
                return null;
            }
        }
    }

    public void Load()
    {
        if (m_iLoadStatus == 0)
        {
                m_iLoadStatus = 1;
				m_pScriptHost.Load(this);
        }
    }

}
