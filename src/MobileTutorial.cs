/*
 * Runs a swipeable tutorial: a tab group whose pages slide horizontally, with a row of circles
 * marking the current page. Every selection change recolors the circles and animates the tab
 * group's anchors. Swipes step the selection one page at a time and are handled only between
 * ShowStarted and HideStarted. Reaching the last page switches the skip button to the end-tutorial
 * text.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MobileTutorial : BaseTutorial {

    [SerializeField]
    private UITabGroup tabGroup;

    private SwipeGesture gesture;

    [SerializeField]
    private GameObject circlesContainer;
    [SerializeField]
    private I18nUILocaleText skipButtonText;

    [SerializeField]
    private PooleableBehaviour languagePool;
    [SerializeField]
    private UITabGroup accessibilityTabGroup;

    private Image[] circles;


    protected override void Awake() {
        base.Awake();
        // Sorting by sibling index makes circles[i] correspond to tab i.
        circles = circlesContainer.GetComponentsInChildren<Image>().OrderBy(i => i.transform.GetSiblingIndex()).ToArray();
        gesture = tabGroup.GetComponent<SwipeGesture>();
    }

    protected override void Start() {
        base.Start();
        tabGroup.OnSelectionChanged += delegate (UITabGroup sender, UITab tab) {
            circles.ForEach(c => c.color = sender.DefaultBackground);
            circles[sender.SelectedIndex].color = sender.SelectedBackground;

            var target = sender.GetComponent<RectTransform>();
            // The anchors shift left by one full width per page; for example, index 2 gives
            // anchorMin.x -2 and anchorMax.x -1, which brings page 2 into view over 0.5 seconds.
            target.DOAnchorMin(new Vector2(-sender.SelectedIndex, target.anchorMin.y), 0.5f);
            target.DOAnchorMax(new Vector2(1 - sender.SelectedIndex, target.anchorMax.y), 0.5f);
        };
    }

    private void Gesture_OnGesturePerformed(SwipeGesture sender, SwipeGesture.Direction direction) {
        // A left swipe moves back and any other direction moves forward, each stopping at the
        // first or last tab.
        if (direction == SwipeGesture.Direction.Left) {
            if (tabGroup.SelectedIndex - 1 >= 0) {
                tabGroup.SelectedIndex--;
            }
        } else {
            if (tabGroup.SelectedIndex + 1 != tabGroup.Tabs.Count) {
                tabGroup.SelectedIndex++;
            }
        }
        // This check runs after every swipe, including swipes that leave the index unchanged.
        if (tabGroup.SelectedIndex + 1 == tabGroup.Tabs.Count) {
            skipButtonText.ChangePopupId(R.Locale.tutorial_end_tutorial);
        }
    }

    protected override void ShowStarted(UIWindow sender) {
        base.ShowStarted(sender);
        gesture.OnGesturePerformed += Gesture_OnGesturePerformed;

        // Waiting one frame before selecting page 0 restarts the tutorial from its first page on
        // every show.
        this.InvokeAfterFrames(() => tabGroup.SelectedIndex = 0, 1);

        // Only off mobile platforms, one frame later, the first language tab's group is reset to
        // index 0 and the accessibility tabs are set to the current font size increment.
        if (!Controller<AppLogic>.GetInstance().IsMobilePlatform) {
            this.InvokeAfterFrames(delegate () {
                this.languagePool.GetUsedItems<UILanguageTab>().FirstOrDefault().Group.SelectedIndex = 0;
                this.accessibilityTabGroup.SelectedIndex = Controller<AccessibilityController>.GetInstance().FontSizeUnitsIncrement;
            }, 1);
        }
    }

    protected override void HideStarted(UIWindow sender) {
        base.HideStarted(sender);
        // Removing the handler here pairs with the subscription in ShowStarted, so handlers do not
        // pile up across repeated shows.
        gesture.OnGesturePerformed -= Gesture_OnGesturePerformed;
    }

}
