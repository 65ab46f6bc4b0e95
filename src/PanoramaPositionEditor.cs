/*
 * Editor for the panorama's start and end navigation arrows. The set buttons pick the first or
 * second used navigation item, tie its handler to Editor and start editing with index 0 or 1; the
 * rotation slider turns the arrow in steps of fraction degrees, and a click places an arrow not
 * yet placed. EndEditing saves that arrow's position as the viewer's start or end and sends both,
 * or restores rotation, position and size from cachedData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanoramaPositionEditor : PanoramaEditor<PanoramaPositionEditor>
{
	[SerializeField]
	private GameObject rotationSliderField;
	[SerializeField]
	private GameObject sizeSliderField;
	[SerializeField]
	private Button initialSetButton;
	[SerializeField]
	private Button endSetButton;
	[SerializeField]
	private Slider rotationSlider;
	[SerializeField]
	private Slider sizeSlider;
	/// <summary>
	/// Degree step of the rotation slider; 90 gives slider values 0 to 4.
	/// </summary>
	[SerializeField]
	private int fraction = 90;

	private UIPanoramaNavigationItem selectedItem;

	private NavigationPositionData cachedData;

	/// <summary>
	/// 0 for the start arrow, 1 for the end arrow, -1 when no edit is running.
	/// </summary>
	private int index = -1;

	public IPanoramaHotspotEditor Editor
	{
		get; set;
	}

	public UIPanoramaNavigationItem SelectedArrow
	{
		get { return this.selectedItem; }
	}

	protected override void Awake()
	{
		base.Awake();

		this.initialSetButton.onClick.AddListener(() =>
		{
			this.index = 0;

			this.StartEditing(this.index, true);

			this.status.Text = LocaleManager.GetInstance().GetText("editor_position_select_initial");
		});
		this.endSetButton.onClick.AddListener(() =>
		{
			this.index = 1;

			this.StartEditing(this.index, true);

			this.status.Text = LocaleManager.GetInstance().GetText("editor_position_select_end");
		});

		this.rotationSlider.minValue = 0;
		// Integer division: a fraction of 100 would give a maximum of 3.
		this.rotationSlider.maxValue = 360 / this.fraction;
		this.rotationSlider.onValueChanged.AddListener(value =>
		{
			if (!this.IsEditing)
			{
				return;
			}

			// Slider value 2 with fraction 90 sets a rotation of 180.
			this.selectedItem.Data.Rotation = (int)this.rotationSlider.value * this.fraction;
		});
		this.sizeSlider.onValueChanged.AddListener(value =>
		{
			if (!this.IsEditing)
			{
				return;
			}

			this.selectedItem.Data.Size = (int)value;
		});

		this.rotationSliderField.gameObject.SetActive(false);
		this.sizeSliderField.gameObject.SetActive(false);
	}

	protected override void OnClick(PointerEventData eventData)
	{
		base.OnClick(eventData);

		// A zero position marks an arrow not yet placed, so only the first click places it.
		if (this.selectedItem.Position == Vector3.zero)
		{
			this.selectedItem.Position = this.GetPosition(eventData);
		}
	}

	private void StartEditing(int index, bool isNew)
	{
		// The index picks from the used navigation items, so the start arrow must be the first and
		// the end arrow the second.
		UIPanoramaNavigationItem item = Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().NavigationPool.GetUsedItems<UIPanoramaNavigationItem>()[index];
		UIPanoramaNavigationItemHandler handler = item.GetOrAddComponent<UIPanoramaNavigationItemHandler>();
		handler.Editor = this.Editor;

		this.StartEditing(item, isNew);
	}

	public void StartEditing(UIPanoramaNavigationItem item, bool isNew)
	{
		this.selectedItem = item;
		this.cachedData = item.Data.Clone();

		this.StartEditing(isNew);
	}

	protected override void StartEditing(bool isNew)
	{
		base.StartEditing(isNew);

		// A stored rotation of 270 with fraction 90 puts the slider at 3.
		this.rotationSlider.value = this.cachedData.Rotation / this.fraction;
		this.sizeSlider.value = this.cachedData.Size;

		this.rotationSliderField.gameObject.SetActive(true);
		this.sizeSliderField.gameObject.SetActive(false);
	}

	protected override void EndEditing(bool save)
	{
		base.EndEditing(save);

		if (save)
		{
			switch (this.index)
			{
				case 0:
					this.Viewer.StartPosition = this.selectedItem.Position;
					break;

				case 1:
					this.Viewer.EndPosition = this.selectedItem.Position;
					break;
			}

			// Both positions are sent together, even though only one changed.
			this.Viewer.Communication.NotifySetPositions(this.Viewer.StartPositionData, this.Viewer.EndPositionData);
		}
		else
		{
			// The rotation slider writes the arrow's data directly, so its turn is put back too.
			this.selectedItem.Data.Rotation = this.cachedData.Rotation;

			switch (this.index)
			{
				case 0:
					this.Viewer.StartPosition = this.cachedData.Position;
					this.Viewer.StartPositionSize = this.cachedData.Size;
					break;

				case 1:
					this.Viewer.EndPosition = this.cachedData.Position;
					this.Viewer.EndPositionSize = this.cachedData.Size;
					break;
			}
		}

		// Clearing the state leaves the editor ready for the next set button.
		this.index = -1;

		this.selectedItem = null;

		this.cachedData = null;

		this.rotationSliderField.gameObject.SetActive(false);
		this.sizeSliderField.gameObject.SetActive(false);
	}
}
