/*
 * Top-level navigation tab. It fills its own pool with child tabs, opens as an accordion element
 * within the parent toggle group, and adjusts its padding to the children that are visible. When
 * selected, it picks a child tab: the first one when the user triggered the selection, otherwise
 * the one for the current navigation item.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UINavigationItemTab : UINavigationItemBaseTab<NavigationItemData>
{
	[SerializeField]
	private PooleableBehaviour pool = null;
	[SerializeField]
	private HorizontalOrVerticalLayoutGroup layoutGroup = null;
	private RectOffset rectOffset;
	[SerializeField]
	private GameObject circle = null;
	[SerializeField]
	private Color iconSelected = default(Color);
	[SerializeField]
	private Color iconUnselected = default(Color);
	[SerializeField]
	private LayoutElement childLayout = null;

	private AccordionElement element;

	/// <summary>
	/// The child tabs currently taken from this tab's pool.
	/// </summary>
	public List<UINavigationChildItemTab> Children
	{
		get
		{
			return pool.GetUsedItems<UINavigationChildItemTab>();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		rectOffset = new RectOffset(layoutGroup.padding.left, layoutGroup.padding.right, layoutGroup.padding.top, layoutGroup.padding.bottom);
	}

	protected override IEnumerator Start()
	{
		element = GetComponent<AccordionElement>();

		// While the element is open, the child layout's preferred width follows the accordion
		// size; when closed, -1 hands the width back to the layout.
		element.OnLayoutChanged += (sender, size) =>
		{
			childLayout.preferredWidth = sender.IsOn ? size.x : -1f;
		};

		// Putting the toggle into the parent's ToggleGroup means at most one item tab's toggle in
		// that group is on.
		element.Toggle.group = GetComponentInParent<ToggleGroup>();

		yield return StartCoroutine(base.Start());
	}

	public override void SetData(NavigationItemData data)
	{
		base.SetData(data);

		circle.SetActive(data.Children.Any(c => c.Visible));

		// A new RectOffset is assigned so the top adjustment below does not modify the stored
		// rectOffset. Padding is zero when no child is visible.
		layoutGroup.padding = data.Children.Any (i => i.Visible) ? new RectOffset (rectOffset.left, rectOffset.right, rectOffset.top, rectOffset.bottom) : new RectOffset (0, 0, 0, 0);

		// With more than one child and a hidden first child, the top padding shrinks by the
		// spacing. For example, top 10 with spacing 4 becomes 6.
		if (data.Children.Count > 1 && (data.Children.FirstOrDefault()).Visible == false)
		{
			layoutGroup.padding.top -= (int)layoutGroup.spacing;
		}

		foreach (NavigationChildItemData child in data.Children)
		{
			UINavigationChildItemTab itemTab = pool.Get<UINavigationChildItemTab>();
			itemTab.transform.SetAsLastSibling();
			itemTab.SetData(child);
		}

		// The parent accordion is refreshed after a frame so the new child rows are included in
		// its size.
		this.InvokeAfterFrames(() =>
		{
			GetComponentInParent<Accordion>().Refresh();
		}, 1);
	}

	public override void Select()
	{
		base.Select();

		// Selection forces the accordion toggle on. Unselect only recolors the icon.
		element.Toggle.isOn = true;
		element.Icon.color = iconSelected;
	}

	public override void Unselect()
	{
		base.Unselect();

		element.Icon.color = iconUnselected;
	}

	protected override void SelectChild()
	{
		UINavigationChildItemTab childTab;

		if (UserTriggered)
		{
			// A user selection takes the first child tab and moves to its first panorama. A
			// selection made in code only highlights the child tab for CurrentNavigationItem,
			// without changing the panorama.
			childTab = childGroup.Tabs.OfType<UINavigationChildItemTab>().FirstOrDefault();
		}
		else
		{
			childTab = childGroup.Tabs.OfType<UINavigationChildItemTab>().FirstOrDefault(c => c.Data != null && c.Data == Controller<AppLogic>.GetInstance().CurrentNavigationItem);
		}

		if (childTab != null)
		{
			childTab.Group.SelectedItem = childTab;

			if (UserTriggered)
			{
				Controller<AppLogic>.GetInstance().CurrentPanorama = Controller<AppLogic>.GetInstance().GetPanorama(childTab.Data.GetPanoramaIds(Controller<AppLogic>.GetInstance().CurrentCourseType.Value)[0]);
			}
		}
	}

	public override void UnsetData()
	{
		base.UnsetData();

		// The accordion element is removed only after initialization; the child pool is cleared in
		// either case.
		if (Initialized)
		{
			element.Accordion.Remove(element);
		}

		pool.Clear();
	}
}
