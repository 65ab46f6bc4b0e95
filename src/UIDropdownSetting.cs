/*
 * Binds a Dropdown's selected index to an int setting: Start shows the stored index or
 * defaultValue, then saves each change and passes it on through OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class UIDropdownSetting : UIBaseSetting
{
    private Dropdown dropdown;

    #region Unity Callbacks

    protected override void Awake()
    {
        base.Awake();
        dropdown = GetComponent<Dropdown>();
    }

    protected override void Start()
    {
        base.Start();

        // Applied before the listener is added, so showing the loaded value neither saves it nor
        // fires the listener.
        dropdown.value = GetValue(defaultValue);
        dropdown.onValueChanged.AddListener(delegate (int value)
        {
            SetValue(value);
            if (OnValueChanged != null)
                OnValueChanged(value);
        });

        // One initial notification with the loaded index, reaching only handlers added before
        // Start.
        if (OnValueChanged != null)
            OnValueChanged(dropdown.value);
    }
    #endregion Unity Callbacks
    #region Properties

    [SerializeField]
    private int defaultValue;
    public int DefaultValue { get { return defaultValue; } set { defaultValue = value; } }

    public int Value { get { return dropdown.value; } set { dropdown.value = value; } }

    #endregion Properties

    #region Events

    public event ValueHandler OnValueChanged;

    #endregion Events

    #region Delegates

    public delegate void ValueHandler(int value);

    #endregion Delegates
}
