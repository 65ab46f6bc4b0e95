/*
 * Builds and maintains the navigation panel: a pooled list of navigation item tabs for the current
 * course and a pooled list of thematic route buttons. Each time the window starts showing, it
 * subscribes to font, culture, panorama and navigation events, rebuilds both pools, and places the
 * item list either in its default container or under the selected route's button. It removes those
 * subscriptions when hiding begins. Panorama and navigation changes from AppLogic are mapped back
 * onto tab selection, and accordion refreshes wait a few frames so layout has settled before sizes
 * are measured.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UINavigation : UIToggleScreen
{
	[SerializeField]
	private RectTransform lineImage = null;
	[SerializeField]
	private Button freeCourseButton = null;
	[SerializeField]
	private GameObject tematicRouteContainer = null;
	[SerializeField]
	private Image tematicRouteBackground = null;
	[SerializeField]
	private Text tematicRouteText = null;
	[SerializeField]
	private RectTransform defaultItemsContainer = null;
	[SerializeField]
	private PooleableBehaviour itemsPool = null;
	[SerializeField]
	private UITabGroup itemsGroup = null;
	[SerializeField]
	private Accordion itemsAccordion = null;
	[SerializeField]
	private Accordion routesAccordion = null;
	[SerializeField]
	private AccordionElement routesAccordionElement = null;
	[SerializeField]
	private PooleableBehaviour routesPool = null;
	[SerializeField]
	private RectTransform wrapperTransform = null;
	[SerializeField]
	private ContentSizeFitter contentSizeFitter = null;
	[SerializeField]
	private GameObject optionsMenuGO = null;
	[SerializeField]
	private PanoramaInputController panoramaController;
	[SerializeField]
	private VerticalLayoutGroup itemsVertivalLayoutGroup = null;
	[SerializeField]
	private ScrollRect scrollRect;
	/// <summary>
	/// Route whose button currently hosts the item list; null means the list sits in
	/// defaultItemsContainer.
	/// </summary>
	private ThematicRouteData currentThematicRoute = null;
	private float initialLineOffset;

	protected override void Awake()
	{
		base.Awake();

		// The line's bottom offset is kept as a magnitude so it can later be applied with either
		// sign. For example, an offsetMin.y of -20 stores 20, so later SetOffsetMinY calls choose
		// between 20 and -20.
		initialLineOffset = Mathf.Abs(lineImage.offsetMin.y);

		// When a route is active, the routes accordion element is collapsed and the free course is
		// shown. Panorama input is re-enabled in either case.
		freeCourseButton.onClick.AddListener(() =>
		{
			if (Controller<AppLogic>.GetInstance().CurrentRoute != null)
			{
				routesAccordionElement.IsOn = false;

				Controller<AppLogic>.GetInstance().FreeCourse.Show();
			}
			this.panoramaController.IsEnabled = true;
		});

		RestoreItemsPosition();
	}

	protected override void Start()
	{
		base.Start();
		// This handler stays subscribed for the object's lifetime, unlike the ones added in
		// ShowStarted. It only schedules a routes accordion refresh through AppLogic.Invoke with a
		// delay argument of 1.
		Controller<AppLogic>.GetInstance().OnNavigationItemChanged += UINavigation_OnNavigationItemChanged;

		if (Controller<AppLogic>.GetInstance().IsMobilePlatform)
		{
			itemsVertivalLayoutGroup.spacing = 30;
		}
	}

	private void UINavigation_OnNavigationItemChanged(NavigationChildItemData obj)
	{
		Controller<AppLogic>.GetInstance().Invoke(() => routesAccordion.Refresh(), 1);
	}

	protected override void ShowStarted(UIWindow sender)
	{
		base.ShowStarted(sender);

		Controller<AccessibilityController>.GetInstance().OnFontSizeChanged += OnFontSizeChanged;

		DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged += OnCultureChanged;

		Controller<AppLogic>.GetInstance().OnPanoramaChanged += OnPanoramaChanged;
		Controller<AppLogic>.GetInstance().OnNavigationItemChanged += OnNavigationItemChanged;

		// Both pools are emptied and refilled in data order. SetAsLastSibling keeps the sibling
		// order equal to the list order even when pooled objects are reused.
		itemsPool.Clear();

		foreach (NavigationItemData item in Controller<AppLogic>.GetInstance().CurrentCourse.NavigationItems)
		{
			UINavigationItemTab itemTab = itemsPool.Get<UINavigationItemTab>();
			itemTab.transform.SetAsLastSibling();
			itemTab.SetData(item);
		}

		routesPool.Clear();

		foreach (ThematicRouteData route in Controller<AppLogic>.GetInstance().Routes)
		{
			UIRouteButton routeButton = routesPool.Get<UIRouteButton>();
			routeButton.transform.SetAsLastSibling();
			routeButton.SetData(route);
		}

		// This runs after the routes pool is filled, because SetThematicRoute looks up the
		// remembered route's button among the used route buttons.
		if (currentThematicRoute == null)
		{
			RestoreItemsPosition();
		}
		else
		{
			SetThematicRoute(currentThematicRoute);
		}

		// Called directly so labels and layout match the current culture without waiting for a
		// change event.
		OnCultureChanged(DataLoader<LocaleManager, LocaleData>.GetInstance(), DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture);

		// Selection waits one frame and the route refresh waits three, so the new tabs are set up
		// and laid out before they are selected and measured.
		this.InvokeAfterFrames(() =>
		{
			SelectTab(Controller<AppLogic>.GetInstance().CurrentNavigationItem, true);
		}, 1);
		this.InvokeAfterFrames(() =>
		{
			routesAccordion.Refresh ();
		}, 3);
	}

	private void OnCultureChanged(LocaleManager sender, System.Globalization.CultureInfo currentCulture)
	{
		// OnFontSizeChanged ignores its unit count; it is called here only to force the accordion
		// relayout after the texts change.
		OnFontSizeChanged (0);

		if (Controller<AppLogic>.GetInstance().CurrentRoute != null)
		{
			tematicRouteText.text = Controller<AppLogic>.GetInstance().CurrentRoute.Title[currentCulture];
		}
	}

    private void OnFontSizeChanged(int units)
    {
		// Accordions are refreshed, the window layout is rebuilt immediately, and then they are
		// refreshed again, because their sizes depend on the rebuilt layout.
		this.InvokeAfterFrames(() => {
			itemsAccordion.Refresh();
			routesAccordion.Refresh();

			LayoutRebuilder.ForceRebuildLayoutImmediate(Window.Target.RectTransform);

			itemsAccordion.Refresh();
			routesAccordion.Refresh();
		},1);
	}

	protected override void HideStarted(UIWindow sender)
	{
		base.HideStarted(sender);

		// Each unsubscription here mirrors a subscription made in ShowStarted.
		Controller<AccessibilityController>.GetInstance().OnFontSizeChanged -= OnFontSizeChanged;

		DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged -= OnCultureChanged;

		Controller<AppLogic>.GetInstance().OnPanoramaChanged -= OnPanoramaChanged;
		Controller<AppLogic>.GetInstance().OnNavigationItemChanged -= OnNavigationItemChanged;

		// ShowStarted reselects the tab for CurrentNavigationItem one frame after the next show.
		itemsGroup.SelectedIndex = -1;
	}

	protected override void HideCompleted(UIWindow sender)
	{
		base.HideCompleted(sender);
	}

	private void OnPanoramaChanged(ManPanoramaData previousPanoramaData, ManPanoramaData panoramaData)
	{
		if (panoramaData == null)
		{
			return;
		}

		// The panorama is mapped to its navigation child item, and the first child tab holding
		// that same object is selected in its own group. A null panorama changes nothing.
		NavigationChildItemData childItemData = Controller<AppLogic>.GetInstance().GetNavigationChildItem(panoramaData);

		foreach (UINavigationItemTab itemTab in itemsPool.GetUsedItems<UINavigationItemTab>())
		{
			UITab tab = itemTab.Children.FirstOrDefault(c => c.Data != null && c.Data == childItemData);

			if (tab != null)
			{
				tab.Group.SelectedItem = tab;

				break;
			}
		}
	}

	private void OnNavigationItemChanged(NavigationChildItemData data)
	{
		SelectTab(data, false);
	}

	private void SelectTab(NavigationChildItemData data, bool immediate)
	{
		// Finds the item tab whose data is the parent of the given child item. Null data matches
		// nothing, so the selection stays as it is.
		UINavigationItemTab itemTab = itemsPool.GetUsedItems<UINavigationItemTab>().FirstOrDefault(f => f.Data != null && data != null && f.Data == data.Parent);

		if (itemTab != null)
		{
			if (immediate)
			{
				// For immediate selection the accordion animation time is set to zero around the
				// selection and then restored.
				float animTime = itemsAccordion.AnimTime;

				itemsAccordion.AnimTime = 0f;

				itemsGroup.SelectedItem = itemTab;

				itemsAccordion.AnimTime = animTime;
			}
			else
			{
				itemsGroup.SelectedItem = itemTab;
			}
		}
	}

	public void RelocateItems(RectTransform container)
	{
		// Passing false keeps the pool's local layout values instead of its world position, so it
		// fits the new container.
		itemsPool.transform.SetParent(container, false);
	}

	public void SetThematicRoute(ThematicRouteData routeData)
	{
		// The route is remembered even when no button is found, so ShowStarted can apply it once
		// the buttons exist. Buttons are matched by Id, not by reference.
		currentThematicRoute = routeData;

		UIRouteButton routeButton = routesPool.GetUsedItems<UIRouteButton>().FirstOrDefault(b => b.Data.Id == routeData.Id);

		if (routeButton != null)
		{
			SetThemeItemContainer(routeButton);
		}
	}

	private void SetThemeItemContainer (UIRouteButton button)
	{
		RelocateItems(button.ItemsContainer);
		// The offset is positive only when the route button is the last sibling. With a stored 20,
		// the last route gives 20 and any other route gives -20.
		lineImage.SetOffsetMinY (button.transform.IsLastSibling() ? initialLineOffset : -initialLineOffset);

		this.InvokeAfterFrames(() =>
		{
			routesAccordionElement.IsOn = true;
		}, 1);
	}
	
	public void RestoreItemsPosition()
	{
		currentThematicRoute = null;

		// Uses the same negative offset as a route button that is not the last sibling.
		lineImage.SetOffsetMinY (-initialLineOffset);

		RelocateItems(defaultItemsContainer);
	}
}
