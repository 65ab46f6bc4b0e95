/*
 * Thin settings store over PlayerPrefs: each SetValue overload writes the key, saves PlayerPrefs
 * to disk at once, and raises OnValueChanged with the key. Bools are kept as the ints 1 or 0. Init
 * and Load report completion immediately because there is nothing to prepare.
 */
using UnityEngine;

public class SettingsController : Controller<SettingsController>
{
    #region IController Methods

    public override void Init()
    {
        InitCompleted();
    }

    public override void Load()
    {
        base.Load();
        LoadCompleted();
    }
    #endregion

    public event StateHandler OnValueChanged;

    public bool HasValue(string id)
    {
        return PlayerPrefs.HasKey(id);
    }
    public string GetValue(string id, string defaultValue)
    {
        return PlayerPrefs.GetString(id, defaultValue);
    }
    public void SetValue(string id, string value)
    {
        PlayerPrefs.SetString(id, value);
        DoSaveValue(id);
    }
    public int GetValue(string id, int defaultValue)
    {
        return PlayerPrefs.GetInt(id, defaultValue);
    }
    public void SetValue(string id, int value)
    {
        PlayerPrefs.SetInt(id, value);
        DoSaveValue(id);
    }
    public float GetValue(string id, float defaultValue)
    {
        return PlayerPrefs.GetFloat(id, defaultValue);
    }
    public void SetValue(string id, float value)
    {
        PlayerPrefs.SetFloat(id, value);
        DoSaveValue(id);
    }
    public bool GetValue(string id, bool defaultValue)
    {
        // The raw int is read only when the key exists, so an unset key returns defaultValue; any
        // stored int other than 1, including one written by the int overload, reads as false.
        return HasValue(id) ? (PlayerPrefs.GetInt(id) == 1 ? true : false) : defaultValue;
    }
    public void SetValue(string id, bool value)
    {
        PlayerPrefs.SetInt(id, value ? 1 : 0);
        DoSaveValue(id);
    }

    private void DoSaveValue(string id)
    {
        PlayerPrefs.Save();
        if (OnValueChanged != null)
            OnValueChanged(this, id);
    }

    public delegate void StateHandler(SettingsController sender, string id);
}
