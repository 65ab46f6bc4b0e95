using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Awake reads the BetterScrollRect here, and cursors find this manager through it.
/// </summary>
[RequireComponent( typeof( BetterScrollRect ) )]
public class BetterScrollRectCursorManager : MonoBehaviour
{
	/// <summary>
	/// cursorPool supplies cursors while an item is dragged out, and each release returns them
	/// here. dropPool supplies the items left where the pointer is released outside the list.
	/// </summary>
	[SerializeField] private PooleableBehaviour cursorPool;
	[SerializeField] private PooleableBehaviour dropPool;
	/// <summary>
	/// Converts pointer positions into canvas units for cursors and drops.
	/// </summary>
	private BetterScrollRect scrollRect;

	public PooleableBehaviour CursorPool
	{
		get
		{
			return cursorPool;
		}
		set
		{
			cursorPool = value;
		}
	}

	public PooleableBehaviour DropPool
	{
		get
		{
			return dropPool;
		}
		set
		{
			dropPool = value;
		}
    }

	/// <summary>
	/// Caches the scroll rect component.
	/// </summary>
	protected virtual void Awake()
	{
		scrollRect = GetComponent<BetterScrollRect>();
	}

	/// <summary>
	/// Gets a cursor from the CursorPool and its setted as draggable by the ScrollRect object.
	/// </summary>
	public T CreateCursor<T, U, V>( PointerEventData eventData, V data )
		where T : BetterScrollRectCursor<U, V>
		where U : BetterScrollRectDrop<V>
		where V : class, new()
	{
		T cursor = cursorPool.Get<T>();

		cursor.transform.localPosition = scrollRect.GetCalculatedPoint( eventData );
		cursor.SetData( data );
		cursor.Show( scrollRect );
		return cursor;
	}

	/// <summary>
	/// Returns the cursor to its pool.
	/// </summary>
	public void ReturnCursor<T>(T item) where T : BetterScrollRectBaseCursor
	{
		// The cursor itself calls this when its drag ends.
		cursorPool.Return(item);
	}

	/// <summary>
	/// Gets the drop item without setting it as cursor.
	/// </summary>
	public T CreateDrop<T,U>( PointerEventData eventData, U data )
		where T : BetterScrollRectDrop<U>
		where U : class, new()
	{
		T drop = dropPool.Get<T>();

		drop.transform.localPosition = scrollRect.GetCalculatedPoint( eventData );
		drop.SetData( data );
		return drop;
	}

	/// <summary>
	/// Returns the drop item to the DropPool, in case its required.
	/// </summary>
	public void ReturnDrop<T, U>( T item ) where T : BetterScrollRectDrop<U> where U : class, new()
	{
		dropPool.Return( item );
	}
}
