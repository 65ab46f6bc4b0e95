using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ScrollRect that shows a long or looping list with only a few pooled views. startIndex and
/// endIndex are the data indexes bound to the first and last view.
/// </summary>
public class BetterScrollRect : ScrollRect
{
	[SerializeField] private PooleableBehaviour itemPool;
	[SerializeField] private bool loop;

	private BaseAdapter adapter;
	private bool contentFits = true;
	private HorizontalOrVerticalLayoutGroup contentLayout;
	private int contentMaxItemCount;

	// Keep track of all pooled items
	private int startIndex, endIndex;
	private bool initialized;

	// Custom scrollbars
	private bool scrollbarsLoaded;
	private UnityEngine.UI.Scrollbar hScrollbar, vScrollbar;
	private bool updatingScrollbars;
	private bool isDragging;
	private PointerEventData beginDragEvent;
    private bool isScrolling;
	private PointerEventData scrollEvent;
	private Vector2 totalSize = Vector2.zero;
	private Vector2 offsetSize = Vector2.zero;
	private Vector2 currentPos = Vector2.zero;
	private Vector2 scrollbarVelocity = Vector2.zero;
    private bool isEnabled = true;

    private RectTransform rectTransform;
    private Canvas canvas;

	public PooleableBehaviour ItemPool
	{
		get
		{
			return itemPool;
		}
		set
		{
			// Views already handed out came from the current pool, so the pool is locked once Init
			// has run.
			if (initialized)
			{
				Debug.LogError("Can't assign pool if it's already initialized.");
				return;
			}

			itemPool = value;
		}
    }

	public bool IsEnabled
	{
		get
		{
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

	// Must be called from scripts whenever you change the size of the adapter.
	public virtual void Init<T>(ListAdapter<T> adapter) where T : class, ISizeableItem, new()
	{
		// A second Init drops the handler from the adapter it had.
		if (this.adapter != null)
			this.adapter.OnDataChanged -= AdapterDataChanged;
		this.adapter = adapter;
		this.adapter.OnDataChanged += AdapterDataChanged;

		// Try to find the content layout
		// if there's no layout present, there will be a fixed size
		contentLayout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();

		// Init the minimum amount of items
		int index = 0;
		float fillSize = 0.0f;
		float viewportSize = horizontal ? viewport.rect.size.x : viewport.rect.size.y;
		// Binds views until the viewport is covered or the data runs out. With a 500 viewport,
		// 100-high items and spacing 10, it stops after 5 items: 5 × 100 + 4 × 10 = 540.
		while(index < adapter.DataCount && fillSize < viewportSize)
		{
			// Get new
			Transform item = itemPool.Get<Transform>();

			// Fill with data
            adapter.SetView(index, item.gameObject);

			// Add the amount of size
			fillSize += (horizontal ? adapter.Get<ISizeableItem>(index).Size.x : adapter.Get<ISizeableItem>(index).Size.y);

			// If it's not the first, add spacing if there's any
			if (index > 0 && contentLayout != null)
				fillSize += contentLayout.spacing;

			index++;
		}

		// Now, check if the content fits into the screen
		contentFits = index >= adapter.DataCount;
		// At most two more views are added, and the second only if data remains. With 5 views
		// filled and 6 data entries, only one is added.
		if (!contentFits)
		{
			// Create a few more items to preload both ends
			Transform item = itemPool.Get<Transform>();
            adapter.SetView(index++, item.gameObject);
            if (index < adapter.DataCount)
			{
				item = itemPool.Get<Transform>();
                adapter.SetView(index++, item.gameObject);
            }
		}

		// Init indexes
		endIndex = adapter.ChildCount - 1;

		// Record the scrollbar, but delete original. A second Init finds the originals deleted and
		// keeps the recorded ones.
		if (!initialized)
		{
			hScrollbar = horizontalScrollbar;
			vScrollbar = verticalScrollbar;
		}
		// Clearing the base references stops ScrollRect from driving these scrollbars, because
		// content holds only the pooled views. UpdateCustomScrollbars sets them from data sizes
		// instead.
		horizontalScrollbar = null;
		verticalScrollbar = null;
		if (hScrollbar)
		{
			// Disable horizontal scrollbar on loop mode
			if (loop)
				hScrollbar.gameObject.SetActive(false);
			else
			{
				hScrollbar.onValueChanged.RemoveListener(SetHorizontalPosition);
				hScrollbar.onValueChanged.AddListener(SetHorizontalPosition);
			}
		}
		if (vScrollbar)
		{
			// Disable vertical scrollbar on loop mode
			if (loop)
				vScrollbar.gameObject.SetActive(false);
			else
			{
				vScrollbar.onValueChanged.RemoveListener(SetVerticalPosition);
				vScrollbar.onValueChanged.AddListener(SetVerticalPosition);
			}
		}

		// Gates LateUpdate and locks the ItemPool setter.
		initialized = true;
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
        // While disabled, drag events don't reach the base ScrollRect, so the list stays still
        // while an item is dragged out of it.
        if (!isEnabled)
            return;
            
		base.OnBeginDrag(eventData);

		isDragging = true;
		beginDragEvent = eventData;
	}

	public override void OnDrag(PointerEventData eventData)
	{
	    if (!isEnabled)
            return;
            
		base.OnDrag(eventData);

		// Restarting the base drag takes the shifted content position as the new start, so the
		// next drag step doesn't undo the shift.
		if(RepositionItems())
		{
			Rebuild(CanvasUpdate.PostLayout);
			// Force this to keep positioning
			base.OnBeginDrag(beginDragEvent);
		}
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		if (!isEnabled)
            return;
            
		base.OnEndDrag(eventData);

		isDragging = false;
	}

	public override void OnScroll(PointerEventData data)
	{
		base.OnScroll(data);
		// RepositionItems reads this in the next LateUpdate, which then clears it, so one wheel
		// event counts for one frame only.
		isScrolling = true;
		scrollEvent = data;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		if (!initialized)
			return;

		// During a drag, OnDrag already repositions. This call covers inertia, wheel and scrollbar
		// moves.
		if (!isDragging)
			RepositionItems();

		// Avoid putting items many times around
		isScrolling = false;

		// Must run before UpdateCustomScrollbars, which reads totalSize and offsetSize.
		UpdateSize();
		UpdateCustomScrollbars();
	}

	// Move items depending on the mouse position and in-inertia position
	private bool RepositionItems()
	{
		if (contentFits)
			return false;
		
		// Chech if there's any movement
		Vector2 velocity = Vector2.zero;
		// The wheel delta stands in for velocity. Only its sign and the 0.01 threshold below use
		// it.
		if(isScrolling)
			velocity += (horizontal ? 1 : -1) * scrollEvent.scrollDelta;
		else
			velocity += base.velocity;

		// Add scrollbar movements
		velocity += scrollbarVelocity;
		scrollbarVelocity = Vector2.zero;

		// Prevent from shaking, make sure there's movement
		if (Mathf.Abs(velocity.x) < 0.01f && Mathf.Abs(velocity.y) < 0.01f)
			return false;

		// When true, the last view is recycled to the front to show earlier data and startIndex
		// goes down. Otherwise the first view goes to the back.
		bool moveFirstToLast = velocity.x > 0 || velocity.y < 0;

		// Take first and move to last
		if (moveFirstToLast)
		{
			if (!loop && startIndex <= 0)
				return false;

			// Moves as many views as needed in one frame. It stops once the next candidate
			// overlaps the viewport or the indexes can't change.
			bool reposition = false;
			while(MoveItemToTop()) reposition = true;
			return reposition;
		}

		// Take last and move to first
		if (!moveFirstToLast)
		{
			if (!loop && endIndex + 1 >= adapter.DataCount)
				return false;

			bool reposition = false;
			while(MoveItemToBottom()) reposition = true;
			return reposition;
		}

		return false;
	}

	private bool MoveItemToTop()
	{
        // The last view is recycled only once it lies fully outside the viewport.
        RectTransform item = (RectTransform)adapter.GetView(adapter.ChildCount - 1).transform;

		// Check if it overlaps because movements can be done repetaedly many times
		if (OverlapsViewport(item))
			return false;

		// Save old indexes to see if there's a change
		int oldStartIndex = startIndex;
		int oldEndIndex = endIndex;

		// Adjust new indexes
		if (loop)
			startIndex = startIndex == 0 ? adapter.DataCount - 1 : startIndex - 1;
		else
			startIndex = Mathf.Max(startIndex - 1, 0);
		// endIndex always stays startIndex plus the view count minus one.
		endIndex = startIndex + (adapter.ChildCount - 1);

		// If no change return
		if (oldStartIndex == startIndex && oldEndIndex == endIndex)
			return false;

		// Reposition
		item.SetAsFirstSibling();
		adapter.SetView(startIndex, item.gameObject);


		// Fix position to maintain the target
		LayoutRebuilder.ForceRebuildLayoutImmediate(content);
		Vector2 adjustContentPosition = item.rect.size;
		adjustContentPosition.Scale(horizontal ? Vector2.right : Vector2.up);
		if (contentLayout != null)
			adjustContentPosition += contentLayout.spacing * (horizontal ? Vector2.right : Vector2.up);
		adjustContentPosition *= (horizontal? -1 : 1);
		SetContentAnchoredPosition(content.anchoredPosition + adjustContentPosition);

		return true;
	}

	private bool MoveItemToBottom()
	{
        RectTransform item = (RectTransform)adapter.GetView(0).transform;
		if (OverlapsViewport(item))
			return false;

		// Save old indexes to see if there's a change
		int oldStartIndex = startIndex;
		int oldEndIndex = endIndex;

		// Adjust new indexes
		if (loop)
			endIndex = (endIndex + 1) % adapter.DataCount;
		else
			endIndex = Mathf.Min(endIndex + 1, adapter.DataCount - 1);
		// startIndex follows endIndex so the window keeps the same view count, wrapping in loop mode.
		startIndex = endIndex - (adapter.ChildCount - 1);
		if (loop && startIndex < 0)
			startIndex += adapter.DataCount;

		// If no change return
		if (oldStartIndex == startIndex && oldEndIndex == endIndex)
			return false;

		// Reposition
		item.SetAsLastSibling();
		adapter.SetView(endIndex, item.gameObject);
		
		// Fix position to maintain the target
		LayoutRebuilder.ForceRebuildLayoutImmediate(content);
		// Removing the first view pulls the rest back by its size plus spacing. The opposite shift
		// keeps them in place.
		Vector2 adjustContentPosition = item.rect.size;
		adjustContentPosition.Scale(horizontal ? Vector2.right : Vector2.up);
		if (contentLayout != null)
			adjustContentPosition += contentLayout.spacing * (horizontal ? Vector2.right : Vector2.up);
		adjustContentPosition *= (horizontal? 1 : -1);
		SetContentAnchoredPosition(content.anchoredPosition + adjustContentPosition);

		return true;
	}

	/// <summary>
	/// totalSize is the length the whole list would have once laid out. offsetSize is how much lies
	/// past the viewport's far edge: the overflow of the last view plus every item after endIndex.
	/// Example: 10 items 100 high with spacing 10 give totalSize.y = 1090. With endIndex 5 and the
	/// last view 40 past the edge, offsetSize.y = 50 + 4 × 110 − 10 = 480.
	/// </summary>
	private void UpdateSize()
	{
		totalSize = Vector2.zero;
		offsetSize = Vector2.zero;

		UpdateContentFits();

		Vector2 spacePerItem = Vector2.zero;

		if (contentLayout != null)
			spacePerItem = contentLayout.spacing * (horizontal ? Vector2.right : Vector2.up);

		// Iterate through each item
		for (int i = 0; i < adapter.DataCount; i++)
		{
			Vector2 itemSize = adapter.Get<ISizeableItem>(i).Size;
			totalSize += itemSize + spacePerItem;

			if (i == endIndex)
			{
				if (!contentFits)
				{
					if (adapter.ChildCount > 0)
					{
						var lastItem = (RectTransform)adapter.GetView(adapter.ChildCount - 1).transform;
						offsetSize += SubstractViewportSize(lastItem) +	spacePerItem;
					}
					else
					{
						offsetSize += itemSize + spacePerItem;
					}
				}

				continue;
			}

			// Add to offset until reach the end index
			if (i > endIndex && !contentFits)
				offsetSize += itemSize + spacePerItem;
		}

		// Clean edges
		totalSize -= spacePerItem;
		if (!contentFits)
			offsetSize -= spacePerItem;
	}

	private void UpdateContentFits()
	{
        // Try to update the content size
        LayoutRebuilder.ForceRebuildLayoutImmediate(content);

		
		// Update it to see if the size changed
		float viewportSize = horizontal ? viewport.rect.size.x : viewport.rect.size.y;
		// The comparison is strict, so content exactly as long as the viewport counts as not
		// fitting.
		contentFits = (horizontal ? content.rect.size.x : content.rect.size.y) < viewportSize;
	}

	private void UpdateCustomScrollbars()
	{
		// Makes the position handlers ignore the onValueChanged raised by setting value here. Only
		// one bar is updated, the horizontal one if both axes scroll. With a 500 viewport and the
		// UpdateSize numbers, size = 500/1090 ≈ 0.46 and value = 480/590 ≈ 0.81.
		updatingScrollbars = true;
		if (horizontal && hScrollbar)
		{
			hScrollbar.size = Mathf.Clamp01((viewport.rect.size.x) / totalSize.x);
			currentPos.x = offsetSize.x / (totalSize.x - viewport.rect.size.x);
			hScrollbar.value = currentPos.x;
			updatingScrollbars = false;
			return;
		}
		if (vertical && vScrollbar)
		{
			vScrollbar.size = Mathf.Clamp01((viewport.rect.size.y) / totalSize.y);
			currentPos.y = offsetSize.y / (totalSize.y - viewport.rect.size.y);
			vScrollbar.value = currentPos.y;
			updatingScrollbars = false;
			return;
		}
	}

	/// <summary>
	/// Turns a user scrollbar change into a content shift. The first call after setup is swallowed,
	/// and scrollbarsLoaded is shared by both bars. With totalSize 1090 and viewport 500, a value
	/// change from 0.81 to 0.71 moves content 59 units. scrollbarVelocity carries that direction to
	/// RepositionItems.
	/// </summary>
	private void SetHorizontalPosition(float pos) //position from 0 to 1
	{
		// Don't activate whenever it starts
		if (!scrollbarsLoaded)
		{
			scrollbarsLoaded = true;
			return;
		}

		// Don't activate if it changes from the system
		if (updatingScrollbars)
			return;

		// Save current pos to see how it moved
		float delta = currentPos.x - pos;
		currentPos.x = pos;

		// Calculate pixel movement
		float totalPixelMove = (totalSize.x - viewport.rect.size.x) * delta;

		// Apply movement for next items reposition
		scrollbarVelocity.x = -totalPixelMove;

		// Move
		SetContentAnchoredPosition(content.anchoredPosition + totalPixelMove * Vector2.left);
	}

	private void SetVerticalPosition(float pos) //position from 0 to 1
	{
		// Don't activate whenever it starts
		if (!scrollbarsLoaded)
		{
			scrollbarsLoaded = true;
			return;
		}

		// Don't activate if it changes from the system
		if (updatingScrollbars)
			return;

		// Save current pos to see how it moved
		float delta = currentPos.y - pos;
		currentPos.y = pos;

		// Calculate pixel movement
		float totalPixelMove = (totalSize.y - viewport.rect.size.y) * delta;

		// Apply movement for next items reposition
		scrollbarVelocity.y = totalPixelMove;

		// Move
		SetContentAnchoredPosition(content.anchoredPosition + totalPixelMove * Vector2.up);
	}

	/// <summary>
	/// World corners 0 and 2 are bottom-left and top-right. The comparisons are strict, so a view
	/// just touching the viewport edge counts as outside.
	/// </summary>
	private bool OverlapsViewport(RectTransform item)
	{
		Vector3[] corners = new Vector3[4];
		item.GetWorldCorners(corners);
		Vector3[] viewportCorners = new Vector3[4];
		viewport.GetWorldCorners(viewportCorners);
		return viewportCorners[2].x > corners[0].x
			&& viewportCorners[2].y > corners[0].y
			&& corners[2].x > viewportCorners[0].x
			&& corners[2].y > viewportCorners[0].y;
	}

	/// <summary>
	/// Returns how far the view reaches past the viewport's right edge and below its bottom edge,
	/// floored at 0, in canvas units as the item sizes are.
	/// </summary>
	private Vector2 SubstractViewportSize(RectTransform item)
	{
		Vector3[] corners = new Vector3[4];
		item.GetWorldCorners(corners);
		Vector3[] viewportCorners = new Vector3[4];
		viewport.GetWorldCorners(viewportCorners);
		float width = corners[2].x - viewportCorners[2].x;

		float height = viewportCorners[0].y - corners[0].y;
		return new Vector2(Mathf.Max(0.00f, width), Mathf.Max(0.00f, height)) / canvas.scaleFactor;
	}

	private void AdapterDataChanged(BaseAdapter adapter)
	{
		UpdateSize();

		// Adjust if the item count changed
		int difference = adapter.DataCount - adapter.ChildCount;
		if (difference < 0) // remove items
		{
			// Delete items
			for (int i = 0; i < -difference; i++)
			{
                // Each pass takes whichever view is last at that moment.
                Transform view = adapter.GetView(adapter.ChildCount - 1).transform;

                IBaseData baseData = view.GetInterface<IBaseData>();
                if(baseData != null)
                {
                    baseData.UnsetData();
                }

                itemPool.Return(view);
            }
		}
		else if (difference > 0) // add more items
		{
			// If content fits, create enough items to show them all
			// assign enough values so that won't be addded next (endIndex is current max value)
			bool fits = contentFits;
			// While the content fits, views are added one at a time and remeasured. With 4 fitting
			// views and 5 new entries, the 6th view overflows and the cap is 6 + 2 = 8 views. If
			// the content already overflowed, contentMaxItemCount keeps its earlier value.
			while (contentFits && difference > 0)
			{
				itemPool.Get<Transform>();
				UpdateContentFits();
				difference--;
			}
			if (fits)
				contentMaxItemCount = adapter.ChildCount + 2;

			// Limit the amount of items to create
			difference = Mathf.Min(difference, contentMaxItemCount - adapter.ChildCount);

			// Create items still
			for (int i = 0; i < difference; i++)
				itemPool.Get<Transform>();
		}

		UpdateContentFits();

		// If content fits, reset pos
		if (contentFits)
			startIndex = 0;

		// Push up current items if they stay blank
		if (!loop && endIndex >= adapter.DataCount && startIndex > 0)
		{
			// E.g. data shrinks to 8 with startIndex 4 and endIndex 9, so startIndex becomes 2.
			startIndex -= endIndex + 1 - adapter.DataCount;
			startIndex = Mathf.Max(startIndex, 0);
		}

		// Update each item
		if (adapter.DataCount > 0)
		{
			int i = 0;
			int index = startIndex;
			// Rebinds every view in order from startIndex, wrapping past the last entry. endIndex
			// ends on the last index bound.
			while (i < adapter.ChildCount)
			{
				adapter.SetView(index, adapter.GetView(i));
				endIndex = index;
				index = (index+1) % adapter.DataCount;

				i++;
			}
		}

		// Update the content position after reposition
		if (contentFits)
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(content);
			SetContentAnchoredPosition(Vector2.zero);
		}
    }

    public Canvas Canvas
	{
        get
        {
            return canvas;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        rectTransform = GetComponent<RectTransform>();
		canvas = GetComponentInParent<Canvas>();

    }

	public Vector2 GetCalculatedPoint( PointerEventData eventData )
	{
		// Converts screen pixels to canvas units, e.g. (800, 600) at scale factor 2 gives (400,
		// 300).
		return new Vector2( eventData.position.x / canvas.scaleFactor, eventData.position.y / canvas.scaleFactor );
	}

	public bool ContainsPoint( PointerEventData eventData )
	{
		Rect rect = CalculateRect();

		return ContainsPoint( eventData, rect );
	}

	public bool ContainsPoint( PointerEventData eventData, Rect area )
	{
		return area.Contains( GetCalculatedPoint( eventData ) );
	}

	public Rect CalculateRect()
	{
		Vector3[] cornersArray = new Vector3[4];
		rectTransform.GetWorldCorners( cornersArray );

		return CalculateRect( cornersArray );
	}

	public Rect CalculateRect( Vector3[] cornersArray )
	{
		// For an overlay canvas, world corners are already screen pixels. Other modes project them
		// through worldCamera, which must be set. Either way the result uses the same units as
		// GetCalculatedPoint.
		Vector3 point0 = cornersArray[0];
		Vector3 point2 = cornersArray[2];

		// Convert world rect to screen rect
		if( canvas.renderMode != RenderMode.ScreenSpaceOverlay )
		{
			point0 = canvas.worldCamera.WorldToScreenPoint( cornersArray[0] );
			point2 = canvas.worldCamera.WorldToScreenPoint( cornersArray[2] );
		}

		return new Rect(
			point0.x / canvas.scaleFactor,
			point0.y / canvas.scaleFactor,
			( point2.x - point0.x ) / canvas.scaleFactor,
			( point2.y - point0.y ) / canvas.scaleFactor
		);
	}
}
