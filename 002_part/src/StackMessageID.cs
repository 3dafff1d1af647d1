/// <summary>
/// Window messages posted to the lobby window (WM_USER based).
/// </summary>
public enum StackMessageID
{
    WM_MSG_COM_DESK_GAMEOVER = 0x400 + 101,
    WM_MSG_COM_DESK_RESUPDATE = 0x400 + 102,
}
