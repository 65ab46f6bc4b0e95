/*
 * A banner that slides in showing the current navigation item's parent title and its own title,
 * then hides itself after duration seconds. The labels are refilled on every culture change while
 * the banner is shown. The slide starts twice the content height away, measured after a forced
 * layout rebuild so the size of the new text is used.
 */
using System.Collections;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;

public class UIBanner : UIBaseScreen
{
    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text subtitleLabel;

    [SerializeField]
    private float duration;

    private void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        titleLabel.text = Controller<AppLogic>.GetInstance().CurrentNavigationItem.Parent.Title[currentCulture];
        subtitleLabel.text = Controller<AppLogic>.GetInstance().CurrentNavigationItem.Title[currentCulture];
        // Hides the parent-title line when it matches the item's title, so a child named like its
        // parent shows one line.
        titleLabel.gameObject.SetActive(!titleLabel.text.Equals(subtitleLabel.text));
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        // Subscribed once, though the banner may be shown again while it shows.
        DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged -= OnCultureChanged;
        DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged += OnCultureChanged;

        // Cancels the countdown from an earlier show, so a repeated show doesn't hide the banner
        // early.
        StopCoroutine("Wait");
        OnCultureChanged(DataLoader<LocaleManager, LocaleData>.GetInstance(), DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture);

        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
        var offset = content.sizeDelta.y * 2;
        Window.Target.RectTransform.SetAnchoredPositionY(offset);
        var slideEffect = Window.GetEffect<UIWindowPositionSlideEffect>();
        slideEffect.StartOffset = offset;
    }

    protected override void ShowCompleted(UIWindow sender)
    {
        base.ShowCompleted(sender);

        // StartCoroutine fails on an inactive object, so the check comes first. The countdown
        // starts only after the slide-in has finished.
        if (this.gameObject.activeInHierarchy)
            StartCoroutine("Wait");
    }

    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);

        DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged -= OnCultureChanged;

        StopCoroutine("Wait");
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(duration);
        Hide();
    }
}
