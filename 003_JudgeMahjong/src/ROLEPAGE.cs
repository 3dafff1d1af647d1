/// <summary>
/// The pages of the role dialog, in tab order.
/// </summary>
public enum ROLEPAGE
{
    ROLE = 0,
    DRESS = 1,
    JEWELRY = 2,
}
