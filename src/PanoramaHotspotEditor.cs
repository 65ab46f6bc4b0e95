/*
 * Editor for panorama hotspots that drives selection, creation, editing and removal through its
 * buttons and size slider, and reports each change to the viewer's Communication. Adding takes two
 * steps: NewButtonClick shows the loading screen, sets waitingForEdit and asks for a hotspot, then
 * Check takes the last used pool item and starts editing it as new. StartEditing(V, bool)
 * snapshots the hotspot in cachedData before the base edit begins, and EndEditing either sends the
 * update, removes a cancelled new hotspot, or restores the snapshot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract partial class PanoramaHotspotEditor<T, U, V, W> : PanoramaEditor<T>, IPanoramaHotspotEditor where T : Loader where U : class, IPanoramaItem<W>, IEditorHotspot where V : UIHotspot<U> where W : class
{
	private partial class CacheData
	{
		public uint Id;
		public Vector3 Position;
		public Vector3 EndPosition;
		public int Size;

		private V item;
	}

	[SerializeField]
	private GameObject rotationSliderField;
	[SerializeField]
	private GameObject sizeSliderField;
	[SerializeField]
	private Button newButton;
	[SerializeField]
	private Button editButton;
	[SerializeField]
	private Button viewButton;
	[SerializeField]
	private Button removeButton;
	[SerializeField]
	private Slider rotationSlider;
	[SerializeField]
	private Slider sizeSlider;

	private V selectedHotspot;

	private CacheData cachedData;

	/// <summary>
	/// Set between a new-hotspot request and the Check call that picks it up.
	/// </summary>
	private bool waitingForEdit;

	public V SelectedHotspot
	{
		get { return this.selectedHotspot; }
	}

	public bool WaitingForEdit
	{
		get { return this.waitingForEdit; }
	}

	/// <summary>
	/// Resolved on every access from the UIPanorama screen's hotspot pool.
	/// </summary>
	public PooleableBehaviour Pool
	{
		get { return Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().HotspotPool; }
	}

	protected override void Awake()
	{
		base.Awake();

		this.newButton.onClick.AddListener(this.NewButtonClick);
		this.editButton.onClick.AddListener(this.EditButtonClick);
		this.viewButton.onClick.AddListener(this.ViewButtonClick);
		this.removeButton.onClick.AddListener(this.RemoveButtonClick);
		this.sizeSlider.onValueChanged.AddListener(this.SizeSliderClick);

		// Edit, view and remove stay hidden until something is selected, and the slider fields
		// until editing starts.
		this.editButton.gameObject.SetActive(false);
		this.viewButton.gameObject.SetActive(false);
		this.removeButton.gameObject.SetActive(false);

		this.rotationSliderField.gameObject.SetActive(false);
		this.sizeSliderField.gameObject.SetActive(false);
	}

	public void Select(UIBasePanoramaItem hotspot)
	{
		// An item that is not a V arrives as null.
		this.Select(hotspot as V);
	}

	public bool CompareSelection(UIBasePanoramaItem hotspot)
	{
		return this.selectedHotspot.Equals(hotspot);
	}

	public void Unselect()
	{
		this.selectedHotspot = null;

		this.status.Text = string.Empty;

		this.editButton.gameObject.SetActive(false);
		this.viewButton.gameObject.SetActive(false);
		this.removeButton.gameObject.SetActive(false);
	}

	public void StartEditing(V hotspot, bool isNew)
	{
		// The snapshot must exist before StartEditing(bool), which reads its Size into the slider.
		this.cachedData = new CacheData(hotspot);

		this.StartEditing(isNew);
	}

	protected override void StartEditing(bool isNew)
	{
		base.StartEditing(isNew);

		if (this.IsNew)
		{
			this.status.Text = LocaleManager.GetInstance().GetText("editor_hotspot_select_initial_position");
		}
		else
		{
			this.status.Text = LocaleManager.GetInstance().GetText("editor_hotspot_edit_position");
		}

		this.sizeSlider.value = this.cachedData.Size;

		// All action buttons hide during an edit; only the size slider field is shown.
		this.newButton.gameObject.SetActive(false);
		this.editButton.gameObject.SetActive(false);
		this.viewButton.gameObject.SetActive(false);
		this.removeButton.gameObject.SetActive(false);

		this.rotationSliderField.gameObject.SetActive(false);
		this.sizeSliderField.gameObject.SetActive(true);
	}

	protected override void EndEditing(bool save)
	{
		base.EndEditing(save);

		this.newButton.gameObject.SetActive(true);

		// On the save and new-cancel paths the loading screen stays up; only the restore path
		// hides it here, and Check hides it otherwise.
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Opaque);
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetText(LocaleManager.GetInstance().GetText("editor_busy"));

		if (save)
		{
			this.Viewer.Communication.NotifyHotspotUpdate(selectedHotspot.Data);
		}
		else
		{
			// Kept because Unselect clears selectedHotspot before the remove notice needs its
			// index.
			V cachedHotspot = this.selectedHotspot;

			if (this.IsNew)
			{
				this.Pool.Return(this.selectedHotspot);
				this.Unselect();

				this.Viewer.Communication.NotifyHotspotRemove(cachedHotspot.Data.Index);
			}
			else
			{
				this.cachedData.Restore();
				this.cachedData = null;

				this.Select(this.selectedHotspot);

				Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
			}
		}

		// Cleared on every path so the next edit starts from a fresh snapshot.
		this.cachedData = null;

		this.newButton.gameObject.SetActive(true);
		this.rotationSliderField.gameObject.SetActive(false);
		this.sizeSliderField.gameObject.SetActive(false);
	}

	public void Check()
	{
		if (this.waitingForEdit)
		{
			this.waitingForEdit = false;

			// Takes the last used pool item as the newly added hotspot; with an empty pool this is
			// null.
			this.selectedHotspot = this.Pool.GetUsedItems<V>().LastOrDefault();

			this.StartEditing(this.selectedHotspot, true);
		}

		// Hides the loading screen shown by NewButtonClick, RemoveButtonClick or EndEditing once
		// the panorama screen has finished loading.
		if (!Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().IsLoading)
		{
			Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
		}
	}

	private void NewButtonClick()
	{
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Opaque);
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetText(LocaleManager.GetInstance().GetText("editor_busy"));

		this.waitingForEdit = true;

		this.Viewer.Communication.NotifyHotspotAdd();
	}

	private void EditButtonClick()
	{
		this.StartEditing(this.selectedHotspot, false);
	}

	private void RemoveButtonClick()
	{
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Opaque);
		Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetText(LocaleManager.GetInstance().GetText("editor_busy"));

		// Captured before Unselect nulls the selection.
		V cachedHotspot = this.selectedHotspot;

		this.Unselect();

		this.Viewer.Communication.NotifyHotspotRemove(cachedHotspot.Data.Index);
	}

	private void SizeSliderClick(float value)
	{
		// Slider changes outside an edit are ignored.
		if (!this.IsEditing)
		{
			return;
		}

		// Truncates, e.g. 2.7 becomes size 2.
		this.selectedHotspot.Size = (int)value;
	}
}
