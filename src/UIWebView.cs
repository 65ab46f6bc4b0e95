/*
 * Shows a web page inside the screen through the WebView plugin on iPhone and hands the address to
 * the system elsewhere. Show records the start address, allows its domain, shows the plugin and
 * loads the page. The plugin's events then drive the address label, the loading overlay and
 * history clearing, and a forbidden domain stops loading and offers a way back to the start
 * address. Showing hides the header's navigator and fits the plugin to container; hiding restores
 * the navigator, removes the allowed domain and closes the plugin.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Calsazo.Plugins;

public class UIWebView : UIBaseScreen
{
    #region Fields
    [SerializeField] private Text urlLabel;
    [SerializeField] private RectTransform container;
    [SerializeField] private Button backButton;
    [SerializeField] private Button forwardButton;
    [SerializeField] private Button homeButton;
    [SerializeField] private Button closeButton;
    
    /// <summary>
    /// Start address of the current visit, used by the home button and by the forbidden-domain
    /// message and its reload.
    /// </summary>
    private Uri homeUrl;
    /// <summary>
    /// Set by Show and cleared after the first finished page.
    /// </summary>
    private bool clearHistory;
    #endregion

    #region Functions
    protected override void Awake()
    {
        base.Awake();

        // Add callbacks
        backButton.onClick.AddListener(() => { Plugin<WebView>.Instance.Back(); });
        forwardButton.onClick.AddListener(() => { Plugin<WebView>.Instance.Forward(); });
        homeButton.onClick.AddListener(() => { Plugin<WebView>.Instance.LoadUrl(this.homeUrl.AbsoluteUri); });
        closeButton.onClick.AddListener(() => { this.Hide(); });

        // Webview
        Plugin<WebView>.Instance.OnInitialized += delegate (WebView sender)
        {
            Plugin<WebView>.Instance.IsCancelable = true;
        };

        Plugin<WebView>.Instance.OnForbiddenDomainDetected += delegate (WebView sender, Uri url)
        {
            // Loading stops first. The modal names the start address and gets a callback that
            // reloads it.
            Plugin<WebView>.Instance.Stop();
            Controller<InterfaceManager>.GetInstance().GetScreen<UIManModalWindow>().Show(DataLoader<LocaleManager, LocaleData>.GetInstance().GetTextAndFormat("webview_domain_error", this.homeUrl.AbsoluteUri), delegate
            {
                Plugin<WebView>.Instance.LoadUrl(this.homeUrl.AbsoluteUri);
            });
        };

        Plugin<WebView>.Instance.OnPageStarted += delegate (WebView sender, string url)
        {
            // The label shows the address only up to its host and port, without path or query. The
            // web view stays hidden behind the loading overlay until the page finishes.
            urlLabel.text = new Uri(url).GetLeftPart(UriPartial.Authority);
            Plugin<WebView>.Instance.IsVisible = false;
            Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Overlay);
        };

        Plugin<WebView>.Instance.OnPageFinished += delegate (WebView sender, string url)
        {
            Plugin<WebView>.Instance.IsVisible = true;
            // The first page of each visit starts a fresh history; later pages keep it for back and forward.
            if (clearHistory)
                Plugin<WebView>.Instance.ClearHistory();
            clearHistory = false;
            Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
        };

        Plugin<WebView>.Instance.OnCancel += delegate (WebView sender) { this.Hide(); };
    }

    public void Show(string url)
    {
        // Only the iPhone has a native web view; elsewhere the page opens as the about screen's logos do.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(url);
            return;
        }

        // Create uri
        homeUrl = new Uri(url);
        clearHistory = true;

        // Add allowed domain
        Plugin<WebView>.Instance.AddAllowedDomain(homeUrl);

        // Show
        Plugin<WebView>.Instance.Show();
        container.gameObject.SetActive(true);

        urlLabel.text = String.Empty;
        this.Show();

        Plugin<WebView>.Instance.LoadUrl(url);
    }
    #endregion

    #region Message Handling
    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        // Hide navigator
        Controller<InterfaceManager>.GetInstance().GetScreen<UIHeader>().SetContainer(Container.NavigatorHidden);
    }

    protected override void ShowCompleted(UIWindow sender)
    {
        base.ShowCompleted(sender);

        // Change webview size
        Plugin<WebView>.Instance.ChangeInsets(container);
    }

    /// <summary>
    /// Runs on every hide, including one raised by the plugin's cancel event. The plugin is stopped
    /// and hidden only if it reports being initialized.
    /// </summary>
    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);

        // Show navigator
        Controller<InterfaceManager>.GetInstance().GetScreen<UIHeader>().SetContainer(Container.NavigatorVisible);

        // Remove allowed domain
        Plugin<WebView>.Instance.RemoveAllowedDomain(homeUrl);

        // Close
        if (Plugin<WebView>.Instance.IsInitialized)
        {
            Plugin<WebView>.Instance.Stop();
            Plugin<WebView>.Instance.IsVisible = false;
            Plugin<WebView>.Instance.Hide();
        }
    }
    #endregion
}
