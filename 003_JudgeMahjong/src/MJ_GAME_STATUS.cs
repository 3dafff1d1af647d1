public class MJ_GAME_STATUS:GAME_STATE
{
	/// <summary>
	/// Wait states for the flower discard, for the player's own move, and for a named player.
	/// </summary>
	public const int WAIT_FLOWER = 4;				// 等待补花		 activePlayer activeOperation <- [RW,RP]TableCoord.r_ulAwatPlayer, GAME_ACTIVE_OPERATIONS.OPERATE_DISCARD_FLOWER
	public const int WAIT_SEND = 5;				// 等待自己控制 activePlayer activeOperation <- 
	public const int WAIT_SPECIAL = 6;				// 等待指定玩家活动 activePlayer activeOperation(给谁出) <- [R]TableCoord.r_ulAwatPlayer

}
