using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a text of the texts file in the current culture, once the texts are loaded and on every
/// culture change.
/// </summary>
public abstract class I18nUILocaleBase : MonoBehaviour
{
    [SerializeField]
    private I18nReference reference = new I18nReference();

    #region Unity Callbacks

    protected virtual void Awake()
    {
        LocaleManager.GetInstance().OnCultureChanged += CultureChanged;
    }

    /// <summary>
    /// Texts loaded before this object woke are shown here, after the subclasses' Awake.
    /// </summary>
    protected virtual void Start()
    {
        Refresh();
    }

    protected virtual void OnDestroy()
    {
        var localeManager = LocaleManager.GetInstance();
        if (localeManager != null)
            localeManager.OnCultureChanged -= CultureChanged;
    }

    #endregion

    /// <summary>
    /// Shows another text id.
    /// </summary>
    public void ChangePopupId(string textId)
    {
        reference.TextId = textId;
        Refresh();
    }

    private void Refresh()
    {
        var localeManager = LocaleManager.GetInstance();
        if (localeManager.Loaded)
            CultureChanged(localeManager, localeManager.CurrentCulture);
    }

    private void CultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        SetLabel(sender.GetText(reference, currentCulture));
    }

    protected abstract void SetLabel(string text);

    protected abstract void SetText(Text textComponent, string text);
}
