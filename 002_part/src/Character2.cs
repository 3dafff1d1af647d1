/*
 * Loads one head icon texture from the lobby assets by type and index, keeps it, and draws it with
 * IMGUI either at a point or anchored inside a box. Every selection change and DestroyCharater
 * bumps a serial number, and each load callback carries the serial it started with. A callback
 * whose serial is out of date destroys its own texture instead of installing it. So only the
 * latest selection's texture is ever kept, whatever order the loads finish in.
 */
using UnityEngine;

public class Character2
{
	public enum HEAD_TYPE
	{
		TYPE_NULL	= 0,
		TYPE_BODY	= 1,
		TYPE_FACE	= 2,
		/// <summary>
		/// Full and FROM_POINT share TYPE_BODY's value and HALF shares TYPE_FACE's, so LoadTexture
		/// treats them exactly like those two.
		/// </summary>
		Full = TYPE_BODY, FROM_POINT = TYPE_BODY, HALF = TYPE_FACE,
	};

	private HEAD_TYPE 	m_eHeadType;
	private int			m_iHeadIndex;
	
	private Texture m_pTexture;			// textrue
	private int		m_iLoadSerial;		// bumped whenever the selection changes
	
	public Character2()
	{
		m_eHeadType = HEAD_TYPE.TYPE_NULL;
		m_iHeadIndex = -1;

		m_pTexture = null;
	}

	// 從資源文件夾下自行加載背景貼圖
	public void LoadTexture(HEAD_TYPE _type, int _index)
	{
		// Asking again for the current type and index does nothing, even if the earlier load
		// failed or has not finished yet.
		if (_type == m_eHeadType && _index == m_iHeadIndex)
			return;

		if (m_pTexture != null)
		{
			Object.Destroy(m_pTexture);
			m_pTexture = null;
		}

		m_eHeadType = _type;
		m_iHeadIndex = _index;
		m_iLoadSerial++;

		// Only a non-null type with index 0 to 7 starts a load; any other request leaves the
		// texture null, since the old one was already destroyed above.
		if (m_eHeadType != HEAD_TYPE.TYPE_NULL && m_iHeadIndex >= 0 && m_iHeadIndex < 8)
		{
			string path = "character/2d_icon/";
			// For example, TYPE_BODY with index 3 gives "character/2d_icon/3.png", and TYPE_FACE
			// with index 3 gives "character/2d_icon/l3.png".
			if (m_eHeadType == HEAD_TYPE.TYPE_BODY)
				path += (m_iHeadIndex);
			else
				path += ("l" + m_iHeadIndex);
			path += (".png");
			// The serial is captured here so the callback can tell whether a newer LoadTexture or
			// DestroyCharater has run since this request.
			int serial = m_iLoadSerial;
			ResourceManager.Instance().LoadLobbyAssets(path, null, (res, param) =>
			{
				if (serial == m_iLoadSerial)
					return OnTextureLoaded(res, param);
				// Stale result: it is taken out of the cache and its texture is destroyed, so it
				// never replaces the texture of the newer selection.
				res.m_bCached = false;
				if (!res.m_bIsError && res.texture != null)
					Object.Destroy(res.texture);
				return true;
			});
		}
	}
	
	private bool OnTextureLoaded(IResource res, Parameter param)	// 回调函数
	{
		res.m_bCached = false;
		
		if (res.m_bIsError)
		{
			Logger.Log("load texture:" + res.m_strFileName + " failed.");
			return true;
		}
		
		// Callbacks for older selections are dropped before reaching here, so this replaces the
		// current texture.
		if (m_pTexture != null)
		{
			Object.Destroy(m_pTexture);
			m_pTexture = null;
		}
		
		m_pTexture = res.texture;
		
		return true;
	}
	
	// 渲染保存在本ICON類內部的背景貼圖
	public void DrawTexture(int _x, int _y)
	{
		if (m_pTexture != null)
		{
			GUI.DrawTexture(StandardUtil.MakeRect(_x, _y, m_pTexture.width, m_pTexture.height), m_pTexture);
		}
	}		
	
	// 渲染保存在本ICON類內部的背景貼圖(貼圖進行二次坐標變换)
	public void DrawTexture(int _x, int _y, int _width, int _height, TextAnchor _anchor)
	{
		if (m_pTexture != null)
		{
			int x = 0;
			int y = 0;
			
			// 進行排列位置的變換
			if (_anchor == TextAnchor.LowerCenter)
			{
				// The texture keeps its own size and only its corner moves, e.g. _x=10, _width=100
				// and texture width 60 give x=10+20=30. A texture larger than the box gives
				// negative offsets and spills left or up.
				x = _x + ((_width - m_pTexture.width) / 2);
				y = _y + (_height - m_pTexture.height);
			}
			else if (_anchor == TextAnchor.LowerLeft)
			{
				x = _x;
				y = _y + (_height - m_pTexture.height);
			}
			else if (_anchor == TextAnchor.LowerRight)
			{
				x = _x + (_width - m_pTexture.width);
				y = _y + (_height - m_pTexture.height);
			}
			else if (_anchor == TextAnchor.MiddleCenter)
			{
				x = _x + ((_width - m_pTexture.width) / 2);
				y = _y + ((_height - m_pTexture.height) / 2);
			}
			else if (_anchor == TextAnchor.MiddleLeft)
			{
				x = _x;
				y = _y + ((_height - m_pTexture.height) / 2);
			}
			else if (_anchor == TextAnchor.MiddleRight)
			{
				x = _x + (_width - m_pTexture.width);
				y = _y + ((_height - m_pTexture.height) / 2);
			}
			else if (_anchor == TextAnchor.UpperCenter)
			{
				x = _x + ((_width - m_pTexture.width) / 2);
				y = _y;
			}
			else if (_anchor == TextAnchor.UpperLeft)
			{
				x = _x;
				y = _y;
			}
			else
			{
				x = _x + (_width - m_pTexture.width);
				y = _y;
			}
			
			GUI.DrawTexture(StandardUtil.MakeRect(x, y, m_pTexture.width, m_pTexture.height), m_pTexture);
		}
	}

	/// <summary>
	/// Bumping the serial makes any load still in flight discard its texture when it arrives.
	/// </summary>
	public void DestroyCharater()
	{
		Object.Destroy(m_pTexture);
		m_pTexture = null;
		m_eHeadType = HEAD_TYPE.TYPE_NULL;
		m_iHeadIndex = -1;
		m_iLoadSerial++;
	}

	public Texture GetTexture()
	{
		return m_pTexture;
	}
}
