/*
 * Base for modal pickers on a UIAnimatedWindow. The submit and cancel buttons, and a background
 * click when Cancelable is set, all hide the window first and then raise OnSubmit or OnCancel.
 * Awake runs the Background setter so that the background image's UIForwardEvents component
 * registers this object for PointerClick. Subclasses call CallValueChanged; each Call method skips
 * an event that has no subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UIAnimatedWindow))]
public class Picker : MonoBehaviour, IPointerClickHandler
{
	#region Events
	public delegate void ValueHandler (Picker sender);
	public delegate void SubmitHandler (Picker sender);
	public delegate void CancelHandler (Picker sender);

	public event ValueHandler OnValueChanged;
	public event SubmitHandler OnSubmit;
	public event CancelHandler OnCancel;
	#endregion

	private UIAnimatedWindow window;

	#region Attributes
	[SerializeField] private Image background;
	[SerializeField] private Text titleLabel;
	[SerializeField] protected Button submitButton;
	[SerializeField] protected Button cancelButton;

	[Header ("Settings", order = 0)]
	[Space (order = 1)]
	[SerializeField] private bool cancelable = false;
	#endregion

	public UIAnimatedWindow Window {
		get {
			return window;
		}
	}

	#region Properties
	public Image Background {
		get {
			return background;
		}
		// Detaches this object from the old background's forwarding component and destroys it,
		// then wires the new one. The value must not be null, because its component is fetched
		// right away.
		set {
			if (forwardEvents) {
				forwardEvents.RemoveTrigger (gameObject, EventTriggerType.PointerClick);
				Destroy (forwardEvents);
			}

			background = value;

			forwardEvents = background.GetOrAddComponent<UIForwardEvents> ();
			forwardEvents.AddTrigger (gameObject, EventTriggerType.PointerClick);
		}
	}

	public Text TitleLabel {
		get {
			return titleLabel;
		}
		set {
			titleLabel = value;
		}
	}

	public string Title {
		get {
			return titleLabel.text;
		}
		set {
			titleLabel.text = value;
		}
	}

	public bool Cancelable {
		get {
			return cancelable;
		}
		set {
			cancelable = value;
		}
	}
	#endregion

	private UIForwardEvents forwardEvents;

	#region Public Methods
	/// <summary>
	/// Overrides must call base.Awake, as TimePicker does; otherwise window stays null and the
	/// buttons stay unwired.
	/// </summary>
	protected virtual void Awake ()
	{
		Background = background;
		window = GetComponent<UIAnimatedWindow> ();
		submitButton.onClick.AddListener (DoSubmit);
		cancelButton.onClick.AddListener (DoCancel);
	}

	void DoSubmit ()
	{
		Hide ();
		CallSubmit ();
	}

	void DoCancel ()
	{
		Hide ();
		CallCancel ();
	}

	public virtual void OnPointerClick (PointerEventData eventData)
	{
		// Only a press that began on the background image itself cancels, so clicks on the panel's
		// content have a different pointerPress and are ignored.
		if (Cancelable && eventData.pointerPress.Equals (background.gameObject)) {
			Hide ();
			CallCancel ();
		}
	}

	public virtual void Show ()
	{
		window.Show ();
	}

	public virtual void Hide ()
	{
		window.Hide ();
	}
	#endregion

	protected void CallValueChanged ()
	{
		if (OnValueChanged != null) {
			OnValueChanged (this);
		}
	}

	protected void CallSubmit ()
	{
		if (OnSubmit != null) {
			OnSubmit (this);
		}
	}

	protected void CallCancel ()
	{
		if (OnCancel != null) {
			OnCancel (this);
		}
	}
}
