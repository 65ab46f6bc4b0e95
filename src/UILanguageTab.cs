/*
 * A language tab for one culture that shows its two-letter code uppercased when the culture
 * changes. Its background alpha is 1 when selected and 0 otherwise. Selecting it makes its culture
 * current in the locale loader.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UILanguageTab : UIManTab<CultureInfo>
{
    /*----------*
     * Inspector
     *----------*/
    [SerializeField]
    private Graphic backgroundTarget;

    [SerializeField]
    private Text label;

    /**
     * Public methods
     **/

    public override void SetData(CultureInfo data)
	{
		base.SetData(data);
	}

    protected override void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        label.text = Data.TwoLetterISOLanguageName.ToUpper();
    }

    public override void Select()
    {
        base.Select();

        backgroundTarget.ChangeAlpha(1f);
    }

    public override void Unselect()
    {
        base.Unselect();
        backgroundTarget.ChangeAlpha(0f);
    }

    protected override void OnSelected()
    {
        DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture = Data;
    }
}
