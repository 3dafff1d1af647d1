using System.Runtime.InteropServices;

/// <summary>
/// The account service's messages that only the game itself uses.
/// </summary>
public static partial class RadiusMsg
{
    [StructLayout(LayoutKind.Sequential)]
    public class RadiusGetAchievementInfoDef
    {
        public int iUserID;
        public int iGameID;
    }
}
