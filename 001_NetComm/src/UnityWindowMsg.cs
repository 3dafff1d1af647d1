/*
 * Finds the current process's top-level window through EnumWindows and caches its handle per
 * process id. On a Windows player it replaces that window's procedure with WindowProc2.
 * WindowProc2 handles left presses on the caption, minimize and close areas itself. A caption
 * press followed by mouse moves drags the window inside the work area, and a release over the
 * pressed button posts the matching system command. Message 1280 goes to the caller's callback and
 * then to the saved original procedure, and most other messages go only to the original. All state
 * is static and shared: the saved procedure, the press state, the cursor and window rectangle
 * captured at press, and the work area read at hook time.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;
public sealed class UnityWindowMsg
{
	/// <summary>
	/// Signature EnumWindows calls back with; returning false stops the enumeration.
	/// </summary>
	public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);

	/// <summary>
	/// Signature shared by the replacement procedure WindowProc2 and the caller's callback kept in
	/// g_pWinProc.
	/// </summary>
	public delegate int WindowProc(IntPtr hwnd, uint msg, uint wParam, int lParam);

	/// <summary>
	/// Records which non-client area the left button went down on; NULL means no press is pending.
	/// </summary>
	private enum MOUSE_STATUS
	{
		NULL,
		CAPTION,
		MIN,
		CLOSE
	}

	/// <summary>
	/// Sequential with Pack = 1 so Marshal.PtrToStructure reads the four ints in order from the
	/// unmanaged buffers filled by user32.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct RECT
	{
		public int left;

		public int top;

		public int right;

		public int bottom;
	}

	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct POINT
	{
		public int x;

		public int y;
	}

	public const int GWL_WNDPROC = -4;

	public const uint WM_LBUTTONUP = 514u;

	public const uint WM_MOUSEMOVE = 512u;

	public const uint WM_NCMOUSEMOVE = 160u;

	public const uint WM_NCLBUTTONDOWN = 161u;

	public const uint WM_NCLBUTTONUP = 162u;

	public const uint WM_NCLBUTTONDBLCLK = 163u;

	public const uint WM_NCRBUTTONDOWN = 164u;

	public const uint WM_NCRBUTTONUP = 165u;

	public const uint WM_NCRBUTTONDBLCLK = 166u;

	public const uint WM_NCMBUTTONDOWN = 167u;

	public const uint WM_NCMBUTTONUP = 168u;

	public const uint WM_INITMENU = 278u;

	public const uint WM_SYSCOMMAND = 274u;

	public const uint HTCAPTION = 2u;

	public const uint HTMINBUTTON = 8u;

	public const uint HTCLOSE = 20u;

	public const int SC_MINIMIZE = 61472;

	public const int SC_MAXIMIZE = 61488;

	public const int SC_NEXTWINDOW = 61504;

	public const int SC_PREVWINDOW = 61520;

	public const int SC_CLOSE = 61536;

	public const int HWND_TOP = 0;

	public const int SWP_NOSIZE = 1;

	public const int SWP_NOMOVE = 2;

	public const int SWP_NOZORDER = 4;

	/// <summary>
	/// Maps a process id (boxed uint) to its window handle (boxed IntPtr); filled by
	/// EnumWindowsProc.
	/// </summary>
	private static Hashtable processWnd = new Hashtable();

	/// <summary>
	/// Window procedure that was in place before HookWndProc; every forwarded message and
	/// UnHookWndProc use it.
	/// </summary>
	private static IntPtr oldWndProc;

	/// <summary>
	/// Holds the delegate whose function pointer is installed, so the garbage collector cannot free
	/// it while native code can still call it.
	/// </summary>
	private static UnityWindowMsg.WindowProc hookedWndProc = null;

	private static bool IsWndHooked = false;

	/// <summary>
	/// Caller's callback from HookWndProc, invoked only for message 1280.
	/// </summary>
	private static UnityWindowMsg.WindowProc g_pWinProc = null;

	/// <summary>
	/// Screen cursor position at the moment of the caption press; _resize measures movement from
	/// here.
	/// </summary>
	private static int x = 0;

	private static int y = 0;

	/// <summary>
	/// Filled once in HookWndProc; _resize clamps the dragged window against it.
	/// </summary>
	private static UnityWindowMsg.RECT WORKAREA_RECT;

	/// <summary>
	/// Window rectangle captured at the caption press, the base the drag offset is added to.
	/// </summary>
	private static UnityWindowMsg.RECT WINDOW_RECT;

	private static UnityWindowMsg.MOUSE_STATUS mouse_down = UnityWindowMsg.MOUSE_STATUS.NULL;

	[DllImport("user32.dll", SetLastError = true)]
	public static extern bool EnumWindows(UnityWindowMsg.WNDENUMPROC lpEnumFunc, uint lParam);

	[DllImport("user32.dll", SetLastError = true)]
	public static extern IntPtr GetParent(IntPtr hWnd);

	[DllImport("user32.dll")]
	public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

	[DllImport("user32.dll")]
	public static extern bool IsWindow(IntPtr hWnd);

	[DllImport("user32.dll")]
	public static extern bool FlashWindow(IntPtr hWnd, long bInvert);

	[DllImport("user32.dll")]
	public static extern IntPtr GetActiveWindow();

	[DllImport("user32.dll")]
	public static extern IntPtr SetCapture(IntPtr hWnd);

	[DllImport("user32.dll")]
	public static extern long ReleaseCapture();

	[DllImport("user32.dll")]
	public static extern long SetWindowPos(IntPtr hWnd, int pos, int x, int y, int width, int height, int flag);

	/// <summary>
	/// Takes a pointer to an unmanaged buffer rather than a ref POINT, so callers allocate with
	/// AllocHGlobal and read it back with PtrToStructure.
	/// </summary>
	[DllImport("user32.dll")]
	public static extern long GetCursorPos(IntPtr point);

	[DllImport("user32.dll")]
	public static extern long GetWindowRect(IntPtr hWnd, IntPtr point);

	[DllImport("user32.dll")]
	public static extern long GetWindowLong(IntPtr hWnd, int index);

	[DllImport("user32.dll")]
	public static extern long SetWindowLong(IntPtr hWnd, int index, IntPtr dwNewLong);

	[DllImport("user32.dll")]
	public static extern int CallWindowProc(IntPtr oldWndProc, IntPtr hwnd, uint msg, uint wParam, int lParam);

	[DllImport("user32.dll")]
	public static extern int DefWindowProc(IntPtr hwnd, uint msg, uint wParam, int lParam);

	[DllImport("user32.dll")]
	public static extern bool PostMessage(IntPtr hWnd, uint iMsgType, int wParam, int lParam);

	[DllImport("user32.dll")]
	public static extern bool SendMessage(IntPtr hWnd, uint iMsgType, int wParam, int lParam);

	[DllImport("user32.dll")]
	public static extern bool SystemParametersInfo(uint uiAction, int uiParam, IntPtr pvParam, uint fWinIni);

	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	public static extern bool SetWindowTextW(IntPtr hWnd, string title);

	[DllImport("kernel32.dll")]
	public static extern void SetLastError(uint dwErrCode);

	public static void SetWindowTitle(string title)
	{
		UnityWindowMsg.SetWindowTextW(UnityWindowMsg.GetCurrentWindowHandle(), title);
	}

	/// <summary>
	/// Returns the cached handle if IsWindow still accepts it; otherwise it enumerates again and
	/// returns IntPtr.Zero when no top-level window of this process is found.
	/// </summary>
	public static IntPtr GetCurrentWindowHandle()
	{
		IntPtr handle = IntPtr.Zero;
		uint processId = (uint)Process.GetCurrentProcess().Id;
		object cached = UnityWindowMsg.processWnd[processId];
		bool hasCached = cached != null;
		if (hasCached)
		{
			handle = (IntPtr)cached;
			bool isValid = handle != IntPtr.Zero && UnityWindowMsg.IsWindow(handle);
			if (isValid)
			{
				return handle;
			}
			handle = IntPtr.Zero;
		}
		// EnumWindows returns false both when the callback stops it and when it fails.
		// EnumWindowsProc sets the last error to 0 just before stopping, so false with error 0
		// means a match was stored. A full pass with no match returns true and leaves the handle
		// zero.
		bool found = !UnityWindowMsg.EnumWindows(new UnityWindowMsg.WNDENUMPROC(UnityWindowMsg.EnumWindowsProc), processId) && Marshal.GetLastWin32Error() == 0;
		if (found)
		{
			cached = UnityWindowMsg.processWnd[processId];
			bool hasEntry = cached != null;
			if (hasEntry)
			{
				handle = (IntPtr)cached;
			}
		}
		return handle;
	}

	/// <summary>
	/// Stops at the first window that has no parent and belongs to the process id passed in lParam.
	/// </summary>
	private static bool EnumWindowsProc(IntPtr hwnd, uint lParam)
	{
		uint processId = 0u;
		bool isTopLevel = UnityWindowMsg.GetParent(hwnd) == IntPtr.Zero;
		if (isTopLevel)
		{
			UnityWindowMsg.GetWindowThreadProcessId(hwnd, ref processId);
			bool isMatch = processId == lParam;
			if (isMatch)
			{
				UnityWindowMsg.processWnd[processId] = hwnd;
				UnityWindowMsg.SetLastError(0u);
				return false;
			}
		}
		return true;
	}

	public static void HookWndProc(UnityWindowMsg.WindowProc proc)
	{
		bool canHook = Application.platform == RuntimePlatform.WindowsPlayer && !UnityWindowMsg.IsWndHooked;
		if (canHook)
		{
			// The buffer is filled by SystemParametersInfo and read back as a RECT into
			// WORKAREA_RECT.
			IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UnityWindowMsg.RECT)));
			UnityWindowMsg.SystemParametersInfo(48u, 0, buffer, 2u);
			UnityWindowMsg.WORKAREA_RECT = (UnityWindowMsg.RECT)Marshal.PtrToStructure(buffer, typeof(UnityWindowMsg.RECT));
			// The old procedure must be read before SetWindowLong replaces it, since forwarding
			// and unhooking depend on it.
			UnityWindowMsg.oldWndProc = (IntPtr)UnityWindowMsg.GetWindowLong(UnityWindowMsg.GetCurrentWindowHandle(), -4);
			UnityWindowMsg.hookedWndProc = new UnityWindowMsg.WindowProc(UnityWindowMsg.WindowProc2);
			UnityWindowMsg.SetWindowLong(UnityWindowMsg.GetCurrentWindowHandle(), -4, Marshal.GetFunctionPointerForDelegate(UnityWindowMsg.hookedWndProc));
			UnityWindowMsg.g_pWinProc = proc;
			UnityWindowMsg.IsWndHooked = true;
		}
	}

	public static void UnHookWndProc()
	{
		bool isWndHooked = UnityWindowMsg.IsWndHooked;
		if (isWndHooked)
		{
			// The flag is cleared first so a later HookWndProc call can install the hook again.
			UnityWindowMsg.IsWndHooked = false;
			UnityWindowMsg.SetWindowLong(UnityWindowMsg.GetCurrentWindowHandle(), -4, UnityWindowMsg.oldWndProc);
		}
	}

	/// <summary>
	/// Moves the window rather than resizing it. The new corner is the saved window corner plus the
	/// cursor's movement since the press. For example, a press at (500,300) on a window at left
	/// 400, top 250, followed by the cursor at (520,310), gives left 420, top 260.
	/// </summary>
	private static void _resize(IntPtr hWnd)
	{
		IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UnityWindowMsg.POINT)));
		UnityWindowMsg.GetCursorPos(buffer);
		UnityWindowMsg.POINT cursor = (UnityWindowMsg.POINT)Marshal.PtrToStructure(buffer, typeof(UnityWindowMsg.POINT));
		int left = cursor.x - UnityWindowMsg.x + UnityWindowMsg.WINDOW_RECT.left;
		int top = cursor.y - UnityWindowMsg.y + UnityWindowMsg.WINDOW_RECT.top;
		int width = UnityWindowMsg.WINDOW_RECT.right - UnityWindowMsg.WINDOW_RECT.left;
		int height = UnityWindowMsg.WINDOW_RECT.bottom - UnityWindowMsg.WINDOW_RECT.top;
		// Keeps at least 30 pixels of the window inside the work area horizontally, and the top
		// edge between the work area top and 30 pixels above its bottom. With work area left 0,
		// window width 800 and left -790, the right edge 10 is below 30, so left becomes -770.
		bool tooFarLeft = left + width < UnityWindowMsg.WORKAREA_RECT.left + 30;
		if (tooFarLeft)
		{
			left = UnityWindowMsg.WORKAREA_RECT.left + 30 - width;
		}
		bool tooFarUp = top < UnityWindowMsg.WORKAREA_RECT.top;
		if (tooFarUp)
		{
			top = UnityWindowMsg.WORKAREA_RECT.top;
		}
		bool tooFarRight = left + 30 > UnityWindowMsg.WORKAREA_RECT.right;
		if (tooFarRight)
		{
			left = UnityWindowMsg.WORKAREA_RECT.right - 30;
		}
		bool tooFarDown = top + 30 > UnityWindowMsg.WORKAREA_RECT.bottom;
		if (tooFarDown)
		{
			top = UnityWindowMsg.WORKAREA_RECT.bottom - 30;
		}
		// Flags 1 + 4 are SWP_NOSIZE | SWP_NOZORDER, so the 10×10 size is ignored and only the
		// position changes.
		UnityWindowMsg.SetWindowPos(hWnd, 0, left, top, 10, 10, 1 + 4);
		Marshal.FreeHGlobal(buffer);
	}

	/// <summary>
	/// Replacement window procedure. Handled cases return 0, and only the default case returns the
	/// original procedure's result.
	/// </summary>
	public static int WindowProc2(IntPtr hWnd, uint msg, uint wParam, int lParam)
	{
		switch (msg)
		{
		case UnityWindowMsg.WM_NCMOUSEMOVE:
		case UnityWindowMsg.WM_MOUSEMOVE:
			// While a caption drag is active, moves go to _resize and are not passed to the
			// original procedure.
			if (UnityWindowMsg.mouse_down == UnityWindowMsg.MOUSE_STATUS.CAPTION)
			{
				UnityWindowMsg._resize(hWnd);
			}
			else
			{
				UnityWindowMsg.CallWindowProc(UnityWindowMsg.oldWndProc, hWnd, msg, wParam, lParam);
			}
			break;
		// Presses on minimize or close only record state and are not forwarded; the action waits
		// for the release.
		case UnityWindowMsg.WM_NCLBUTTONDOWN:
			if (wParam == UnityWindowMsg.HTMINBUTTON)
			{
				UnityWindowMsg.mouse_down = UnityWindowMsg.MOUSE_STATUS.MIN;
			}
			else if (wParam == UnityWindowMsg.HTCLOSE)
			{
				UnityWindowMsg.mouse_down = UnityWindowMsg.MOUSE_STATUS.CLOSE;
			}
			else if (wParam == UnityWindowMsg.HTCAPTION)
			{
				// Sized for a RECT, which also fits the POINT read first, so one buffer serves
				// both reads.
				IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UnityWindowMsg.RECT)));
				UnityWindowMsg.GetCursorPos(buffer);
				UnityWindowMsg.POINT cursor = (UnityWindowMsg.POINT)Marshal.PtrToStructure(buffer, typeof(UnityWindowMsg.POINT));
				UnityWindowMsg.x = cursor.x;
				UnityWindowMsg.y = cursor.y;
				UnityWindowMsg.GetWindowRect(hWnd, buffer);
				UnityWindowMsg.RECT windowRect = (UnityWindowMsg.RECT)Marshal.PtrToStructure(buffer, typeof(UnityWindowMsg.RECT));
				UnityWindowMsg.WINDOW_RECT = windowRect;
				UnityWindowMsg.mouse_down = UnityWindowMsg.MOUSE_STATUS.CAPTION;
				// Capturing the mouse keeps move messages arriving while the cursor leaves the
				// window during the drag.
				UnityWindowMsg.SetCapture(hWnd);
				Marshal.FreeHGlobal(buffer);
			}
			break;
		case UnityWindowMsg.WM_NCLBUTTONUP:
			if (UnityWindowMsg.mouse_down != UnityWindowMsg.MOUSE_STATUS.NULL)
			{
				UnityWindowMsg.ReleaseCapture();
				// A command is posted only when the release lands on the same button that was
				// pressed.
				if (UnityWindowMsg.mouse_down == UnityWindowMsg.MOUSE_STATUS.CLOSE && wParam == UnityWindowMsg.HTCLOSE)
				{
					UnityWindowMsg.PostMessage(hWnd, UnityWindowMsg.WM_SYSCOMMAND, UnityWindowMsg.SC_CLOSE, 0);
				}
				else if (UnityWindowMsg.mouse_down == UnityWindowMsg.MOUSE_STATUS.MIN && wParam == UnityWindowMsg.HTMINBUTTON)
				{
					UnityWindowMsg.PostMessage(hWnd, UnityWindowMsg.WM_SYSCOMMAND, UnityWindowMsg.SC_MINIMIZE, 0);
				}
				UnityWindowMsg.mouse_down = UnityWindowMsg.MOUSE_STATUS.NULL;
			}
			break;
		case UnityWindowMsg.WM_NCRBUTTONDOWN:
			break;
		// Under capture, the release arrives as a client-area message; it ends any pending press
		// without forwarding.
		case UnityWindowMsg.WM_LBUTTONUP:
			if (UnityWindowMsg.mouse_down != UnityWindowMsg.MOUSE_STATUS.NULL)
			{
				UnityWindowMsg.ReleaseCapture();
				UnityWindowMsg.mouse_down = UnityWindowMsg.MOUSE_STATUS.NULL;
			}
			else
			{
				UnityWindowMsg.CallWindowProc(UnityWindowMsg.oldWndProc, hWnd, msg, wParam, lParam);
			}
			break;
		case 787u:
			break;
		case 1280u:
			// Relies on the callback passed to HookWndProc; if that was null, this call throws.
			UnityWindowMsg.g_pWinProc(hWnd, msg, wParam, lParam);
			UnityWindowMsg.CallWindowProc(UnityWindowMsg.oldWndProc, hWnd, msg, wParam, lParam);
			break;
		default:
			return UnityWindowMsg.CallWindowProc(UnityWindowMsg.oldWndProc, hWnd, msg, wParam, lParam);
		}
		return 0;
	}

	/// <summary>
	/// Lets other code forward a message to the saved original procedure; before HookWndProc,
	/// oldWndProc is zero.
	/// </summary>
	public static int CallNextWndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
	{
		return UnityWindowMsg.CallWindowProc(UnityWindowMsg.oldWndProc, hwnd, msg, wParam, lParam);
	}
}
