/*
 * Base for a pagination button whose label is chosen by its item type; subclasses supply the label
 * texts of the non-number types.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public abstract class UIPaginationItem : UITab
{
	#region Protected Variables
	[SerializeField]
	protected int index;
	[SerializeField]
	protected UIPagination.ItemType type;
	#endregion Protected Variables

	#region Private Variables
	[SerializeField]
	private Text label;
	#endregion Private Variables

	#region Public Properties

	/// <summary>
	/// Setting the index doesn't refresh the label, so AppendItem sets Index before Type, whose
	/// setter calls SetData.
	/// </summary>
	public int Index
	{
		get { return index; }
		set
		{
			index = value;
		}
	}

	public UIPagination.ItemType Type
	{
		get { return type; }
		set { type = value;
			SetData();
		}
	}

	public Text Label
	{
		get { return label; }
		set { label = value; }
	}
	#endregion Public Properties

	#region Private Properties
	private string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}
	#endregion Private Properties

	#region Protected Properties
	protected abstract string StartText { get; }
	protected abstract string EndText { get; }
	protected abstract string PreviousText { get; }
	protected abstract string NextText { get; }
	protected abstract string EllipseText { get; }
	#endregion Protected Properties

	#region Private Methods
	protected virtual void SetData()
	{
		switch (Type)
		{
			case UIPagination.ItemType.Start:
				Text = StartText;
				break;
			case UIPagination.ItemType.End:
				Text = EndText;
				break;
			case UIPagination.ItemType.Previous:
				Text = PreviousText;
				break;
			case UIPagination.ItemType.Next:
				Text = NextText;
				break;
			case UIPagination.ItemType.Ellipse:
				Text = EllipseText;
				break;
			case UIPagination.ItemType.Number:
				// Pages are labeled from 1, so index 0 shows "1".
				Text = (Index + 1).ToString();
				break;
		}
		// Ellipsis items are made non-interactable, so UITab ignores clicks on them; every other
		// type is re-enabled, which matters when a pooled item changes type.
		IsEnabled = Type != UIPagination.ItemType.Ellipse;
	}
	#endregion Private Methods
}
