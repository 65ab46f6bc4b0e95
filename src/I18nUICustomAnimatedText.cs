/*
 * Shows a localized string passed to Init on the sibling Text, fading to the matching text
 * whenever LocaleManager raises a culture change.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class I18nUICustomAnimatedText : MonoBehaviour
{
    private I18nBaseString i18nString;
    private UITextFader fader;

    private void Awake()
    {
        var text = GetComponent<Text>();

        fader = new UITextFader(text);
        LocaleManager.GetInstance().OnCultureChanged += new LocaleManager.CultureHandler(CultureChanged);
    }

    private void OnDestroy()
    {
        var localeManager = LocaleManager.GetInstance();
        // The manager may already be destroyed when this object is, hence the null check before
        // unsubscribing.
        if (localeManager != null)
            localeManager.OnCultureChanged -= CultureChanged;
    }

    public void Init(I18nBaseString i18nString)
    {
        this.i18nString = i18nString;
        fader.Init(i18nString[LocaleManager.GetInstance().CurrentCulture]);
    }

    private void CultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        // Culture changes that arrive before Init are ignored.
        if (i18nString != null)
            fader.Text = i18nString[currentCulture];
    }
}
