/*
 * Static helpers for a Unity IMGUI client: F10 screenshot handling, a hardware-based quality tier,
 * a fixed-host DNS lookup, MD5 hex strings, NUL-trimmed strings, renderer and layer switching over
 * object hierarchies, Unix-time date math, and drawing integers from digit sprites. The digit
 * drawers all count digits the same way. Each picks a cell count W from that count and an optional
 * minimum w, draws the rightmost digit first and walks left, padding with zeros while a pad
 * counter stays positive. Reusable Rect values live in static fields, so calls share and overwrite
 * that state. The GUI calls need to run inside OnGUI.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class StandardUtil
{
    /// <summary>
    /// Scratch rect reused by the single-strip digit drawers and DrawTexture; each use sets every
    /// field it needs before passing it on, so no value matters between calls.
    /// </summary>
    private static Rect static_rect = new Rect();
    public static bool CheckPrintScreen()
    {
        // GetKeyDown is true only on the frame F10 goes down, so this must be polled every frame,
        // and it returns true only for that frame.
        if( Input.GetKeyDown( KeyCode.F10))
        {
            // On the Windows web player the capture is handed to AssetUpdate.RequestPrintScreen
            // after logging the key and game time; every other platform writes a PNG locally.
            if(Application.platform == RuntimePlatform.WindowsWebPlayer)
            {
                Logger.Log("F10 " + Time.time.ToString("F2"));
                AssetUpdate.RequestPrintScreen("F10");
            }
            else
            {
                TakeScreenShot();
            }
            
            return true;
        }
        else
            return false;
    }

    public static void TakeScreenShot()
    {
        // The native call returns an unmanaged ANSI string; PtrToStringAnsi copies it into a
        // managed string before RegRW_Free releases the buffer, so these two steps must stay in
        // this order.
        System.IntPtr ptr = RegRW.RegRW_GetDesktopPath();
        string path = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
        RegRW.RegRW_Free(ptr);
        // Cuts the path at its first NUL character, if there is one.
        path = ByteArray2Str(path);
        // The file name is the local time as yyyyMMddhhmmss, where hh is the 12-hour clock, plus
        // .png, joined to the folder with a backslash.
        path = path + "\\" + System.DateTime.Now.ToString("yyyyMMddhhmmss");
        path += ".png";
        Application.CaptureScreenshot(path);
    }

    /// <summary>
    /// Maps hardware to a quality tier from 0 to 4. Single-core CPUs and systems under 1500 MB RAM
    /// get 0. When fill rate is unknown (-1), shader level below 30 gives 0; otherwise video memory
    /// decides: above 900 MB gives 4, above 500 gives 3, above 250 gives 2, else 1. A known fill
    /// rate uses the thresholds 3000, 2000 and 1600 instead. Example: 4 cores, 8192 MB RAM and fill
    /// rate 2500 give 2.
    /// </summary>
    public static int TranslatePerfectQuality()
    {
        if (SystemInfo.processorCount == 1)
        {
            return 0;
        }
        else if (SystemInfo.systemMemorySize < 1500)
        {
            return 0;
        }
        else if (SystemInfo.graphicsPixelFillrate == -1)
        {
            if (SystemInfo.graphicsShaderLevel < 30)
            {
                return 0;
            }
            else
            {
                if (SystemInfo.graphicsMemorySize > 900)
                {
                    return 4;
                }
                else if (SystemInfo.graphicsMemorySize > 500)
                {
                    return 3;
                }
                else if (SystemInfo.graphicsMemorySize > 250)
                {
                    return 2;
                }
                else
                    return 1;
            }
        }
        else if (SystemInfo.graphicsPixelFillrate >= 3000)
        {
            if (SystemInfo.graphicsMemorySize > 500)
            {
                return 4;
            }
            else
            {
                return 3;
            }
        }
        else if (SystemInfo.graphicsPixelFillrate >= 2000)
        {
            return 2;
        }
        else if (SystemInfo.graphicsPixelFillrate >= 1600)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Resolves a fixed host name and returns its first address as text. A lookup failure is logged
    /// and yields an empty string, as does a host with no addresses.
    /// </summary>
    public static string GetProxyHost()
    {
        string proxyIP = "";
        try
        {
            System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry("proxy.example");
            if (hostEntry != null && hostEntry.AddressList.Length > 0)
            {
                proxyIP = hostEntry.AddressList[0].ToString();
            }
        }
        catch (System.Exception e)
        {
            Logger.Log(e.Message ?? "");
        }
        return proxyIP;
    }

    /// <summary>
    /// Returns the MD5 of the ASCII bytes of str as 32 lowercase hex characters. Encoding.ASCII
    /// turns each non-ASCII character into '?', so such a string hashes the same as its '?' form.
    /// </summary>
    public static string StrToMD5(string str)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] data = System.Text.Encoding.ASCII.GetBytes(str);
        byte[] md5Data = md5.ComputeHash(data);

        string sb = "";
        for (int i = 0; i < md5Data.Length; i++)
        {
            sb += md5Data[i].ToString("x2");
        }
        return sb.ToLower();
    }

    public static string Str2ByteArray(string str)
    {
        return str;
    }

    public static string ByteArray2Str(string str)
    {
        // Finds the first NUL; len ends at str.Length when there is none, so the whole string
        // comes back. Example: "abc\0xy" gives "abc".
        int len = 0;
        for (; len < str.Length; len++)
        {
            if (str[len] == '\0')
            {
                break;
            }
        }

        if (len == 0)
            return "";
        return str.Substring(0, len);
    }

    public static void ShowGameObject(GameObject go, bool bShow)
    {
        // GetComponentsInChildren includes go itself but by default skips inactive children, so
        // renderers under inactive objects keep their state.
        Renderer[] ren = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in ren)
        {
            render.enabled = bShow;
        }

        SkinnedMeshRenderer[] skinRen = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skinnedrender in skinRen)
        {
            skinnedrender.enabled = bShow;
        }
    }

    /// <summary>
    /// Rect is a struct, so the caller gets a copy of the shared field, and a later call does not
    /// change rects already returned. MakeRect2 keeps a second field so the two can be used side by
    /// side.
    /// </summary>
    public static Rect MakeRect(float x, float y, float w, float h)
    {
        GLOBAL_RECT.x = x;
        GLOBAL_RECT.y = y;
        GLOBAL_RECT.width = w;
        GLOBAL_RECT.height = h;
        return GLOBAL_RECT;
    }

    private static Rect GLOBAL_RECT = new Rect();

    public static Rect MakeRect2(float x, float y, float w, float h)
    {
        GLOBAL_RECT2.x = x;
        GLOBAL_RECT2.y = y;
        GLOBAL_RECT2.width = w;
        GLOBAL_RECT2.height = h;
        return GLOBAL_RECT2;
    }

    private static Rect GLOBAL_RECT2 = new Rect();
	
	/// <summary>
	/// Draws number with one style per digit, named style+"0" to style+"9" plus style+"-", centred
	/// by default and with no minimum digit count.
	/// </summary>
	public static float DrawNumWithStyleName(int number, Rect rect, string style, int align = 0)
	{
		return DrawNumWithStyleName(number, rect, style, align, -1);
	}

    /// <summary>
    /// Recursively moves tf and every descendant, active or not, to layer number layerMask;
    /// GameObject.layer takes a layer index, not a bit mask.
    /// </summary>
    public static void SetLayerMask(Transform tf, int layerMask)
    {
        tf.gameObject.layer = layerMask;
        foreach (Transform t in tf)
        {
            SetLayerMask(t, layerMask);
        }
    }

    /// <summary>
    /// Converts both Unix-second stamps to calendar dates with no time-zone conversion, drops the
    /// time of day and returns the whole-day difference, which is negative when timStart's date is
    /// later. Example: timEnd 172900 (day 3, 00:01:40) and timStart 86399 (day 1, 23:59:59) give 2.
    /// </summary>
    public static double GetDaysDiff(uint timEnd, uint timStart)
    {
        System.DateTime dtEnd = new System.DateTime(1970, 1, 1, 0, 0, 0);
        dtEnd = dtEnd.AddSeconds(timEnd);
        dtEnd = new System.DateTime(dtEnd.Year, dtEnd.Month, dtEnd.Day);

        System.DateTime dtStart = new System.DateTime(1970, 1, 1, 0, 0, 0);
        dtStart = dtStart.AddSeconds(timStart);
        dtStart = new System.DateTime(dtStart.Year, dtStart.Month, dtStart.Day);
        return dtEnd.Subtract(dtStart).TotalDays;
    }

    /// <summary>
    /// The DateTime built here has Kind Unspecified, which ToLocalTime treats as UTC, so the result
    /// is the hour of the stamp in the machine's local time zone, from 0 to 23.
    /// </summary>
    public static uint GetHour(uint timStart)
    {
        System.DateTime dtStart = new System.DateTime(1970, 1, 1, 0, 0, 0);
        dtStart = dtStart.AddSeconds(timStart);
        dtStart = dtStart.ToLocalTime();
        return (uint)dtStart.Hour;
    }

	public static float DrawNumWithStyleName(int number, Rect rect, string style, int align, int w)
	{
		// Digit count including a leading minus sign; the loop divides a copy by 10 until it
		// reaches 0. Example: -45 gives 3. Math.Abs throws OverflowException for int.MinValue.
		int count = 1;
		if(number < 0)
		{
			count ++;
		}
		int tmpnum = System.Math.Abs(number);
		while((tmpnum = tmpnum / 10) != 0)
		{
			count ++;
		}
		// W is the number of cells laid out. It is the digit count, raised to w when w is larger;
		// w = -1 sets no minimum.
		int W = count;
		if(count < w)
			W = w;
		// Cell size comes from style+"0"'s background texture and is used for every digit and for
		// the minus sign.
		int single_w = GUI.skin.GetStyle(style+"0").normal.background.width;
		int single_h = GUI.skin.GetStyle(style+"0").normal.background.height;
		float _y   = rect.y + (rect.height - single_h)/2;
		// Start at the rightmost cell, because digits are drawn least significant first and _x
		// steps left. align > 0 right-aligns the W cells in rect, 0 centres them, and a negative
		// value leaves them at rect.x.
		float _x   = rect.x + (W - 1) * single_w;
		
		if(align > 0)
		{
			_x += rect.width - single_w*W;
		}
		else if(align == 0)
		{
			_x += (rect.width - single_w*W)/2;
		}
		
		tmpnum = System.Math.Abs(number);
		// realW counts the padding zeros still owed once the digits run out. For 0 it is raised by
		// one, because the first pass draws the lone 0 and also decrements it. Example: number 7
		// with w 3 draws 7, 0, 0, giving 007. Number 0 with w 3 starts realW at 3 and draws 000.
		int realW = w - count;
		if(tmpnum == 0)
			realW ++;
		do
		{
			int i = tmpnum % 10;
			GUI.Label(StandardUtil.MakeRect(_x,_y,single_w,single_h), "", style + i);
			_x -= single_w;
			if(tmpnum == 0)
				realW --;
			tmpnum /= 10;

		}while(tmpnum != 0 || realW > 0);
		
		// The minus sign goes in the cell left of the last digit or pad drawn, which lies inside
		// the W cells because count included the sign.
		if(number < 0)
		{
			GUI.Label(StandardUtil.MakeRect(_x,_y,single_w,single_h), "", style + "-");
			_x -= single_w;
		}

        // Returns W cells times the cell width.
        return W * single_w;
	}

	/// <summary>
	/// Measures what the drawers take, without drawing. A style named exactly style is read as a
	/// ten-digit strip, and one digit is a tenth of its width, by integer division. Otherwise
	/// style+"0" gives one cell, and if neither exists the width is 0. Example: a 250-pixel strip,
	/// number -45 and w -1 give 3 × 25 = 75.
	/// </summary>
	public static float CaclNumWidthStyleName(int number, string style, int w = -1)
	{
		int count = 1;
		if(number < 0)
		{
			count ++;
		}
		int tmpnum = System.Math.Abs(number);
		while((tmpnum = tmpnum / 10) != 0)
		{
			count ++;
		}
		int W = count;
		if(count < w)
			W = w;

        GUIStyle s = GUI.skin.FindStyle(style); ;
        if (s == null)
        {
            s = GUI.skin.FindStyle(style + "0");
            if (s != null)
                return W * s.normal.background.width;
            else
                return 0;
        }
        else
        {
            int __w = s.normal.background.width / 10;
            return W * __w;
        }
	}

	public static float DrawNumWithSingleStyleName(int number, Rect rect, string style, int align = 0, int w = -1)
	{
		return DrawNumWithSingleStyleName(number, rect, style, align, w, 1.0f);
	}

	/// <summary>
	/// Draws from one strip texture holding digits 0–9 side by side. Each cell is a clip group one
	/// digit wide, and the full strip is drawn inside it shifted left by digit × cell width so only
	/// that digit shows. Example: a 200-pixel strip at scale 1 drawing digit 3 gives a 20-wide
	/// cell, with the strip drawn at x = -60 and 200 wide, showing pixels 60–80.
	/// </summary>
	public static float DrawNumWithSingleStyleName(int number, Rect rect, string style, int align, int w, float scale)
	{
		int count = 1;
		if(number < 0)
		{
			count ++;
		}
		int tmpnum = System.Math.Abs(number);
		while((tmpnum = tmpnum / 10) != 0)
		{
			count ++;
		}
		int W = count;
		if(count < w)
			W = w;
		// Cell width is a tenth of the strip's width and cell height is the strip's full height,
		// both times scale.
		float single_w = GUI.skin.GetStyle(style).normal.background.width / 10.0f * scale;
		float single_h = GUI.skin.GetStyle(style).normal.background.height * scale;
		float _y   = rect.y + (rect.height - single_h)/2;
		float _x   = rect.x + (W - 1) * single_w;
		
		if(align > 0)
		{
			_x += rect.width - single_w*W;
		}
		else if(align == 0)
		{
			_x += (rect.width - single_w*W)/2;
		}
		
		tmpnum = System.Math.Abs(number);
		// Padding and the 0 case follow the same realW rule as DrawNumWithStyleName.
		int realW = w - count;
		if(tmpnum == 0)
			realW ++;
		do
		{
            static_rect.x = _x;
            static_rect.y = _y;
            static_rect.width = single_w;
            static_rect.height = single_h;
            GUI.BeginGroup(static_rect, "");
            int i = tmpnum % 10;
            static_rect.x = -i * single_w;
            static_rect.y = 0;
            static_rect.width = single_w * 10;
            GUI.Label(static_rect, "", style);
            GUI.EndGroup();
			_x -= single_w;
			if(tmpnum == 0)
				realW --;
			tmpnum /= 10;
		}while(tmpnum != 0 || realW > 0);
		
		// The minus sign uses its own style, style+"-", drawn whole rather than cut from the
		// strip.
		if(number < 0)
		{
            static_rect.x = _x;
            static_rect.y = _y;
            static_rect.width = single_w;
            static_rect.height = single_h;
            GUI.Label(static_rect, "", style + "-");
			_x -= single_w;
		}
		return W * single_w;
	}
    //自己控制贴图
    public static float DrawNumWithSingleStyleName(int number, Rect rect, Texture tex, int align, int w, float scale = 1.0f)
    {
        // Same layout as the strip version, but drawn from tex with GUI.DrawTexture. Negative
        // numbers are only logged and return 0 without drawing.
        if (number < 0)
        {
            Debug.LogError("(log) does not support number below zero.");   //暂时不支持
        }
        else
        {
            int count = 1;
            int tmpnum = System.Math.Abs(number);
            while ((tmpnum = tmpnum / 10) != 0)
            {
                count++;
            }
            int W = count;
            if(count < w)
                W = w;
            float single_w = tex.width / 10.0f * scale;
            float single_h = tex.height * scale;
            float _y = rect.y + (rect.height - single_h) / 2;
            float _x = rect.x + (W - 1) * single_w;
            if (align > 0)
            {
                _x += rect.width - single_w * W;
            }
            else if (align == 0)
            {
                _x += (rect.width - single_w * W) / 2;
            }
            tmpnum = System.Math.Abs(number);
            int realW = w - count;
            if(tmpnum == 0)
                realW ++;
            do
            {
                static_rect.x = _x;
                static_rect.y = _y;
                static_rect.width = single_w;
                static_rect.height = single_h;
                GUI.BeginGroup(static_rect, "");
                int i = tmpnum % 10;
                static_rect.x = -i * single_w;
                static_rect.y = 0;
                static_rect.width = single_w * 10;
                GUI.DrawTexture(static_rect, tex);
                GUI.EndGroup();
                _x -= single_w;
                if(tmpnum == 0)
                    realW--;
                tmpnum /= 10;
            } while (tmpnum != 0 || realW > 0);
            return W * single_w;
        }
        return 0;
    }

    /// <summary>
    /// Draws the srcRect pixel region of tex into destRect. The whole texture is scaled by
    /// destRect/srcRect on each axis and offset so the region lands at the group origin, and the
    /// group clips the rest. Example: a 256×256 texture, src (64, 0, 64, 64) and a 32×32 dest give
    /// ratio 0.5, so the texture is drawn 128×128 at (-32, 0).
    /// </summary>
    static public void DrawTexture(Texture tex, Rect srcRect, Rect destRect)
    {
        if (tex == null)
            return;

        // Returns without drawing for a negative source origin, near-zero sizes, or a source
        // region that runs past the texture edge.
        if (srcRect.x < 0 || srcRect.y < 0 || srcRect.width < 0.0001f || srcRect.height < 0.0001f
            || destRect.width < 0.0001f || destRect.height < 0.0001f 
            || srcRect.x + srcRect.width > tex.width || srcRect.y + srcRect.height > tex.height) 
            return;

        float ratioX = destRect.width / srcRect.width;
        float ratioY = destRect.height / srcRect.height;

        GUI.BeginGroup(destRect, "");
        static_rect.x = -srcRect.x * ratioX;
        static_rect.y = -srcRect.y * ratioY;
        static_rect.width = tex.width * ratioX;
        static_rect.height = tex.height * ratioY;
        GUI.DrawTexture(static_rect, tex);
        GUI.EndGroup();
    }

    /// <summary>
    /// Pads ori with spaces to len display columns. Characters above code 128 count as two columns
    /// and others as one, and counting stops at the first NUL. A string already at least len wide
    /// comes back unchanged, never cut. left_align &lt; 0 pads on the right, &gt; 0 pads on the
    /// left, and 0 splits the gap, dropping an odd column. Example: "abc" with len 8 gets two
    /// spaces each side, 7 columns in all.
    /// </summary>
    static public string GetStringByWidth(string ori, int len, int left_align)
    {
        string __str = null;
        int __width = 0;
        for (int i = 0; i < ori.Length; i++)
        {
            if (ori[i] == '\0')
            {
                break;
            }
            if ((int)ori[i] > 128)
                __width += 2;
            else
                __width += 1;
        }
        if (__width >= len)
            return ori;
        __str = new string(' ', len - __width);

        if (left_align < 0) return ori + __str;
        else if (left_align > 0) return __str + ori;
        else
        {
            __str = new string(' ', (len - __width) / 2);
            return __str + ori + __str;
        }
    }
}
