/*
 * Base for UI widgets tied to one stored setting: the serialized Id is the key, and the protected
 * typed Get and Set helpers pass it with a default or value to SettingsController, which keeps it
 * in PlayerPrefs. Awake and Start are empty virtual hooks for subclasses.
 */
using UnityEngine;

public abstract class UIBaseSetting : MonoBehaviour
{
    private SettingsController controller;

    #region Properties

    protected SettingsController Controller
    {
        get
        {
            // Fetched lazily and cached; Unity's object bool test also refetches it once the
            // cached controller has been destroyed.
            if (!controller)
                controller = SettingsController.GetInstance();
            return controller;
        }
    }

    [SerializeField]
    private string id;
    public string Id { get { return id; } set { id = value; } }
    #endregion

    #region Unity Callbacks

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {

    }
    #endregion Unity Callbacks
    #region Properties Methods

    protected string GetValue(string defaultValue)
    {
        return Controller.GetValue(id, defaultValue);
    }
    protected void SetValue(string value)
    {
        Controller.SetValue(id, value);
    }
    protected int GetValue(int defaultValue)
    {
        return Controller.GetValue(id, defaultValue);
    }
    protected void SetValue(int value)
    {
        Controller.SetValue(id, value);
    }
    protected float GetValue(float defaultValue)
    {
        return Controller.GetValue(id, defaultValue);
    }
    protected void SetValue(float value)
    {
        Controller.SetValue(id, value);
    }
    protected bool GetValue(bool defaultValue)
    {
        // A key written through the int setter reads as true here only if it holds 1.
        return Controller.GetValue(id, defaultValue);
    }
    protected void SetValue(bool value)
    {
        Controller.SetValue(id, value);
    }

    #endregion Properties Methods
}
