/*
 * A selectable tab that registers with the nearest UITabGroup in its parents and recolors its
 * background and foreground graphics from the group's colors when selected or unselected. With an
 * id set, selecting shows and unselecting hides the screen of that id through InterfaceManager. A
 * UITabGroup in its children is driven as a nested group. It also handles being taken from and
 * returned to a pool.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class UITab : MonoBehaviour, IPointerClickHandler, IPooleableItem
{
	#region Protected Variables
	protected UITabGroup childGroup;
	#endregion Protected Variables
	
	#region Private Variables
	private UITabGroup group;
	private Selectable selectable;

	[SerializeField]
	private string id;
	[SerializeField]
	private bool startsSelected;
	[SerializeField]
	private Graphic[] background = new Graphic[0];
	[SerializeField]
	private Graphic[] foreground = new Graphic[0];
	#endregion Private Variables

	#region Public Properties
	public UITabGroup Group
	{
		get { return group; }
	}

	private Selectable Selectable
	{
		get
		{
			if (!selectable)
				selectable = GetComponent<Selectable>();

			return selectable;
		}
	}

	public string Id
	{
		get { return id; }
		set { id = value; }
	}

	public bool StartsSelected
	{
		get { return startsSelected; }
		set { startsSelected = value; }
	}

	public bool IsEnabled
	{
		get { return Selectable.interactable; }
		set { Selectable.interactable = value; }
	}

	public bool UserTriggered { get; protected set; }

	protected bool Initialized { get; private set; }
	#endregion Public Properties

	#region Private Methods
	protected virtual void Awake() { }
	
	protected virtual IEnumerator Start()
	{
		childGroup = GetComponentInChildren<UITabGroup>();
		group = GetComponentInParent<UITabGroup>();
		group.Add(this);
		// Applies the default colors and hides any linked screen before anything is selected.
		Unselect();

		// Wait until all tabs have been initialized
		yield return null;

		if (startsSelected)
			group.SelectedItem = this;
		Initialized = true;
	}
	#endregion Private Methods

	#region Public Methods
	public virtual void Select()
	{
		SetBackground(group.SelectedBackground);
		SetForeground(group.SelectedForeground);

		if (!string.IsNullOrEmpty(id))
			Controller<InterfaceManager>.GetInstance().GetScreen<UIBaseScreen>(id).Show();
		
		if (childGroup)
			SelectChild();
	}

	public virtual void Unselect()
	{
		SetBackground(group.DefaultBackground);
		SetForeground(group.DefaultForeground);

		if (!string.IsNullOrEmpty(id))
			Controller<InterfaceManager>.GetInstance().GetScreen<UIBaseScreen>(id).Hide();

		if (childGroup)
			UnselectChild();
	}

	protected virtual void SelectChild()
	{
		childGroup.SelectedIndex = 0;
	}

	protected virtual void UnselectChild()
	{
		childGroup.SelectedIndex = -1;
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (!IsEnabled)
			return;

		// UserTriggered is true only while this assignment runs, so selection listeners can tell a
		// click from a programmatic change.
		UserTriggered = true;
		group.SelectedItem = this;
		UserTriggered = false;
	}

	protected void SetBackground(Color color)
	{
		background.ForEach(g => g.color = color);
	}

	protected void SetForeground(Color color)
	{
		foreground.ForEach(g => g.color = color);
	}
	
	public virtual void OnInitialized() {}

	public virtual void OnRetrieved()
	{
		// A tab retrieved for the first time adds itself in Start, so only initialized tabs
		// re-register here, which avoids a duplicate entry.
		if (Initialized && !Group.Contains(this))
			Group.Add(this);
	}

	public virtual void OnReturned()
	{
		if (Group && Group.Contains(this))
		{
			// A returned selected tab first clears the group's selection, which unselects all
			// tabs, before it leaves the list.
			if (Group.SelectedItem == this)
				Group.SelectedIndex = -1;

			Group.Remove(this);
		}
	}
	#endregion Public Methods
}
