/// <summary>
/// Ids the table server names by protocol.
/// </summary>
public class Protocol
{
    public const byte TABLE_PLAYER_DELAY_KICK = (byte)MSG_ID.TABLE_PLAYER_DELAY_KICK_PROTOCOL;
}
