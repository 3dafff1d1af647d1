/// <summary>
/// Ids of the tool items the pack shows for the player's own currencies (GC money 0x400006 and
/// the ticket 0x400008 are written as numbers where they are used).
/// </summary>
public enum ToolItemID
{
    ID_YB = 0x400001,
    ID_BK = 0x400005,
    ID_DOUQI = 0x400007,
}
