/*
 * Static layout helper that gives world positions and Euler rotations for tiles in hands, melds,
 * flower rows, abort rows, the wall and the win camera, per seat. SetUnitBox fills the shared tile
 * size x, y, z, and SetTableBox sets the table height and width; both must run before tile
 * positions are asked for, since the formulas scale by them. Positions are built for the bottom
 * seat and then turned to the asked seat by _changeCoord. Rotations index ROTATE_ANGLE by player
 * for non-bottom seats, so player must be a valid index into that four-entry array.
 */
using UnityEngine;

public class TableCoord
{
	/// <summary>
	/// The hand formulas count back from 13: rank 12 sits one tile width left of HAND_CARD_X.
	/// </summary>
	private static  int MAX_CARD_COUNT = 13;
	private static float[] ROTATE_ANGLE = {90.0f, 0.0f, -90.0f, -180.0f };
	
	private static float HAND_CARD_X = 1.7f;
	private static float HAND_CARD_Z = -2.6f;
	public static float SELF_INDENT_Z = -0.214964f;
	
	public static int SCALE_FACTOR = 2;
	
	//set as parameter
	public static float x;
	public static float y;
	public static float z;
	
	public static float tableH;
	public static float tableW;
	
	private static float XFACTOR = 0.6f;
	private static float ZFACTOR = 0.333333333f;
	private static float HEIGHT_MINUS = 7.0f;
	
	private static float NEW_CARD_X = 1.8f;
	private static float NEW_CARD_Z = -2.6f;
	
	private static float WALL_CARD_X = 0.8f;
	private static float WALL_CARD_Z = -1.0f;
	
	private static int LINE_ABORT_CARDS = 8;	
	private static float ABORT_CARD_X = -0.6f;
	private static float ABORT_CARD_Z = -1.0f;
	private static float ACTIONCARD_INDENT = 0.05f; /*当手牌中有ActionCard时额外的右移量*/
	/// <summary>
	/// SetUnitBox overwrites this with HAND_CARD_X - 13 * x.
	/// </summary>
	private static float FLOWER_CARD_X = 10000.0f;
	private static float FLOWER_CARD_Z = -2.2f;

    /// <summary>
    /// Added to the measured tile size: width and height shrink by 0.005 and depth grows by 0.005.
    /// </summary>
    private static Vector3 vecIndent = new Vector3(-0.005f,-0.005f,0.005f); 
	
	
	/***************获取麻将牌的***************/
	/*重置坐标时用到*/
	public static Vector3 GetMJSize()
	{
		return new Vector3(x, y, z);
	}
	
	/// <summary>
	/// Maps a bottom-seat offset to another seat by turning it about the y axis; bottom and top
	/// first get SELF_INDENT_Z added on z. For (1, 0, -2): top gives (-1, 0, 2.215), left gives
	/// (-2, 0, -1), and right gives (2, 0, 1). Any value other than bottom, top or left is handled
	/// as right.
	/// </summary>
	private static void _changeCoord(ref Vector3 dim, int player)
	{
		if(player == Common.POS_BOTTOM || player == Common.POS_TOP)
		{
			dim.z += SELF_INDENT_Z;
		}
		if(player == Common.POS_BOTTOM)
		{
			//nothing to do
		}
		else if(player == Common.POS_TOP)
		{
			dim.x = -dim.x;
			dim.z = -dim.z;
		}
		else if(player == Common.POS_LEFT)
		{
			//右手系
			float tmp = dim.x;
 			dim.x = dim.z;
			dim.z = -tmp;
		}
		else
		{
			//右手系
			float tmp = dim.x;
 			dim.x = -dim.z;
			dim.z = tmp;
		}
	}
	
	/*进牌补牌流程中的手牌位置*/
	public static Vector3 GetTmpCardPos(int player, int rank, int actindex)
	{
		Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);
		dim.y = tableH + z / 2;
		// Same x as the hand slot, but lying flat at height z/2 and moved toward the table center
		// by half of z + y + 0.1.
		dim.x = HAND_CARD_X - (MAX_CARD_COUNT - rank) * x+ actindex * (x * 3 + ACTIONCARD_INDENT);
		dim.z = HAND_CARD_Z + (z + y + 0.1f) / 2.0f;
		
		_changeCoord(ref dim, player);
		return dim;
	}
	
	/*进牌补牌流程中的手牌旋转，相对于人民币*/
	public static Vector3 GetTmpCardRot(int player)
	{
		Vector3 dim = new Vector3(90.0f, 0, 0);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
		return dim;
	}
	
	/*吃碰杠时别人家打出来的牌*/
	public static Vector3 GetActionCardPos(int player, int actIndex, int indexInact)
	{
		Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);

		if(indexInact == Common.ACTION_GAGN_REPLACED_CARD_INDEX)
		{
			// The replaced gang tile takes the middle slot of its meld (actIndex*3 + 1) and is
			// raised to 1.5z, so it lies on top of that tile.
			dim.x = HAND_CARD_X - (MAX_CARD_COUNT - (actIndex * 3 + 1)) * x+ actIndex * ACTIONCARD_INDENT;
			dim.y = tableH + 1.5f * z;
		}
		else 
		{
			dim.y = tableH + z / 2;
			// Meld tiles fill slots actIndex*3 + indexInact, counted from the left end of the
			// 13-slot row, and each meld is also nudged right by ACTIONCARD_INDENT.
			dim.x = HAND_CARD_X - (MAX_CARD_COUNT - (actIndex * 3 + indexInact)) * x+ actIndex * ACTIONCARD_INDENT;
		}
		
		dim.z = HAND_CARD_Z;
		_changeCoord(ref dim, player);
		return dim;
	}
	
	/*花牌位置*/
	public static Vector3 GetFlowerCardPos(int player, int rank)
	{
		Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);
		
		dim.y = tableH + z / 2;
		// With x = 0.3, the first flower sits at 1.7 - 3.9 = -2.2, in line with hand rank 0, on a
		// row at z -2.2 instead of the hand's -2.6.
		dim.x = FLOWER_CARD_X + rank * x;
		dim.z = FLOWER_CARD_Z;

		_changeCoord(ref dim, player);
		return dim;
	}
	/*花牌旋转*/
	public static Vector3 GetFlowerCardRot(int player)
	{
		Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);
		
		dim.x = 90.0f;
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
		return dim;
		
	}
	
	/*胡牌时手上的牌*/
	public static Vector3 GetHuCardPos(int player, int actionCount)
	{
		// Reuses the drawn-tile slot but lowers it to z/2, the height of a tile lying flat.
		Vector3 dim = GetNewCardPos(player, actionCount);
		dim.y = tableH + z / 2.0f;
		return dim;
	}
	
	/*玩家的手牌*/
	public static Vector3 GetHandCardPos(int player, int rank, int actcount)
	{
		Vector3 dim = new Vector3(0,0,0);
		dim.y = tableH + y / 2;
		// With x = 0.3, rank 0 gives 1.7 - 3.9 = -2.2 and rank 12 gives 1.4; each unit of actcount
		// shifts the row right by 3x + 0.05 = 0.95.
		dim.x = HAND_CARD_X - (MAX_CARD_COUNT-rank) *x + actcount*(x*3+ACTIONCARD_INDENT);
		dim.z = HAND_CARD_Z ;
		_changeCoord(ref dim, player);
		
		return dim;
	}
	
	/// <summary>
	/// Lying-tile version of the hand slot; up stacks it one tile depth higher.
	/// </summary>
	public static Vector3 GetAnGangTmpPos(int player, int rank, int actcount, bool up)
	{
		Vector3 dim = new Vector3(0,0,0);
		dim.y = tableH + z / 2;
		if(up)
		{
			dim.y += z;
		}
		dim.x = HAND_CARD_X - (MAX_CARD_COUNT-rank) *x + actcount*(x*3+ACTIONCARD_INDENT);
		dim.z = HAND_CARD_Z;
		
		_changeCoord(ref dim, player);
		
		return dim;
	}
	
	/*玩家手牌旋转*/
	public static Vector3 GetHandCardRotate(int player)
	{
		Vector3 dim = new Vector3(0,0,0);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
	
		return dim;
	}
	
    public static void SetTableBox(Vector3 vec)
    {
        tableH = vec.y;
        tableW = vec.x;
    }
    public static void SetUnitBox(Vector3 mMax, Vector3 mMin)
    {
        x = mMax.x - mMin.x;
		y = mMax.y - mMin.y;
		z = mMax.z - mMin.z;
        x += vecIndent.x;
        y += vecIndent.y;
        z += vecIndent.z;    
        FLOWER_CARD_X = HAND_CARD_X - MAX_CARD_COUNT * x;
    }  
    
    /*玩家未起(理)牌一开始的位置*/
	public static Vector3 GetInitLHandPos(int player)
	{
		// Start points sit HEIGHT_MINUS below the table top. With tableW 10, the bottom seat's row
		// starts at x -6, z -3.33, and GetInitHandPos ends it at x 6, so each row slides along its
		// own side. Any other seat value throws.
		if(player == Common.POS_LEFT )
		{
			return new Vector3( -tableW*ZFACTOR, tableH - HEIGHT_MINUS, tableW * XFACTOR );
		}
		else if(player == Common.POS_BOTTOM)
		{
			return new Vector3( -tableW*XFACTOR, tableH - HEIGHT_MINUS, -tableW * ZFACTOR );
		}
		else if(player == Common.POS_RIGHT)
		{
			return new Vector3( tableW * ZFACTOR, tableH - HEIGHT_MINUS, -tableW * XFACTOR );
		}
		else if(player == Common.POS_TOP)
		{
			return new Vector3( tableW * XFACTOR, tableH - HEIGHT_MINUS, tableW * ZFACTOR );
		}
		else
		{
			UnityException e = new UnityException();
			throw e;
		}
	}
	
    /*玩家已起(理)牌最后停的位置*/
	public static Vector3 GetInitHandPos(int player)/*playersitdir*/
	{
		if(player == Common.POS_LEFT )
		{
			return new Vector3( -tableW*ZFACTOR, tableH - HEIGHT_MINUS, -tableW * XFACTOR );
		}
		else if(player == Common.POS_BOTTOM)
		{
			return new Vector3( tableW * XFACTOR, tableH - HEIGHT_MINUS, -tableW * ZFACTOR );
		}
		else if(player == Common.POS_RIGHT)
		{
			return new Vector3( tableW * ZFACTOR, tableH - HEIGHT_MINUS, tableW * XFACTOR );
		}
		else if(player == Common.POS_TOP)
		{
			return new Vector3( -tableW * XFACTOR, tableH - HEIGHT_MINUS, tableW * ZFACTOR );
		}
		else
		{
			UnityException e = new UnityException();
			throw e;
		}
	}
    
    /*玩家手牌摆放位置的旋转*/
    public static Vector3 GetInitHandRotate(int player)
	{
		Vector3 dim = new Vector3( 0,0,0 );
		if( player == Common.POS_LEFT  )
		{
			dim.y = 90f;
		}
		else if(player == Common.POS_BOTTOM)
		{
			dim.y = 0f;
		}
		else if(player == Common.POS_RIGHT)
		{
			dim.y = -90f;
		}
		else if(player == Common.POS_TOP)
		{
			dim.y = 180f;
		}
		else
		{
			UnityException e = new UnityException();
			throw e;
		}
		
		return dim;
	}
	
	/*胡牌放大时摄像机的位置*/
	public static Vector3 GetHuCameraPos(int player)
	{
		if(Common.POS_LEFT == player)
		{
			// Left, top and right share one camera position; every other value, bottom included,
			// gets the last one.
			return new Vector3(0.2748998f, 14.33525f, -5.885687f);
		}
		else if(Common.POS_TOP == player)
		{
			return new Vector3(0.2748998f, 14.33525f, -5.885687f);
		}
		else if(Common.POS_RIGHT == player)
		{
			return new Vector3(0.2748998f, 14.33525f, -5.885687f);
		}
		else
		{
			return new Vector3(-0.012451f, 14.63205f, -11.47089f);
		}
	}
	
	/*胡牌放大时摄像机的方向*/
	public static Vector3 GetHuCameraRot(int player)
	{
		if(Common.POS_LEFT == player)
		{
			return new Vector3(50.11742f, 332.6249f, 26.69499f);
		}
		else if(Common.POS_TOP == player)
		{
			return new Vector3(41.60468f, 357.2138f, 0.1689533f);
		}
		else if(Common.POS_RIGHT == player)
		{
			return new Vector3(48.28695f, 20.58295f, 322.0639f);
		}
		else
		{
			return new Vector3(40.74038f, 0.2092185f, 1.075481f);
		}
	}
	
	/*罢牌的位置*/
	public static Vector3 GetAbortCardPos(int player, int rank)
	{
		Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);
		dim.y = tableH + z / 2;
		// LINE_ABORT_CARDS tiles go in each row: rank 10 is column 2 of row 1, so x = -0.6 + 2x
		// and z = -1.0 - y.
		dim.x = ABORT_CARD_X + (rank % LINE_ABORT_CARDS) * x;
		dim.z = ABORT_CARD_Z -(rank / LINE_ABORT_CARDS) * y;
		
		_changeCoord(ref dim, player);
		return dim;
	}
    public static Vector3 GetAbortTmpCardPos(int player, int rank)
    {
        Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);
		dim.y = tableH + z / 2;
		// One column right and one row further along -z than GetAbortCardPos: rank 10 maps to
		// column 3, row 2.
		dim.x = ABORT_CARD_X + ((rank % LINE_ABORT_CARDS)+1) * x;
		dim.z = ABORT_CARD_Z -((rank / LINE_ABORT_CARDS)+1) * y;
		
		_changeCoord(ref dim, player);
		return dim;
    }
	/*罢牌旋转*/
	public static Vector3 GetAbortCardRotate(int player)
	{
		Vector3 dim = new Vector3(90.0f, 0.0f, 0.0f);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
		return dim;
	}
    
    /*新摸的的牌的位置*/
	public static Vector3 GetNewCardPos(int player, int actionCount)
	{
		Vector3 dim;
		dim = new Vector3();
		dim.y = tableH + y / 2;
		// Unlike hand slots, melds move the drawn tile by ACTIONCARD_INDENT only, not by 3x.
		dim.x = NEW_CARD_X + ACTIONCARD_INDENT * actionCount;
		dim.z = NEW_CARD_Z;
		
		_changeCoord(ref dim, player);
		return dim;
	}
	
	/*新摸的牌的位置的旋转*/
	public static Vector3 GetNewCardRotate(int player)
	{
		Vector3 dim = new Vector3(0,0,0);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
	
		return dim;
	}

	/***************位置全是表面的道具摆放***********************/
	
	/*初始化时停顿时刻的坐标*/
	public static Vector3 GetCenterPoint()
	{
		return new Vector3(0.0f, tableH, 0.0f);
	}
	
	/*初始化时停顿时刻的相对于人民币的旋转*/
	public static Vector3 GetCenterRot()
	{
		return new Vector3(-90, 0, 0);
	}
	
	/*获取非人家手中的麻将牌的位置*/
	public static Vector3 GetTiledCardPos(int index)
	{
		float cx = -y*1.5f;
		float cz = x*4;
		// Stacks of 4 rise by z, 4 stacks per row step by y, and each block of 16 starts a new row
		// one x lower in z. Index 21 gives column 1, level 1, row 1, that is (cx + y, tableH +
		// 1.5z, 3x).
		return new Vector3(0+cx+y * (index%16/4), tableH + z * (0.5f + index%4 ), cz+ index/16 * -x );
	}
	
	public static Vector3 GetTiledCardRot()
	{
		return new Vector3(-90.0f, 90.0f, 0.0f);
	}
	
	/*游戏中牌墙中的麻将位置*/
	public static Vector3 GetWallCardPos(int player, int rank)
	{
		float x_f =  x/ SCALE_FACTOR;
		float z_f =  z/SCALE_FACTOR;
		
		Vector3 dim = new Vector3(0.0f, 0.0f, 0.0f);
		dim.y = tableH + z_f * 0.5f;
		// Tiles come in pairs: both ranks of a pair share column rank/2, and the even rank sits on
		// top. Wall tiles use half the tile size, because SCALE_FACTOR is 2.
		if(rank % 2 == 0)
		{
			dim.y += z_f;
		}
		
		dim.x = WALL_CARD_X - (rank/2) * x_f;
		dim.z = WALL_CARD_Z ;
		
		_changeCoord(ref dim, player);
		return dim;
	}
	
	/*游戏中牌墙中的麻将位置的旋转*/
	public static Vector3 GetWallCardRot(int player)
	{
		// Wall and hidden-gang tiles tip -90 about x, the opposite of the 90 used for lying melds,
		// flowers and abort tiles. Hand and drawn tiles stay upright at 0.
		Vector3 dim = new Vector3(-90, 0, 0);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
		return dim;
	}
	
	/*明杠的牌的位置旋转*/
	/*起牌0度处的牌的旋转*/
	public static Vector3 GetExplicitCardRot(int player)
	{
		Vector3 dim = new Vector3(90.0f, 0.0f, 0.0f);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
		return dim;
	}
	
	/*暗杠的牌的旋转*/
	public static Vector3 GetHiddenCardRot(int player)
	{
		Vector3 dim = new Vector3(-90.0f, 0.0f, 0.0f);
		if(player != Common.POS_BOTTOM)
		{
			dim.y = ROTATE_ANGLE[player];
		}
		return dim;
	}
}
