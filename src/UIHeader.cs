/*
 * Header screen that wires the logo, info and search buttons, a pooled set of language tabs and
 * the visibility of its containers. The logo button acts only while a course is open. It asks for
 * confirmation, then hides the course, clears the current panorama and course, and shows the home
 * screen. When locale data finishes loading, one language tab is taken from the pool for each
 * available culture. On desktop, showing the header resets the language and accessibility tab
 * selections one frame later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Calsazo;

public class UIHeader : UIBaseScreen
{

    [SerializeField]
    private Button logoButton;
    [SerializeField]
    private Button infoButton;
    [SerializeField]
    private Button searchButton;
    [SerializeField]
    private PooleableBehaviour languagePool;
    [SerializeField]
    private UITabGroup accessibilityTabGroup;

    [SerializeField]
    private GameObject[] containers;
    [SerializeField]
    private GameObject[] separators;

    public bool SearchButtonVisible
    {
        set
        {
            searchButton.gameObject.SetActive(value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Shows only the container whose index equals Container.NavigatorVisible.
        SetContainer(Container.NavigatorVisible);
        logoButton.onClick.AddListener(() =>
        {
            if (AppLogic.Instance.CurrentCourse != null)
            {
                UIManModalWindow window = InterfaceManager.Instance.GetScreen<UIManModalWindow>();
                // The second callback is empty, so declining leaves the course open.
                window.Show(DataLoader<LocaleManager, LocaleData>.Instance.GetText("course_exit"), () =>
                    {
                        AppLogic.Instance.CurrentCourse.Hide();
                        AppLogic.Instance.CurrentPanorama = null;
                        AppLogic.Instance.CurrentCourse = null;
                        InterfaceManager.Instance.GetScreen<UIHomeScreen>().Show();
                    }, () =>
                    {
                    });
            }
        });
        infoButton.onClick.AddListener(() =>
        {
            InterfaceManager.Instance.GetScreen<UIAboutScreen>().Show();
        });
        searchButton.onClick.AddListener(() =>
        {
            InterfaceManager.Instance.GetScreen<UISearch>().Show();
        });

        DataLoader<LocaleManager, LocaleData>.Instance.OnLoadCompleted += (sender) =>
        {
            var created = false;
            foreach (var item in DataLoader<LocaleManager, LocaleData>.Instance.AvailableCultures)
            {
                var tab = languagePool.Get<UILanguageTab>();
                // The created flag marks only the first culture's tab as starting selected.
                if (!created)
                {
                    tab.StartsSelected = true;
                    created = true;
                } 

                // Moving each tab to last keeps the tabs in the same order as AvailableCultures.
                tab.transform.SetAsLastSibling();
                tab.SetData(item);
            }
        };

        // Search starts hidden until SearchButtonVisible turns it on.
        searchButton.gameObject.SetActive(false);
    }

    public void SetContainer(int index)
    {
        // Example: with three containers and index 1, only containers[1] stays active; an index
        // outside the range hides them all.
        for (int i = 0; i < containers.Length; i++)
            containers[i].SetActive(i == index);
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        if (!AppLogic.Instance.IsMobilePlatform)
        {
            // One frame after showing starts, selects index 0 in the first language tab's group.
            this.InvokeAfterFrames(() =>
            {
                var tab = languagePool.GetUsedItems<UILanguageTab>().FirstOrDefault();
                tab.Group.SelectedIndex = 0;
                // The font-size increment doubles as the tab index, so an increment of 2 selects
                // the third accessibility tab.
                accessibilityTabGroup.SelectedIndex = AccessibilityController.Instance.FontSizeUnitsIncrement;
            }, 1);
        }
    }

}
