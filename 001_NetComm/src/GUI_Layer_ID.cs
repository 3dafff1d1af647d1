/// <summary>
/// Named integer GUI layer IDs, from 5 for the message box up to 100 for common.
/// </summary>
public class GUI_LAYER_ID
{
    public const int LAYID_MSGBOX			= 5;
    public const int LAYID_LEVELLOADER		= 10;
    public const int LAYID_EFFECT			= 15;

    public const int LAYID_MASK_LAYER		= 25;
    public const int LAYID_ACCOUNT			= 50;
	
	public const int LAYID_COMMON			= 100;
}
