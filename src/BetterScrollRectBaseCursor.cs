using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BetterScrollRectBaseCursor : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private BetterScrollRect scrollRect;
	protected BetterScrollRectCursorManager cursorManager;
	public BetterScrollRect ScrollRect
	{
		get
		{
			return scrollRect;
		}
	}

	/// <summary>
	/// Run this code to activate all the visibility property.
	/// </summary>
	public virtual void Show( BetterScrollRect scrollRect )
	{
		this.scrollRect = scrollRect;
		cursorManager = scrollRect.GetComponent<BetterScrollRectCursorManager>();
	}

	/// <summary>
	/// Sets the position of this item on the begin drag.
	/// </summary>
	public virtual void OnBeginDrag( PointerEventData eventData )
	{
		
	}

	/// <summary>
	/// Sets the position of this item on the drag.
	/// </summary>
	public virtual void OnDrag( PointerEventData eventData )
	{
		Vector3 localPosition = transform.localPosition;
		// The screen-pixel delta is divided by the scale factor so the cursor moves in canvas
		// units.
		localPosition.x += eventData.delta.x / scrollRect.Canvas.scaleFactor;
		localPosition.y += eventData.delta.y / scrollRect.Canvas.scaleFactor;
		localPosition.z = 0;

        transform.localPosition = localPosition;
	}

	/// <summary>
	/// Verifies if it goes inside the ScrollRect. If not, run the CreateItem method.
	/// </summary>
	public virtual void OnEndDrag( PointerEventData eventData )
	{
		// The cursor goes back to its pool on every release. A drop is made only when the release
		// point is outside the scroll rect.
		cursorManager.ReturnCursor(this);

		if( !scrollRect.ContainsPoint( eventData ) )
		{
			CreateItem( eventData );
		}
	}

	/// <summary>
	/// Create an own item. This drop item should have all the data it needs. If not, override the SetData method.
	/// </summary>
	protected abstract void CreateItem( PointerEventData eventData );
}
