//游戏状态机
public class GAME_STATE
{
	//等待游戏开始
	public const int WAIT_DESK=0x00;
	public const int WAIT_AUTO_DESK=0x01;
	public const int WAIT_START=0x02;
	public const int WAIT_DEAL=0x03;	//等待叫庄
	/// <summary>
	/// Equals 20 decimal, not the value after WAIT_DEAL's 3.
	/// </summary>
	public const int WAIT_END=0x14;
};
