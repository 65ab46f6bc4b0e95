using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What the hotspot and arrow handlers ask of the hotspot editor: the selection, and the direction
/// under the pointer.
/// </summary>
public interface IPanoramaHotspotEditor : IPanoramaEditor
{
	void Select(UIBasePanoramaItem hotspot);
	bool CompareSelection(UIBasePanoramaItem hotspot);
	void Unselect();

	Vector3 GetPosition(PointerEventData eventData);
}

public abstract partial class PanoramaHotspotEditor<T, U, V, W> where T : Loader where U : class, IPanoramaItem<W>, IEditorHotspot where V : UIHotspot<U> where W : class
{
	private partial class CacheData
	{
		public CacheData(V item)
		{
			this.item = item;

			this.Id = item.Id;
			this.Position = item.Position;
			this.EndPosition = item.EndPosition;
			this.Size = item.Size;
		}

		public void Restore()
		{
			this.item.Id = this.Id;
			this.item.Position = this.Position;
			this.item.EndPosition = this.EndPosition;
			this.item.Size = this.Size;
		}
	}

	/// <summary>
	/// Edit, view and remove show only while a hotspot is selected.
	/// </summary>
	protected virtual void Select(V hotspot)
	{
		this.selectedHotspot = hotspot;

		this.status.Text = LocaleManager.GetInstance().GetText("editor_hotspot_selected");

		this.editButton.gameObject.SetActive(true);
		this.viewButton.gameObject.SetActive(true);
		this.removeButton.gameObject.SetActive(true);
	}

	private void ViewButtonClick()
	{
		Controller<EditorAppLogic>.GetInstance().OnHotspotSelected(this.selectedHotspot.Id);
	}

	/// <summary>
	/// Places a new hotspot. As for the arrows, a zero position counts as unset: the first click
	/// places the start, the second the end, and the size slider does the rest.
	/// </summary>
	protected override void OnClick(PointerEventData eventData)
	{
		base.OnClick(eventData);

		if (this.selectedHotspot.Position == Vector3.zero)
		{
			this.selectedHotspot.Position = this.GetPosition(eventData);

			this.status.Text = LocaleManager.GetInstance().GetText("editor_hotspot_select_end_position");
		}
		else if (this.selectedHotspot.EndPosition == Vector3.zero)
		{
			this.selectedHotspot.EndPosition = this.GetPosition(eventData);

			this.status.Text = LocaleManager.GetInstance().GetText("editor_hotspot_select_size");
		}
	}
}
