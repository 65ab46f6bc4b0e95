/*
 * Panorama control button. Holding a rotate or zoom button changes the panorama input controller's
 * targets by one unit on every frame while it is pressed. Previous and Next buttons act on click
 * through the pano navigator. Non-interactable buttons ignore presses and clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UIPanoramaButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	public enum ButtonType
	{
		Previous,
		Next,
		Left,
		Right,
		Up,
		Down,
		ZoomOut,
		ZoomIn,
		Toggle
	}

	[SerializeField]
	private ButtonType type = ButtonType.Previous;

	protected Button button;
	private PanoramaInputController inputController;
	/// <summary>
	/// Set while the pointer is held down on this button; Update reads it every frame.
	/// </summary>
	private bool isDown = false;

	protected virtual void Awake()
	{
		button = GetComponent<Button>();
	}

	private void OnEnable()
	{
		// Clears the pressed state when the object is re-enabled, so a press interrupted by
		// disabling does not keep moving the view.
		isDown = false;
	}

	private void Start()
	{
		// The controller is resolved in Start, so Update depends on the panorama screen already
		// being registered.
		inputController = Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().InputController;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (button.interactable == false)
		{
			return;
		}

		isDown = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (button.interactable == false)
		{
			return;
		}

		isDown = false;
	}

	private void Update()
	{
		if (isDown == false)
		{
			return;
		}

		// Left and Up decrease the rotation targets, and ZoomIn decreases ZoomTarget. Previous,
		// Next and Toggle do nothing here.
		switch (type)
		{
			case ButtonType.Left:
				inputController.RotationTargetY--;
				break;
			case ButtonType.Right:
				inputController.RotationTargetY++;
				break;
			case ButtonType.Up:
				inputController.RotationTargetX--;
				break;
			case ButtonType.Down:
				inputController.RotationTargetX++;
				break;
			case ButtonType.ZoomOut:
				inputController.ZoomTarget++;
				break;
			case ButtonType.ZoomIn:
				inputController.ZoomTarget--;
				break;
		}
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (button.interactable == false)
		{
			return;
		}

		// Only Previous and Next act on click; the other types act while held, and Toggle is
		// handled by the subclass.
		switch (type)
		{
			case ButtonType.Previous:
				Controller<InterfaceManager>.GetInstance().GetScreen<UIPanoNavigator>().Previous();
				break;
			case ButtonType.Next:
				Controller<InterfaceManager>.GetInstance().GetScreen<UIPanoNavigator>().Next();
				break;
		}
	}
}
