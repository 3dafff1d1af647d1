/// <summary>
/// Seat winds by table position: the local player (position 1) sits east.
/// </summary>
public enum COMPASS
{
    NORTH = Common.POS_LEFT,
    EAST = Common.POS_BOTTOM,
    SOUTH = Common.POS_RIGHT,
    WEST = Common.POS_TOP,
}
