/*
 * Binds an InputField's text to a string setting; Start fills it from the stored value or
 * defaultValue, and each edit is then saved and relayed by OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class UIInputFieldSetting : UIBaseSetting
{
    private InputField inputField;

    #region Unity Callbacks

    protected override void Awake()
    {
        base.Awake();
        inputField = GetComponent<InputField>();
    }

    protected override void Start()
    {
        base.Start();
        inputField.text = GetValue(defaultValue);
        // onValueChanged fires on every text change, so each character typed saves PlayerPrefs and
        // raises the event.
        inputField.onValueChanged.AddListener(delegate (string value)
        {
            SetValue(value);
            if (OnValueChanged != null)
                OnValueChanged(value);
        });

        // Handlers added before Start also get the loaded text once.
        if (OnValueChanged != null)
            OnValueChanged(inputField.text);
    }
    #endregion Unity Callbacks

    #region Properties

    [SerializeField]
    private string defaultValue;
    public string DefaultValue { get { return defaultValue; } set { defaultValue = value; } }

    public string Value { get { return inputField.text; } set { inputField.text = value; } }

    #endregion Properties

    #region Events

    public event ValueHandler OnValueChanged;

    #endregion Events

    #region Delegates

    public delegate void ValueHandler(string value);

    #endregion Delegates
}
