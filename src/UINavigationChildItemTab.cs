/*
 * Child row of a navigation item tab. Hidden children collapse to zero padding and zero height.
 * Only a selection the user made moves the app to the child's first panorama for the current
 * course type.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class UINavigationChildItemTab : UINavigationItemBaseTab<NavigationChildItemData>
{
	[SerializeField]
	private Graphic line = null;

	private LayoutGroup layoutGroup;
	private RectOffset rectOffset;
	private LayoutElement layoutElement;

	protected override void Awake()
	{
		base.Awake();

		layoutGroup = GetComponent<LayoutGroup>();
		// The padding is copied into a new RectOffset so that SetData can swap in zero padding and
		// still restore the original values.
		rectOffset = new RectOffset(layoutGroup.padding.left, layoutGroup.padding.right, layoutGroup.padding.top, layoutGroup.padding.bottom);
		layoutElement = GetComponent<LayoutElement>();
	}

	protected override void OnSelected()
	{
		// Selections made in code, such as those from panorama changes, return here without
		// changing the panorama.
		if (UserTriggered == false)
		{
			return;
		}

		// Uses the first panorama id for the current course type, so each child needs at least one
		// id.
		Controller<AppLogic>.GetInstance().CurrentPanorama = Controller<AppLogic>.GetInstance().GetPanorama(Data.GetPanoramaIds(Controller<AppLogic>.GetInstance().CurrentCourseType.Value)[0]);
	}

	public override void SetData(NavigationChildItemData data)
	{
		base.SetData(data);

		layoutGroup.padding = data.Visible ? rectOffset : new RectOffset(0, 0, 0, 0);

		// -1 leaves the height to the layout, while 0 collapses a hidden row.
		layoutElement.preferredHeight = data.Visible ? -1 : 0;
	}
}
