/*
 * Runs a text search over points of interest, optionally narrowed by a category in the first
 * dropdown and a subcategory in the second, and shows the results a page at a time. Search sends
 * the query and the chosen items to AppLogic. Its callback stores the results in currentData and
 * calls ResetContent, which sizes the pagination and draws page 0; later page changes redraw from
 * currentData. In both dropdowns option 0 is the none entry, so option n maps to list index n - 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class UISearch : UIBaseScreen
{
    #region Fields
    [SerializeField] private Dropdown dropdown_01;
    [SerializeField] private Dropdown dropdown_02;
    [SerializeField] private InputField searchField;
    [SerializeField] private UIPagination pagination;
    [SerializeField] private PooleableBehaviour poolItems;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Button searchButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Text resultsLabel;

    /// <summary>
    /// Children of the category chosen in the first dropdown. It is set only when that dropdown
    /// changes to a value above 0, and Search reads it only when a category is chosen.
    /// </summary>
    private List<NavigationChildItemData> childItems;
    /// <summary>
    /// Full result list of the last search, from which each page is sliced. It is null until a
    /// search returns and again after the screen hides.
    /// </summary>
    private List<PoiData> currentData; 
    #endregion

    #region Functions
    protected override void Awake()
    {
        base.Awake();

        // Init event handlers
        dropdown_01.onValueChanged.AddListener((int value) =>
        {
            // We must create new options
            dropdown_02.ClearOptions();
            List<string> options = new List<string>();
            options.Add(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("search_none"));

            // Add options
            if (value > 0)
            {
                // Option value 3 selects NavigationItems[2] because option 0 is the none entry.
                // The second dropdown then lists that item's children after its own none entry.
                childItems = Controller<AppLogic>.GetInstance().NavigationItems[value - 1].Children;
                options.AddRange(childItems.Select((NavigationChildItemData i) => { return i.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture]; }).ToList());
            }

            dropdown_02.AddOptions(options);
            dropdown_02.value = 0;
        });

        DataLoader<LocaleManager, LocaleData>.GetInstance().OnCultureChanged += UISearch_OnCultureChanged;

        pagination.OnPageChanged += OnPageChanged;

        // Use OnEndEdit to detect Key.Return for both desktop and mobile keyboards
        searchField.onEndEdit.AddListener((string value) =>
        {
            // onEndEdit also fires when the field just loses focus. On desktop a search runs only
            // if Return or keypad Enter went down this frame; on mobile any end of editing
            // searches.
            if (Controller<AppLogic>.GetInstance().IsMobilePlatform)
            {
                this.Search();
            }
            else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                this.Search();
            }
        });
        searchButton.onClick.AddListener(() => { this.Search(); });
        closeButton.onClick.AddListener(() => { this.Hide(); });
    }

    private void UISearch_OnCultureChanged(LocaleManager sender, System.Globalization.CultureInfo currentCulture)
    {
        // The values are kept because SetOptions resets both dropdowns to 0. The first must be
        // restored before the second: when it changes, its listener rebuilds the second dropdown's
        // options in the new culture and sets it to 0, and only then is the second value put back.
        int d1Value = dropdown_01.value;
        int d2Value = dropdown_02.value;
        SetOptions();
        dropdown_01.value = d1Value;
        dropdown_02.value = d2Value;
        // Rebuilds the results label and list after the culture change; Search returns at once
        // when the field is empty.
        this.Search();
    }

    private void Search()
    {
        if (String.IsNullOrEmpty(searchField.text))
        {
            return;
        }

        string query = searchField.text;

        Controller<AnalyticsController>.GetInstance().LogEvent(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("analytics_search"), query);

        // Maps option indices back to data. Option 0 in either dropdown means no filter and yields
        // null, and a subcategory is used only when a category is also chosen.
        NavigationItemData item = dropdown_01.value > 0 ? Controller<AppLogic>.GetInstance().NavigationItems[dropdown_01.value - 1] : null;
        NavigationChildItemData child = item != null && dropdown_02.value > 0 ? childItems[dropdown_02.value - 1] : null;

        Controller<AppLogic>.GetInstance().Search(item, child, query, (data) =>
        {
            // Store current data, create resultsLabel, reset pagination clearing pooleableItems
            currentData = data;
            resultsLabel.text = DataLoader<LocaleManager, LocaleData>.GetInstance().GetTextAndFormat("search_results", currentData.Count);

            ResetContent();
        });
    }
    #endregion

    #region Message Handling
    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        // If hotspotCard was showing, restore media
        if (Controller<InterfaceManager>.GetInstance().GetScreen<UIHotspotCard>().Window.Status == UIWindow.State.Showing || 
            Controller<InterfaceManager>.GetInstance().GetScreen<UIHotspotCard>().Window.Status == UIWindow.State.Visible)
        {
            Controller<InterfaceManager>.GetInstance().GetScreen<UIHotspotCard>().RestoreMedia();
        }

        // Disable input
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;

        // Setup options
        SetOptions();

        // Clear
        searchField.text = string.Empty;
        resultsLabel.text = string.Empty;
    }

    protected override void ShowCompleted(UIWindow sender)
    {
        base.ShowCompleted(sender);

        searchField.caretWidth = 2;
        searchField.Select();
    }

    /// <summary>
    /// Rebuilds both dropdowns in the current culture and resets them to 0. One list is used twice:
    /// the second dropdown receives it while it holds only the none entry, then the category titles
    /// are appended for the first dropdown.
    /// </summary>
    protected void SetOptions()
    {
        // We must create new options
        dropdown_01.ClearOptions();
        dropdown_02.ClearOptions();

        // Add options
        List<string> options = new List<string>();
        options.Add(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("search_none"));
        dropdown_02.AddOptions(options);
        dropdown_02.value = 0;

        options.AddRange(Controller<AppLogic>.GetInstance().NavigationItems.Select((NavigationItemData a) => { return a.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture]; }).ToList());
        dropdown_01.AddOptions(options);
        dropdown_01.value = 0;
    }

    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);

        // Restore input
        // If hotspotCard is visible, then input screen panorama must be disabled
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = !(Controller<InterfaceManager>.GetInstance().GetScreen<UIHotspotCard>().Window.Status == UIWindow.State.Visible);
    }

    protected override void HideCompleted(UIWindow sender)
    {
        base.HideCompleted(sender);

        pagination.Dispose();
        poolItems.Clear();
        currentData = null;
    }

    private void ResetContent()
    {
        // Clear current data and create pagination
        poolItems.Clear();
        pagination.Dispose();

        // With no results the pagination stays disposed and the list stays empty. Otherwise page 0
        // is drawn directly, with a null sender, as if the pagination had raised it.
        if (currentData.Count > 0)
        {
            pagination.Init(currentData.Count);
            OnPageChanged(null, 0);
        }
    }

    /// <summary>
    /// Slices the current page out of currentData. With 10 items on a page, page 2 skips 20 and
    /// takes items 21 to 30, and the last page may hold fewer.
    /// </summary>
    private void OnPageChanged(UIPagination sender, int pageIndex)
    {
        // Get items
        List<PoiData> items = currentData.Skip(pageIndex * pagination.ItemsOnPage).Take(pagination.ItemsOnPage).ToList();

        SetContent(items);
    }

    private void SetContent(List<PoiData> pois)
    {
        poolItems.Clear();

        foreach (PoiData data in pois)
        {
            PoiSearchItem item = poolItems.Get<PoiSearchItem>();
            item.transform.SetAsLastSibling();
            item.SetData(data);
        }

        // Fix spacing on ends
        foreach (PoiSearchItem item in poolItems.GetUsedItems<PoiSearchItem>())
        {
            // Marks the ends by sibling position after all items are placed. The first item gets
            // Top, the last gets Bottom and IsLast, and a single result gets all three.
            item.Top = item.transform.IsFirstSibling();
            item.Bottom = item.transform.IsLastSibling();
            item.IsLast = item.transform.IsLastSibling();
        }

        // 1 is the top of a vertical ScrollRect, so each new page starts scrolled to its first
        // item.
        scrollRect.verticalNormalizedPosition = 1f;
    }
    #endregion
}
