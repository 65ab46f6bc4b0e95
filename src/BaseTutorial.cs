/*
 * A tutorial screen whose completed flag persists through SettingsController. The skip button
 * marks the tutorial completed and hides it. While the tutorial is showing, panorama input is off;
 * when it hides, input comes back only if the hotspot card is not visible.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BaseTutorial : UIBaseScreen {
    private const string completedKey = "tutorial_completed";
    [SerializeField]
    private Button skipButton;

    /// <summary>
    /// Reads false when no value has been stored yet, so a fresh install shows the tutorial.
    /// </summary>
    public static bool Completed {
        get {
            return Controller<SettingsController>.GetInstance().GetValue(BaseTutorial.completedKey, false);
        }
        set {
            Controller<SettingsController>.GetInstance().SetValue(BaseTutorial.completedKey, value);
        }
    }

    protected override void Awake() {
        base.Awake();
        this.skipButton.onClick.AddListener(() => {
            BaseTutorial.Completed = true;
            this.Hide();
        });
    }

    protected override void ShowStarted(UIWindow sender) {
        base.ShowStarted(sender);
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;
    }

    protected override void HideStarted(UIWindow sender) {
        base.HideStarted(sender);
        // Keeps input off when a hotspot card is still open under the tutorial, since the card
        // also holds input off while visible.
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = InterfaceManager.GetInstance().GetScreen<UIHotspotCard>().Window.Status != UIWindow.State.Visible;
    }
}
