using UnityEngine;

/// <summary>
/// The game's log: everything goes to the Unity log.
/// </summary>
public class Logger
{
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
