/*
 * Options menu. It provides the search button, builds one language tab per available culture once
 * locale data has loaded, and, two frames after Start, selects the first language tab and the
 * accessibility tab matching the current font size increment.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class UINavigationOptionMenu : MonoBehaviour
{
    [SerializeField]
    private Button searchButton = null;
    [SerializeField]
    private PooleableBehaviour languagePool = null;
    [SerializeField]
    private UITabGroup accessibilityTabGroup = null;
    [SerializeField]
    private GameObject[] containers = null;

    /// <summary>
    /// Write-only; it shows or hides the search button's GameObject.
    /// </summary>
    public bool SearchButtonVisible
    {
        set
        {
            searchButton.gameObject.SetActive(value);
        }
    }

    private void Awake()
    {
        searchButton.onClick.AddListener(() =>
        {
            Controller<InterfaceManager>.GetInstance().GetScreen<UISearch>().Show();
        });

        // Language tabs are created only when loading completes. A second completion would add
        // another set, because the pool is not cleared here.
        DataLoader<LocaleManager, LocaleData>.GetInstance().OnLoadCompleted += (sender) =>
        {
            foreach (var culture in DataLoader<LocaleManager, LocaleData>.GetInstance().AvailableCultures)
            {
                var itemTab = languagePool.Get<UILanguageTab>();
                itemTab.transform.SetAsLastSibling();
                itemTab.SetData(culture);
            }
        };

	}

    private void Start()
    {
        this.InvokeAfterFrames(() =>
        {
            // Needs at least one language tab by then, since the group is reached through the
            // first used tab. The accessibility tab index equals the font size increment count.
            languagePool.GetUsedItems<UILanguageTab>().FirstOrDefault().Group.SelectedIndex = 0;
            accessibilityTabGroup.SelectedIndex = Controller<AccessibilityController>.GetInstance().FontSizeUnitsIncrement;
        }, 2);
    }
}
