using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// T is the drop type created on release outside the list. U is the data carried.
/// </summary>
public abstract class BetterScrollRectCursor<T, U> : BetterScrollRectBaseCursor, IBetterScrollRectCursorItem<U>
	where T : BetterScrollRectDrop<U>
	where U : class, new()
{
	private U data;

	public U Data
	{
		get
		{
			return data;
		}
	}

	/// <summary>
	/// Assign the data to this item.
	/// </summary>
	public virtual void SetData( U data )
	{
		this.data = data;
	}

	/// <summary>
	/// Verifies if the item has the same data as the one on the parameters.
	/// </summary>
	public bool CompareData( U data )
	{
		// Data must have been set, since Equals is called on it.
		return Data.Equals( data );
	}

	/// <summary>
	/// Sets the data of the item to its ItemPrefab.
	/// </summary>
	protected override void CreateItem( PointerEventData eventData )
	{
		// The new drop receives this cursor's data.
		cursorManager.CreateDrop<T,U>( eventData, data );
	}
}
