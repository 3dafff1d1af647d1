using System.Runtime.InteropServices;

/// <summary>
/// 外部API机能类
/// </summary>
public class ComAPI
{
    /// <summary>
    /// get Argument from API on PC
    /// 
    /// first parameter:0
    /// second parameter: Argument
    /// </summary>
    /// 
    public static string GetCommandLineA()
    {
        return Marshal.PtrToStringAnsi(GetCommandLineAPtr());
    }

    [DllImport("Kernel32.dll", EntryPoint = "GetCommandLineA")]
    private static extern System.IntPtr GetCommandLineAPtr();
    /// <summary>
    /// PostMessage API for PC
    /// </summary>
    /// 
    [DllImport("user32.dll")]
    public static extern uint PostMessage(int hWnd, uint Msg, uint wParam, uint lParam);
    /// <summary>
    /// SendMessage API for PC
    /// </summary>
    /// 
    [DllImport("user32.dll")]
    public static extern uint SendMessage(int hWnd, uint Msg, uint wParam, uint lParam);
}
