/*
 * Tracks one basket entry's count and status, keeping its id in step with the linked market item,
 * or holding a bare id when no item is known.
 */
using UnityEngine;

// 점표 항목
public class BasketItem
{
	// 실체
	private int _id;

	private int _count;
	private int _status;
	private MarketItem _item;

	//// 속성
	public int Count
	{
		get { return _count; }
		set { _count = value; }
	}

	public int Status
	{
		get { return _status; }
		set { _status = value; }
	}

	public MarketItem Item
	{
		get { return _item; }
		set { 
			_item = value;
			if (_item != null)
			{
				_id = _item.id;
			}
			else
			{
				// A null item gives id 0, as the item-based constructor does.
				_id = 0; 
			}
		}
	}

	public int ID
	{
		get { return _id; }
	}

	//// 생성
	public BasketItem(MarketItem item, int count, int status)
	{
		_item = item;
		_count = count;
		_status = status;
		if ( item != null ) _id = item.id;
	}

	/// <summary>
	/// Setting Item later replaces this id.
	/// </summary>
	public BasketItem(int id, int count, int status)
	{
		_item = null;
		_count = count;
		_id = id;
		_status = status;
	}
}
