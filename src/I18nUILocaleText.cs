/*
 * Localized label for the sibling Text; during play SetLabel goes through the overridable Set, so
 * subclasses can animate the change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class I18nUILocaleText : I18nUILocaleBase
{
    protected Text text;
    #region Unity Callbacks
    protected override void Awake()
    {
        base.Awake();
        text = GetComponent<Text>();
    }
    #endregion

    protected override void SetLabel(string text)
    {
        // Outside play mode the cached field may be unset, so the Text is fetched directly.
        if (!Application.isPlaying)
        {
            SetText(GetComponent<Text>(), text);
        }
        else
        {
            Set(text);
        }
    }
    protected virtual void Set(string text)
    {
        SetText(this.text, text);
    }
    protected override void SetText(Text textComponent, string text)
    {
        textComponent.text = text;
    }
}
