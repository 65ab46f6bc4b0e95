/*
 * About screen whose close button hides it and whose four logo buttons open, in the system
 * browser, a site built from each button's label text. Panorama input is switched off in
 * ShowStarted and back on in HideStarted, so it stays off while the screen is shown. OpenURL
 * instead hides this screen, shows the in-app web view, and shows this screen again when the web
 * view starts hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAboutScreen : UIBaseScreen
{
    [SerializeField] private Button closeButton;

    [SerializeField] private Button logoManButton;
    [SerializeField] private Text logoManURL;
    [SerializeField] private Button logoSamsungButton;
    [SerializeField] private Text logoSamsungURL;
    [SerializeField] private Button logoCalsazoButton;
    [SerializeField] private Text logoCalsazoURL;
    [SerializeField] private Button logoEvbeVorButton;
    [SerializeField] private Text logoEvbeVoURL;

    protected override void Awake()
    {
        base.Awake();

        closeButton.onClick.AddListener(() => { Hide(); });

        logoManButton.onClick.AddListener(() => { Application.OpenURL("http://" + logoManURL.text + "/"); });
        logoSamsungButton.onClick.AddListener(() => { Application.OpenURL("http://" + logoSamsungURL.text + "/"); });
        logoCalsazoButton.onClick.AddListener(() => { Application.OpenURL("http://" + logoCalsazoURL.text + "/"); });
        logoEvbeVorButton.onClick.AddListener(() => { Application.OpenURL("http://" + logoEvbeVoURL.text + "/"); });
    }

    protected void OpenURL(string url)
    {
        Hide();
        Controller<InterfaceManager>.GetInstance().GetScreen<UIWebView>().Show("http://" + url);
        Controller<InterfaceManager>.GetInstance().GetScreen<UIWebView>().Window.OnHideStarted += WebViewOnHide;
    }

    private void WebViewOnHide(UIWindow sender)
    {
        // Unsubscribes first, so each OpenURL call brings the screen back once and the handlers
        // don't pile up.
        Controller<InterfaceManager>.GetInstance().GetScreen<UIWebView>().Window.OnHideStarted -= WebViewOnHide;
        Show();
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;
    }

    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);

        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = true;
    }
}
