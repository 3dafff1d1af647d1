/// <summary>
/// Table positions of the seats (1, the bottom, is always the local player) and the slot of a
/// kong's fourth tile within its meld.
/// </summary>
public class Common
{
    public const int POS_LEFT = 0;
    public const int POS_BOTTOM = 1;
    public const int POS_RIGHT = 2;
    public const int POS_TOP = 3;

    public const int ACTION_GAGN_REPLACED_CARD_INDEX = 3;
}
