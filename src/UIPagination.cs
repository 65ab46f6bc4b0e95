/*
 * Builds a page selector for a given item count. Each draw clears the pool and appends, in order:
 * start, previous, an optional left edge with ellipsis, a window of page numbers around the
 * current page, an optional right edge with ellipsis, next and end. Clicking an item in the
 * required UITabGroup selects its page, redraws, raises OnPageChanged and reselects the number
 * item of the current page. Init must be called with the count before use, and Dispose clears the
 * pool and unsubscribes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UITabGroup))]
public class UIPagination : MonoBehaviour , System.IDisposable
{
	private class Interval
	{
		public Interval(int start, int end)
		{
			Start = start;
			End = end;
		}

		#region Public Properties

		public int Start
		{
			get;
			set;
		}

		public int End
		{
			get;
			set;
		}
		#endregion Public Properties
	}

	#region Public Enums

	public enum ItemType
	{
		Start,
		End,
		Previous,
		Next,
		Ellipse,
		Number
	}
	#endregion Public Enums

	#region Public Events
	public event PageHandler OnPageChanged;

	#endregion Public Events

	#region Public Delegates
	public delegate void PageHandler(UIPagination sender, int pageIndex);
	#endregion Public Delegates

	[SerializeField]
	private int itemsOnPage = 4;

	[SerializeField]
	private int displayedPages = 5;

	[SerializeField]
	private int edges = 2;

	[SerializeField]
	private bool useStart = true;

	[SerializeField]
	private bool useEnd = true;

	[SerializeField]
	private bool useStartEdge = true;

	[SerializeField]
	private bool useEndEdge = true;

	private int items;

	[SerializeField]
	private PooleableBehaviour pool;

	[SerializeField]
	[ReadOnly]
	private int currentPage;

	private UITabGroup tabGroup;

	#region Public Properties

	public int ItemsOnPage
	{
		get { return itemsOnPage; }
	}

	public PooleableBehaviour Pool
	{
		get { return pool; }
		set { pool = value; }
	}

	public int CurrentPage
	{
		get { return currentPage; }
	}

	protected int Pages
	{
		// Rounds up, so 10 items at 4 per page give 3 pages.
		get { return Mathf.CeilToInt((float) items/itemsOnPage); }
	}

	protected float HalfDisplayed
	{
		get { return displayedPages/2f; }
	}

	private Interval IntervalData
	{
		get {
			// Window of page numbers: with 10 pages and 5 displayed, page 6 gives start ceil(3.5)
			// = 4 and end ceil(8.5) = 9. Page 0 gives 0 to 5, and page 9 is held at 5 to 10 by
			// Pages minus displayedPages.
			int start = Mathf.CeilToInt(currentPage > HalfDisplayed ? Mathf.Max(Mathf.Min(currentPage - HalfDisplayed, Pages - displayedPages), 0) : 0);
			int end = Mathf.CeilToInt(currentPage > HalfDisplayed ? Mathf.Min(currentPage + HalfDisplayed, Pages) : Mathf.Min(displayedPages, Pages));

			return new Interval(start, end);
		}
	}

	#endregion Public Properties
	
	#region Private Methods
	private void Awake()
	{
		tabGroup = GetComponent<UITabGroup>();
	}

	private void OnSelectionChanged(UITabGroup sender, UITab tab)
	{
		if (tab == null)
			return;

		UIPaginationItem item = tab.GetComponent<UIPaginationItem>();
		SelectPage(item.Index);

		// The handler is detached while the selection is reset and then set to the redrawn item of
		// the current page, so these assignments don't re-enter it.
		tabGroup.OnSelectionChanged -= OnSelectionChanged;
		tabGroup.SelectedIndex = -1;
		tabGroup.SelectedItem = pool.GetUsedItems<UIPaginationItem>().FirstOrDefault(i => i.Type == ItemType.Number && i.Index == CurrentPage);
		tabGroup.OnSelectionChanged += OnSelectionChanged;
	}

	public void Init(int itemCount)
	{
		items = itemCount;
		SelectPage(0);
		// Selection and subscription wait a frame so the newly drawn items can run Start, which
		// adds them to the tab group.
		this.InvokeAfterFrames(() => {
			tabGroup.SelectedItem = pool.GetUsedItems<UIPaginationItem>().FirstOrDefault(i => i.Type == ItemType.Number && i.Index == 0);
			tabGroup.OnSelectionChanged += OnSelectionChanged;
		}, 1);
	}
	
	private void SelectPage(int pageIndex)
	{
		currentPage = pageIndex;
		Draw();

		if (OnPageChanged != null)
			OnPageChanged(this, currentPage);
	}

	private void Draw()
	{
		pool.Clear();

		// Try appending start
		if (useStart)
			AppendItem(0, ItemType.Start);

		// Try appending previous
		AppendItem(currentPage - 1, ItemType.Previous);

		// Try appending left side ellipse and items
		
		if (IntervalData.Start > 0 && edges > 0)
		{
			if (useStartEdge)
			{
				int endpoint = Mathf.Min(edges, IntervalData.Start);
				for (int i = 0; i < endpoint; i++)
				{
					AppendItem(i, ItemType.Number);
				}
			}
			// With edges 2 and a window starting at 4, pages 0 and 1 are followed by an ellipsis;
			// with a window starting at 3, the single skipped page 2 is shown as a number instead.
			if (edges < IntervalData.Start && (IntervalData.Start - edges) != 1)
			{
				AppendItem(int.MaxValue, ItemType.Ellipse);
			}
			else if((IntervalData.Start - edges) == 1)
			{
				AppendItem(edges, ItemType.Number);
			}
		}

		// Append items in specified interval
		for (int i = IntervalData.Start; i < IntervalData.End; i++)
		{
			AppendItem(i, ItemType.Number);
		}

		// Try appending right side ellipse and items
		if (IntervalData.End < Pages && edges > 0)
		{
			// Mirror of the left side: with 10 pages and edges 2, a window ending at 5 gets an
			// ellipsis and then pages 8 and 9, while one ending at 7 gets page 7 instead of the
			// ellipsis.
			if (Pages - edges > IntervalData.End && (Pages - edges - IntervalData.End) != 1)
			{
				AppendItem(int.MaxValue, ItemType.Ellipse);
			}
			else if((Pages - edges - IntervalData.End) == 1)
			{
				AppendItem(IntervalData.End, ItemType.Number);
			}

			if (useEndEdge)
			{
				int startpoint = Mathf.Max(Pages - edges, IntervalData.End);
				for (int i = startpoint; i < Pages; i++)
				{
					AppendItem(i, ItemType.Number);
				}
			}
		}

		// Try appending next
		AppendItem(currentPage + 1, ItemType.Next);

		// Try appending end
		if (useEnd)
		    AppendItem(Pages - 1, ItemType.End);
	}

	private void AppendItem(int index, ItemType type)
	{
		// Indexes are clamped to the page range, so previous on page 0 points at 0 and the
		// ellipsis' int.MaxValue becomes the last page.
		if (index < 0)
		{
			index = 0;
		}
		else
		{
			if (index >= Pages)
				index = Pages - 1;
		}

		UIPaginationItem item = pool.Get<UIPaginationItem>();
		item.Index = index;
		item.Type = type;
		item.transform.SetAsLastSibling();
	}

	public void Dispose()
	{
		pool.Clear();
		currentPage = 0;
		tabGroup.SelectedIndex = -1;
		tabGroup.OnSelectionChanged -= OnSelectionChanged;
	}
	#endregion Private Methods
}
