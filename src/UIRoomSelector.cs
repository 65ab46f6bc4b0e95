/*
 * Room title bar showing the current navigation item's parent title and its own title, with a
 * button that toggles the map screen. On mobile, showing this screen toggles the map and hides the
 * bar itself. On other platforms, it shows the labels and toggles the map with a third argument of
 * zero. The labels follow navigation and culture changes only between ShowStarted and HideStarted.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UIRoomSelector : UIToggleScreen
{
	[SerializeField]
	private Button mapButton = null;
	[SerializeField]
	private Text titleLabel = null;
	[SerializeField]
	private Text subtitleLabel = null;

	protected override void Awake()
	{
		base.Awake();

		mapButton.onClick.AddListener(() =>
		{
			var mapScreen = Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>();

			// The second argument is true when the map is hidden, so each click shows a hidden map
			// and otherwise passes false.
			mapScreen.Toggle(Controller<AppLogic>.GetInstance().IsMobilePlatform, mapScreen.Window.Status == UIWindow.State.Hidden);
		});
	}

	protected override void Start()
	{
		base.Start();
		// The map button is disabled from the start of each map transition until it ends, so a
		// click cannot begin a new toggle midway.
		Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>().Window.OnShowStarted += (sender) => { mapButton.interactable = false; };
		Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>().Window.OnShow += (sender) => { mapButton.interactable = true; };
		Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>().Window.OnHideStarted += (sender) => { mapButton.interactable = false; };
		Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>().Window.OnHide += (sender) => { mapButton.interactable = true; };
	}

	protected override void ShowStarted(UIWindow sender)
	{
		Controller<AppLogic>.GetInstance().OnNavigationItemChanged += OnNavigationItemChanged;
		DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged += OnCultureChanged;

		// The mobile branch skips base.ShowStarted and hides this screen right away, after the
		// event subscriptions above were added.
		if (Controller<AppLogic>.GetInstance().IsMobilePlatform)
		{
			UIMap map = Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>();
			map.Toggle(Controller<AppLogic>.GetInstance().IsMobilePlatform, map.Window.Status == UIWindow.State.Hidden);

			Hide();
		}
		else
		{
			base.ShowStarted(sender);

			SetData();

			if (!Controller<AppLogic>.GetInstance().IsMobilePlatform)
			{
				UIMap map = Controller<InterfaceManager>.GetInstance().GetScreen<UIMap>();
				// The map is toggled with true as its second argument and a third argument of
				// zero.
				map.Toggle(Controller<AppLogic>.GetInstance().IsMobilePlatform, true, 0f);
			}
		}
	}

	protected override void HideStarted(UIWindow sender)
	{
		base.HideStarted(sender);

		Controller<AppLogic>.GetInstance().OnNavigationItemChanged -= OnNavigationItemChanged;
		DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged -= OnCultureChanged;
	}

	private void OnNavigationItemChanged(NavigationChildItemData navigationItem)
	{
		SetLabels(navigationItem);
	}

	private void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
	{
		SetLabels(Controller<AppLogic>.GetInstance().CurrentNavigationItem);
	}

	private void SetData()
	{
		SetLabels(Controller<AppLogic>.GetInstance().CurrentNavigationItem);
	}

	private void SetLabels(NavigationChildItemData itemData)
	{
		// The title comes from the parent item and the subtitle from the child item, both in the
		// current culture. Null data gives two empty strings.
		titleLabel.text = itemData != null ? itemData.Parent.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture] : string.Empty;
		subtitleLabel.text = itemData != null ? itemData.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture] : string.Empty;
		// The subtitle is hidden when both texts are equal, which includes the null case where
		// both are empty.
		subtitleLabel.gameObject.SetActive(!titleLabel.text.Equals(subtitleLabel.text));
	}
}
