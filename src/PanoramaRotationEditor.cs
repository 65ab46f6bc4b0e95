/*
 * Editor for the panorama's start and end view rotations: preview buttons move the viewer to a
 * stored rotation and zoom, set buttons begin an edit with index 0 or 1, and a saved edit stores
 * the viewer's current rotation in that slot and sends both.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanoramaRotationEditor : PanoramaEditor<PanoramaRotationEditor>
{
	[SerializeField]
	private Button initialPreviewButton;
	[SerializeField]
	private Button initialSetButton;
	[SerializeField]
	private Button endPreviewButton;
	[SerializeField]
	private Button endSetButton;

	/// <summary>
	/// 0 for start, 1 for end, -1 when idle; a cancelled edit changes nothing here besides
	/// resetting it.
	/// </summary>
	private int index = -1;

	protected override void Awake()
	{
		base.Awake();

		this.initialPreviewButton.onClick.AddListener(() =>
		{
			this.Viewer.SetRotation(this.Viewer.StartRotation, this.Viewer.StartRotationZoom);
		});

		this.initialSetButton.onClick.AddListener(() =>
		{
			this.index = 0;

			this.StartEditing(true);

			this.status.Text = LocaleManager.GetInstance().GetText("editor_rotation_select_initial");
		});

		this.endPreviewButton.onClick.AddListener(() =>
		{
			this.Viewer.SetRotation(this.Viewer.EndRotation, this.Viewer.EndRotationZoom);
		});

		this.endSetButton.onClick.AddListener(() =>
		{
			this.index = 1;

			this.StartEditing(true);

			this.status.Text = LocaleManager.GetInstance().GetText("editor_rotation_select_end");
		});
	}

	protected override void EndEditing(bool save)
	{
		base.EndEditing(save);

		if (save)
		{
			switch (this.index)
			{
				case 0:
					this.Viewer.StartRotation = this.Viewer.CurrentRotation;
					break;

				case 1:
					this.Viewer.EndRotation = this.Viewer.CurrentRotation;
					break;
			}

			this.Viewer.Communication.NotifySetRotations(this.Viewer.StartRotationData, this.Viewer.EndRotationData);
		}

		this.index = -1;
	}
}
