/*
 * Opens and closes a screen with separate open and close buttons, or on mobile with a single
 * button that toggles it, and keeps isShown in step with the window. ShowStarted hides the open
 * button and sets isShown. HideCompleted clears isShown and shows the open button again, except in
 * mobile mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleScreen : UIBaseScreen
{
    #region Fields
    [SerializeField] private Button closeButton;
    [SerializeField] private Button openButton;
    [SerializeField] private Button mobileButton;

    private bool isShown = false;
    #endregion

    #region Functions
    protected override void Awake()
    {
        base.Awake();

        // Mobile mode needs both a mobile button and a mobile platform. The open and close buttons
        // are then hidden but still get their listeners below.
        if (mobileButton != null && Controller<AppLogic>.GetInstance().IsMobilePlatform)
        {
            openButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(false);
            mobileButton.gameObject.SetActive(true);
            mobileButton.onClick.AddListener(() =>
            {
                if (isShown)
                    this.Hide();
                else
                    this.Show();
            });
        }

        closeButton.onClick.AddListener(() =>
        {
            Hide();
            this.isShown = false;
        });

        openButton.onClick.AddListener(() =>
        {
            Show();
            this.isShown = true;
        });
    }
    #endregion

    #region Message Handling
    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        // Toggle visible state
        openButton.gameObject.SetActive(false);
        this.isShown = true;
    }

    protected override void HideCompleted(UIWindow sender)
    {
        base.HideCompleted(sender);

        if (mobileButton == null || !Controller<AppLogic>.GetInstance().IsMobilePlatform)
        {
            // Toggle visible state
            openButton.gameObject.SetActive(true);
        }

        this.isShown = false;
    }
    #endregion
}
