/*
 * Screen that renders a Data object of type T through the abstract UpdateData(CultureInfo). It
 * redraws whenever Data is assigned and, while shown, whenever the LocaleManager reports a culture
 * change. It subscribes only between ShowStarted and HideStarted, so a culture change made while
 * hidden takes effect only on the next Data assignment.
 */
using System.Globalization;

public abstract class UILocalizableScreen<T> : UIBaseScreen where T : class
{
    private T data;

    #region Properties
    public T Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            // Redraws even when value is null, so overrides must handle a null Data.
            UpdateData();
        }
    }
    #endregion

    #region Public Methods
    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);
        DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged += OnCultureChanged;
    }

    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);
        DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged -= OnCultureChanged;
    }

    private void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        if (Data != null)
        {
            UpdateData();
        }
    }

    #endregion

    protected abstract void UpdateData(CultureInfo cultureInfo);

    protected void UpdateData()
    {
        UpdateData(DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture);
    }   
}
