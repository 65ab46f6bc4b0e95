/*
 * Pooled button for one thematic route. It shows the route's localized title and colors its
 * background from the route's HTML color string. Its ItemsContainer is where UINavigation
 * reparents the item list. Clicking it sets the route on the navigation screen and then shows the
 * route through AppLogic.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Calsazo.Media.Element;
using UnityEngine.EventSystems;

public class UIRouteButton : MonoBehaviour, IData<ThematicRouteData>, IPooleableItem, IPointerClickHandler
{
	public ThematicRouteData Data
	{
		get
		{
			return data;
		}
	}

	public RectTransform ItemsContainer
	{
		get
		{
			return itemsContainer;
		}
	}

	private ThematicRouteData data;

	[SerializeField]
	private RawImage rawImage = null;
	[SerializeField]
	private Text titleLabel = null;
	[SerializeField]
	private Graphic background = null;
	[SerializeField]
	private RectTransform itemsContainer = null;

	private Calsazo.Media.Element.Image image;

	/// <summary>
	/// The culture subscription lasts from Start to OnDestroy, across pool reuse.
	/// </summary>
	private void Start()
	{
		DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged += OnCultureChanged;
	}

	private void OnDestroy()
	{
		var localeManager = DataLoader<LocaleManager, LocaleData>.GetInstance();
		// The locale manager may no longer exist during teardown, so the handler is removed only
		// when it does.
		if (localeManager != null)
			localeManager.OnCultureChanged -= OnCultureChanged;
	}

	private void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
	{
		titleLabel.text = this.data.Title[currentCulture];
	}

	public bool CompareData(ThematicRouteData data)
	{
		return this.data.Equals(data);
	}

	public void SetData(ThematicRouteData data)
	{
		this.data = data;

		// The object name always uses the "es" title, whatever the current culture is.
		gameObject.name = "[ " + data.Title["es"] + " ] Route Button";

		OnCultureChanged(DataLoader<LocaleManager, LocaleData>.GetInstance(), DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture);

		Color color;
		// Only the RGB channels come from the parsed color; the background keeps its existing
		// alpha.
		ColorUtility.TryParseHtmlString(data.Color, out color);
		background.color = new Color(color.r, color.g, color.b, background.color.a);
	}

	public void UnsetData()
	{
		if (image != null)
		{
			image.Unload();

			image = null;
		}
	}

	public void OnInitialized()
	{
	}

	public void OnRetrieved()
	{
	}

	/// <summary>
	/// Returning the button to the pool releases any loaded image through UnsetData.
	/// </summary>
	public void OnReturned()
	{
		UnsetData();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// The route is set on the navigation screen before the route is shown, which moves the
		// item list under this button.
		Controller<InterfaceManager>.GetInstance().GetScreen<UINavigation>().SetThematicRoute(Data);
		Controller<AppLogic>.GetInstance().ThematicRoute.Show(Data);
	}
}
