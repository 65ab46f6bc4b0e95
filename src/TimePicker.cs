/*
 * Picker for an hour and a minute, each shown as two-digit text and stepped by prev and next
 * buttons. The Hour and Minute setters pass the value through hourRange or minuteRange Limit,
 * refresh the label and raise OnValueChanged, and every button path goes through them.
 * PrevCallback and NextCallback pick the stepped value, wrapping past either end, and hand it back
 * through a setter lambda. Awake wires the buttons after base.Awake and then applies the defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimePicker : Picker
{
	#region Attributes
	readonly Range hourRange = new Range (0, 23);

	[Header ("Time Settings", order = 0)]
	[Space (order = 1)]
	[SerializeField] private int defaultHours = 12;
	[SerializeField] private int defaultMinutes = 0;
	[SerializeField] private int hourStep = 1;
	[Space]
	[SerializeField] private Text hourText;
	[SerializeField] private Button hourPrevButton;
	[SerializeField] private Button hourNextButton;

	readonly Range minuteRange = new Range (0, 59);

	[SerializeField] private int minuteStep = 5;
	[SerializeField] private Text minuteText;
	[SerializeField] private Button minutePrevButton;
	[SerializeField] private Button minuteNextButton;
	#endregion

	#region Properties
	public Text HourText {
		get {
			return hourText;
		}
		set {
			hourText = value;
		}
	}

	public Text MinuteText {
		get {
			return minuteText;
		}
		set {
			minuteText = value;
		}
	}

	public Button HourPrevButton {
		get {
			return hourPrevButton;
		}
		// Removing the listener from the old button keeps a reassignment from wiring OnHourPrev
		// twice. The value must not be null.
		set {
			if (hourPrevButton) {
				hourPrevButton.onClick.RemoveListener (OnHourPrev);
			}

			hourPrevButton = value;
			hourPrevButton.onClick.AddListener (OnHourPrev);
		}
	}

	public Button HourNextButton {
		get {
			return hourNextButton;
		}
		set {
			if (hourNextButton) {
				hourNextButton.onClick.RemoveListener (OnHourNext);
			}

			hourNextButton = value;
			hourNextButton.onClick.AddListener (OnHourNext);
		}
	}

	public Button MinutePrevButton {
		get {
			return minutePrevButton;
		}
		set {
			if (minutePrevButton) {
				minutePrevButton.onClick.RemoveListener (OnMinutePrev);
			}

			minutePrevButton = value;
			minutePrevButton.onClick.AddListener (OnMinutePrev);
		}
	}

	public Button MinuteNextButton {
		get {
			return minuteNextButton;
		}
		set {
			if (minuteNextButton) {
				minuteNextButton.onClick.RemoveListener (OnMinuteNext);
			}

			minuteNextButton = value;
			minuteNextButton.onClick.AddListener (OnMinuteNext);
		}
	}

	public int Hour {
		get {
			return hourValue;
		}
		set {
			hourValue = (int)hourRange.Limit (value);
			// Pads single digits, so 7 shows as "07" and 12 as "12".
			hourText.text = hourValue <= 9 ? "0" + hourValue : string.Empty + hourValue;
			CallValueChanged ();
		}
	}

	public int Minute {
		get {
			return minuteValue;
		}
		set {
			minuteValue = (int)minuteRange.Limit (value);
			minuteText.text = minuteValue <= 9 ? "0" + minuteValue : string.Empty + minuteValue;
			CallValueChanged ();
		}
	}

	/// <summary>
	/// Formatted like the labels, so hour 9 and minute 5 give "09:05".
	/// </summary>
	public string FormattedDate {
		get {
			return string.Format ("{0}:{1}", 
				Hour <= 9 ? "0" + Hour : string.Empty + Hour, 
				Minute <= 9 ? "0" + Minute : string.Empty + Minute);
		}
	}
	#endregion

	private int hourValue;
	private int minuteValue;

	#region Public Methods
	protected override void Awake ()
	{
		base.Awake ();

		// Required to add the listeners
		HourPrevButton = hourPrevButton;
		HourNextButton = hourNextButton;
		MinutePrevButton = minutePrevButton;
		MinuteNextButton = minuteNextButton;

		// Going through the setters makes the labels show the defaults; each assignment raises
		// OnValueChanged.
		Hour = defaultHours;
		Minute = defaultMinutes;
	}
	#endregion

	void OnHourPrev ()
	{
		PrevCallback (hourRange, Hour, hourStep, newValue => Hour = newValue);
	}

	void OnHourNext ()
	{
		NextCallback (hourRange, Hour, hourStep, newValue => Hour = newValue);
	}

	void OnMinutePrev ()
	{
		PrevCallback (minuteRange, Minute, minuteStep, newValue => Minute = newValue);
	}

	void OnMinuteNext ()
	{
		NextCallback (minuteRange, Minute, minuteStep, newValue => Minute = newValue);
	}

	void PrevCallback (Range range, int currentValue, int step, System.Action<System.Int32> callback)
	{
		// Accepts currentValue - step when it equals Min or lies in the range; otherwise it wraps
		// to Max + 1 - step. For hours with step 1, 0 gives -1, which is outside, so the result is
		// 23. For minutes with step 5, 0 gives 55.
		if (Mathf.Approximately (range.Min, currentValue - step) || range.Contains (currentValue - step, true)) {
			callback (currentValue - step);
		} else {
			callback ((int)range.Max + 1 - step);
		}
	}

	void NextCallback (Range range, int currentValue, int step, System.Action<System.Int32> callback)
	{
		// Accepts currentValue + step when it equals Max or lies in the range; otherwise it wraps
		// to Min. For minutes with step 5, 55 + 5 = 60 is past 59, so the result is 0.
		if (Mathf.Approximately (range.Max, currentValue + step) || range.Contains (currentValue + step, true)) {
			callback (currentValue + step);
		} else {
			callback ((int)range.Min);
		}
	}
}
