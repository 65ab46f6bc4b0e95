/*
 * Abstract floor tab that, on a culture change, renames its GameObject and its label to the floor
 * title in the new culture.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIFloorTab : UIManTab<FloorData>
{

    [SerializeField]
    protected Text label;
    protected override void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
        this.name = this.Data.Title[currentCulture];
        label.text = this.name;
    }

}
