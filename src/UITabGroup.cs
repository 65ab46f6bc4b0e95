/*
 * Holds the tabs registered under it and a single selected tab. On a change it unselects the old
 * tab, selects the new one and raises OnSelectionChanged. Index-based access follows the tabs'
 * order in the hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITabGroup : MonoBehaviour
{
	#region Public Delegates
	public delegate void SelectionHandler(UITabGroup sender, UITab tab);
	#endregion Public Delegates

	[SerializeField]
	private Color defaultBackground;
	[SerializeField]
	private Color selectedBackground;
	[SerializeField]
	private Color defaultForeground;
    [SerializeField]
    private Color selectedForeground;

	private UITab selectedItem;
	private List<UITab> tabs = new List<UITab>();

	#region Public Events
	public event SelectionHandler OnSelectionChanged;
	#endregion Public Events

	#region Public Properties
	public List<UITab> Tabs
	{
		get { return tabs; }
	}

	public Color DefaultBackground
    {
        get { return defaultBackground; }
        set { defaultBackground = value; }
    }

	public Color SelectedBackground
    {
        get { return selectedBackground; }
        set { selectedBackground = value; }
    }

	public Color DefaultForeground
    {
        get { return defaultForeground; }
        set { defaultForeground = value; }
    }

	public Color SelectedForeground
    {
        get { return selectedForeground; }
        set { selectedForeground = value; }
    }

	public int SelectedIndex
	{
		get
		{
			// The list is re-sorted by sibling index on every read, so indexes match the current
			// hierarchy order even after pooled items move.
			tabs = tabs.OrderBy(t => t.transform.GetSiblingIndex()).ToList();
			return tabs.IndexOf(selectedItem);
		}
		set
		{
			if (SelectedIndex == value)
				return;

			UITab tab = (value >= 0 ? tabs[value] : null);

			// A negative index unselects every tab, not only the current one, and then clears the
			// selection.
			if (tab == null)
				tabs.ForEach(t => t.Unselect());

			SelectedItem = tab;
		}
	}

	public UITab SelectedItem
	{
		get { return selectedItem; }
		set
		{
			if (selectedItem == value)
				return;

			UITab parent = GetComponentInParent<UITab>();

			// For a group nested under a tab, choosing an item first selects that parent tab in
			// its own group, so selecting in a nested group also opens its parent.
			if (parent && value)
				parent.Group.SelectedItem = parent;

			if (selectedItem != null && selectedItem != value)
				selectedItem.Unselect();

			// Selecting the parent may already have made value the selection through its nested
			// group, in which case nothing more is done.
			if (selectedItem == value)
				return;

			selectedItem = value;

			if (selectedItem)
				selectedItem.Select();

			if (OnSelectionChanged != null)
				OnSelectionChanged(this, selectedItem);
		}
	}
	#endregion Public Properties

	#region Public Methods

	public void Add(UITab tab)
	{
		tabs.Add(tab);
	}

	public bool Contains(UITab tab)
	{
		return tabs.Contains(tab);
	}

	public void Remove(UITab tab)
	{
		tabs.Remove(tab);
	}
	#endregion Public Methods
}
