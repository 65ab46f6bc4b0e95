/*
 * Binds a Slider's value to a float setting: Start sets it from storage or defaultValue, then each
 * change is saved and raised through OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class UISliderSetting : UIBaseSetting
{
    private Slider slider;

    #region Unity Callbacks

    protected override void Awake()
    {
        base.Awake();
        slider = GetComponent<Slider>();
    }

    protected override void Start()
    {
        base.Start();
        slider.value = GetValue(defaultValue);
        // Added after the initial value is set, so loading does not trigger a save; dragging saves
        // on every value change.
        slider.onValueChanged.AddListener(delegate (float value)
        {
            SetValue(value);
            if (OnValueChanged != null)
                OnValueChanged(value);
        });

        // Reports the loaded value once to early subscribers.
        if (OnValueChanged != null)
            OnValueChanged(slider.value);
    }
    #endregion Unity Callbacks

    #region Properties

    [SerializeField]
    private float defaultValue;
    public float DefaultValue { get { return defaultValue; } set { defaultValue = value; } }

    public float Value { get { return slider.value; } set { slider.value = value; } }
    #endregion Properties

    #region Events

    public event ValueHandler OnValueChanged;

    #endregion Events

    #region Delegates

    public delegate void ValueHandler(float value);

    #endregion Delegates
}
