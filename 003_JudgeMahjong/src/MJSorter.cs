/*
 * Orders mahjong tiles and integers for sorts that take a non-generic IComparer. MJSorter compares
 * MJValue components, and MJGameObjectSorter compares GameObjects by the MJValue each one carries.
 * Both put values above 0x40 ahead of values below it, then order by value, and break ties between
 * equal values by hash code. IntSorter orders boxed ints in either direction, and HandCacheItem
 * only groups two hand objects with a flag.
 */
using System.Collections;

/// <summary>
/// 麻将值类的属性排序类
/// </summary>
public class MJSorter : IComparer 
{
	private bool  bIsReverse = false;
	/// <summary>
	/// 构造器
	/// </summary>
	public MJSorter(bool rev)
	{
		bIsReverse = rev; 
	} 
	
	/// <summary>
	/// 比较函数
	/// </summary>
	public int Compare(object x, object y) {

			// Both arguments must be MJValue instances: any other type leaves the cast null, and
			// the field read below then throws.
			MJValue mx= x as MJValue;
			MJValue my = y as MJValue;
			
			// Values above 0x40 sort first in either mode: 0x41 against 0x19 returns -1, so 0x41
			// comes before 0x19.
			if( mx.m_iValue > 0x40 && my.m_iValue < 0x40 ){
				return -1;
			}
			if( mx.m_iValue < 0x40 && my.m_iValue > 0x40 ){
				return 1;
			}
			if(! bIsReverse)
			{
				if (mx.m_iValue > my.m_iValue) {
					return 1;
				} 
				else if (mx.m_iValue == my.m_iValue) {
					
					// Equal values on distinct tiles are separated by the difference of their hash
					// codes, so the result is nonzero unless the hash codes match.
					return mx.GetHashCode()-my.GetHashCode();
				} 
				else 
				{
					return -1;
				}
			}
			else
			{
				// Reverse mode groups by high nibble ascending, then orders descending within a
				// group: 0x12 against 0x15 shares group 1 and returns 1, so 0x15 comes first.
				int category1 = mx.m_iValue >> 4;
				int category2 = my.m_iValue >> 4;

				if(category1 > category2)
				{
					return 1;
				}else if(category1 < category2)
				{
					return -1;
				}

				if (mx.m_iValue > my.m_iValue) {
					return -1;
				} else if (mx.m_iValue == my.m_iValue) {
					return mx.GetHashCode()-my.GetHashCode();
				} else 
				{
					return 1;
				}			
			}
	}
	
	/// <summary>
	/// 工厂方法，获取排序类的引用
	/// </summary>
	public static MJSorter GetSorter(bool rev)
	{
			return new MJSorter(rev);
    }
}
public class MJGameObjectSorter : IComparer 
{
	/// <summary>
	/// 构造器
	/// </summary>
	public MJGameObjectSorter()
	{
	} 
	
	/// <summary>
	/// 比较函数
	/// </summary>
	public int Compare(object x, object y) {

			// Each GameObject must carry an MJValue component; the order then matches MJSorter's
			// forward mode.
			int mValuex = ((UnityEngine.GameObject)x).GetComponent<MJValue>().m_iValue;
			int mValuey = ((UnityEngine.GameObject)y).GetComponent<MJValue>().m_iValue;
			
	    if (mValuex > 0x40 && mValuey < 0x40)
	    {
	        return -1;
	    }
	    if (mValuex < 0x40 && mValuey > 0x40)
	    {
	        return 1;
	    }

	    if (mValuex > mValuey)
	    {
	        return 1;
	    }
	    else if (mValuex == mValuey)
	    {
	        return x.GetHashCode() - y.GetHashCode();
	    }
	    else
	    {
	        return -1;
	    }
	}
	
	/// <summary>
	/// 工厂方法，获取排序类的引用
	/// </summary>
	public static MJGameObjectSorter GetSorter()
	{
			return new MJGameObjectSorter();
    }
}



/// <summary>
/// 整型从小到大排序类
/// </summary>
public class IntSorter: IComparer
{
	private bool UP = true;
	
	public IntSorter(bool up)
	{
		UP = up;
	}
	/// <summary>
	/// 相等返回0;x>y 返回1;否则返回-1
	/// </summary>
	/// <param name="x">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <param name="y">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public int Compare(object x, object y) {
		// Unboxing anything but a boxed int throws; the exception is caught and logged, and 1 (x
		// after y) is returned.
		try
		{			
			int a = (int)x;
		    int b = (int)y;
			if( !UP ) {
				if( a > b ) return -1;
				if( a < b ) return 1;
				return 0;
			}
			else {
				if( a > b ) return 1;
				if( a < b ) return -1;
				return 0;
			}
		}
		catch
		{
			Logger.Log("compare");
			return 1;
		}
	}
	
	/// <summary>
	/// 工厂方法，获取从小到大排序类UpSorter
	/// </summary>
	/// <returns>
	/// A <see cref="IntSorter"/>
	/// </returns>
	public static IntSorter GetUSorter()
	{	  
		try
		{
			IntSorter upSorter = new IntSorter(true);
			return upSorter;			
		}
		catch(System.Exception e)
		{
			Logger.Log(""+e.Message);
			return null;
		}
	}
	
	/// <summary>
	/// 工厂方法，获取从大到小排序类DownSorter
	/// </summary>
	/// <returns>
	/// A <see cref="IntSorter"/>
	/// </returns>
	public static IntSorter GetDSorter()
	{
		return new IntSorter(false);
    }	
}

//当前人的牌的cache缓存项
public class HandCacheItem
{
	public bool isBoy;
	public UnityEngine.GameObject rightHand;
	public UnityEngine.GameObject leftHand;
}
