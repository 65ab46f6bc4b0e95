/*
 * Shared tab base: on a culture change it sets both the GameObject name and the label to the
 * localized title.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINavigationItemBaseTab<T> : UIManTab<T> where T : NodeData
{
	[SerializeField]
	private Text label = null;

	protected override void OnCultureChanged(LocaleManager sender, System.Globalization.CultureInfo currentCulture)
	{
		name = Data.Title[currentCulture];
		label.text = name;
	}

	/// <summary>
	/// Empty override, so selecting a tab of this base type does nothing.
	/// </summary>
	protected override void OnSelected()
	{
	}
}
