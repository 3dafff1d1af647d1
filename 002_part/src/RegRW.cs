/*
 * P/Invoke bindings to the native RegRW.dll, which reads and writes keyed int, float and string
 * values, deletes one key or all keys, tests whether a key exists and returns the desktop path.
 * Text arguments are marshalled as ANSI.
 */
using System;
using System.Runtime.InteropServices;

// 用來存取註冊表 - 不要使用!!
public class RegRW
{
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern void RegRW_SetConfigPath(string _path); // 設置存放註冊表登錄項的文件（可寫的ini檔）
	
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern int RegRW_GetInt(string _key, int _default); // 取得整數型遠端數值
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern void RegRW_SetInt(string _key, int _value); // 設定整數型遠端數值
	
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern float RegRW_GetFloat(string _key, float _default); // 取得浮點數型遠端數值
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern void RegRW_SetFloat(string _key, float _value); // 設定浮點數型遠端數值
	
	/// <summary>
	/// Returns a native pointer rather than a managed string. The text is read from that pointer,
	/// and RegRW_Free is the declared call that takes such a buffer back.
	/// </summary>
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern IntPtr RegRW_GetString(string _key); // 取得字串型遠端數值
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern void RegRW_SetString(string _key, string _value); // 設定字串型遠端數值
	
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern void RegRW_DeleteKey(string _key); // 刪除登錄檔項
	[DllImport("RegRW.dll")]
	public static extern void RegRW_DeleteAllKey(); // 刪除所有登錄檔項
	
	[DllImport("RegRW.dll", CharSet = CharSet.Ansi)]
	public static extern bool RegRW_HasKey(string _key); // 判斷是否存在登錄項
	
	[DllImport("RegRW.dll")]
	public static extern void RegRW_Free(IntPtr _buf); // 釋放字串內存
	
	[DllImport("RegRW.dll")]
	public static extern IntPtr RegRW_GetDesktopPath(); // 取得桌面路徑
}
