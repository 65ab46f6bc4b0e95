/*
 * Binds a Toggle's on state to a bool setting stored as 1 or 0; Start applies the stored state or
 * defaultValue, then saves and relays each change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class UIToggleSetting : UIBaseSetting
{
    private Toggle toggle;

    #region Unity Callbacks

    protected override void Awake()
    {
        base.Awake();
        toggle = GetComponent<Toggle>();
    }

    protected override void Start()
    {
        base.Start();

        // Set before the listener exists, so applying the stored state is not written back.
        toggle.isOn = GetValue(defaultValue);
        toggle.onValueChanged.AddListener(delegate (bool value)
        {
            SetValue(value);
            if (OnValueChanged != null)
                OnValueChanged(value);
        });

        // Early subscribers receive the initial state once here.
        if (OnValueChanged != null)
            OnValueChanged(toggle.isOn);
    }

    #endregion Unity Callbacks
    #region Properties

    [SerializeField]
    private bool defaultValue;
    public bool DefaultValue { get { return defaultValue; } set { defaultValue = value; } }

    public bool Value { get { return toggle.isOn; } set { toggle.isOn = value; } }

    #endregion Properties

    #region Events

    public event ValueHandler OnValueChanged;

    #endregion Events

    #region Delegates

    public delegate void ValueHandler(bool value);

    #endregion Delegates

}
