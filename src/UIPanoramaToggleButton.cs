/*
 * Toggle variant of the panorama button that flips hotspot visibility on click and tints its
 * graphic to show the state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPanoramaToggleButton : UIPanoramaButton
{
	private Color defaultColor;

	protected override void Awake()
	{
		base.Awake();

		// The starting color is cached so it can be restored when hotspots are visible again.
		defaultColor = button.targetGraphic.color;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (button.interactable == false)
		{
			return;
		}

		// The base click switch is not called, so the button's type has no effect on click. The
		// graphic is the default color while hotspots are visible and white while they are hidden.
		Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().HotspotsVisible = !Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().HotspotsVisible;
		button.targetGraphic.color = Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().HotspotsVisible ? defaultColor : Color.white;
	}
}
