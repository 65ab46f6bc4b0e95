using UnityEngine;
using UnityEngine.EventSystems;

namespace VirtualScrollRect
{
	/// <summary>
	/// List item that scrolls its list while the pointer stays inside the list. Once the pointer
	/// leaves, it hands the drag to a cursor.
	/// </summary>
	public abstract class ScrollCursorItem<T, U, V> : BetterScrollItem<V>, IBeginDragHandler, IDragHandler, IEndDragHandler, ICancelableItem
	where T : BetterScrollRectCursor<U, V>
	where U : BetterScrollRectDrop<V>
	where V : class, new()
	{
		private BetterScrollRect scrollRect;

		protected Rect cornersRect;

		private BetterScrollRectCursorManager cursorManager;
		private T draggableCursor;

		/// <summary>
		/// Gets or sets a value indicating whether the scroll of this item was canceled.
		/// </summary>
		public bool Canceled { get; set; }

		/// <summary>
		/// Finds and assigns a ScrollRect object.
		/// </summary>
		protected virtual void Start()
		{
			// Looked up in Start, so the item must sit under a BetterScrollRect that also has a
			// BetterScrollRectCursorManager.
			scrollRect = GetComponentInParent<BetterScrollRect>();
			cursorManager = scrollRect.GetComponent<BetterScrollRectCursorManager>();
		}

		/// <summary>
		/// Activates the OnBeginDrag method of the ScrollRect and gets its window of content.
		/// </summary>
		public void OnBeginDrag( PointerEventData eventData )
		{
			scrollRect.OnBeginDrag( eventData );
			// The bounds are taken once at drag start, so scrolling during the drag doesn't move
			// them.
			cornersRect = scrollRect.CalculateRect();

			Canceled = false;
		}

		/// <summary>
		/// Activates the OnDrag method of the ScrollRect and verifies if the item escapes the window of content.
		/// </summary>
		public void OnDrag( PointerEventData eventData )
		{
			scrollRect.OnDrag( eventData );

			if ( !Canceled )
			{
				bool containsPoint = scrollRect.ContainsPoint( eventData, cornersRect );

				if ( !containsPoint )
				{
					// The list drag ends before the list is disabled. Drag calls forwarded above
					// are ignored after that.
					scrollRect.OnEndDrag( eventData );

					Canceled = true;
					scrollRect.IsEnabled = false;
					// Canceled stays true until the next drag begins, so the rest of this drag
					// goes to the cursor even if the pointer comes back inside.
					OnBeginScrollCanceled( eventData );
				}
				else
				{
					scrollRect.IsEnabled = true;
				}
			}
			else
			{
				OnScrollCanceled( eventData );
			}
		}

		/// <summary>
		/// Activates the OnEndDrag method of the ScrollRect and ends the drag of the cursor if it exists.
		/// </summary>
		public void OnEndDrag( PointerEventData eventData )
		{
			// Re-enabled first, because a disabled list would ignore the end and stay in its
			// dragging state.
			scrollRect.IsEnabled = true;
			scrollRect.OnEndDrag( eventData );

			// If there's a cursor, finish its drag and release it
			if ( draggableCursor )
			{
				draggableCursor.OnEndDrag( eventData );
				// Cleared so the next drag starts without a cursor.
				draggableCursor = null;
			}
		}

		/// <summary>
		/// Called when the cursor begins to drag.
		/// </summary>
		protected virtual void OnBeginScrollCanceled( PointerEventData eventData )
		{
			draggableCursor = cursorManager.CreateCursor<T, U, V>( eventData, Data );
		}

		/// <summary>
		/// Called while the cursor is being dragged.
		/// </summary>
		protected virtual void OnScrollCanceled( PointerEventData eventData )
		{
			// Needs the cursor created in OnBeginScrollCanceled.
			draggableCursor.OnDrag( eventData );
		}
	}
}
