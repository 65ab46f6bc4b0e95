using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Calsazo.Plugins;
using Calsazo.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rest of the viewer (issue 8): the web view, the companion app, settings and the cursor,
/// through the start's scene and the host's typed input, against the content server in-process.
/// </summary>
[Collection("Engine")]
public class ViewerTests : SceneTest
{
    public override void Dispose()
    {
        base.Dispose();
        AndroidJavaObject.InstalledPackages.Clear();
    }

    // V15: the card's link opens its page in the web view; a link followed in the page loads, back
    // and forward move through them, home loads the first again; a page of another domain is
    // stopped with the modal, whose button goes home; close hides the view.
    [Fact]
    public void WebViewLoadsNavigatesRefusesOtherDomainsAndCloses()
    {
        // The app's one web view lives as long as the app: a fresh one for this scene.
        typeof(Plugin<WebView>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new WebView());
        StartViewer(R.Scene.mainMobile, RuntimePlatform.IPhonePlayer, "museum://tour?type=free&panorama=101&poi=302");
        Func<string, bool> shows = page => Host.WaitUntil(() => Screen<UILoadingScreen>().Window.Status == UIWindow.State.Hidden
            && Output("show").Contains("WebView: https://www.example." + page + "\n"), 5);

        Do("click Canvas/UIHotspotCard/link/linkButton");
        Assert.True(shows("org/poi/302 page 1/1"), log.ToString());
        Assert.Equal("https://www.example.org", Label("Canvas/UIWebView/urlLabel"));
        Assert.Equal(UIWindow.State.Visible, Screen<UIWebView>().Window.Status);

        Do("follow https://www.example.org/poi/302/more");
        Assert.True(shows("org/poi/302/more page 2/2"));
        Do("click Canvas/UIWebView/backButton");
        Assert.True(shows("org/poi/302 page 1/2"));
        Do("click Canvas/UIWebView/forwardButton");
        Assert.True(shows("org/poi/302/more page 2/2"));
        Do("click Canvas/UIWebView/homeButton");
        Assert.True(shows("org/poi/302 page 3/3"));

        Do("follow https://www.example.com/elsewhere");
        var modal = Screen<UIManModalWindow>();
        Assert.True(Host.WaitUntil(() => modal.Window.Status == UIWindow.State.Visible, 5), log.ToString());
        Assert.True(shows("org/poi/302 page 3/3"));
        Assert.Contains("https://www.example.org/poi/302", Label("Canvas/UIManModalWindow/messageLabel"));
        Do("click Canvas/UIManModalWindow/acceptButton");
        Assert.True(shows("org/poi/302 page 4/4"));

        Do("click Canvas/UIWebView/closeButton");
        Assert.True(Host.WaitUntil(() => Screen<UIWebView>().Window.Status == UIWindow.State.Hidden, 5));
        Assert.DoesNotContain("WebView:", Output("show"));
    }

    // V19: the home's open-app button launches the companion app when the phone has it, else opens
    // its store page: Google Play's, or Samsung's with the Galaxy flag.
    [Theory]
    [InlineData(true, false, "OpenURL: companionapp://open")]
    [InlineData(false, false, "OpenURL: https://play.google.com/store/apps/details?id=org.example.companionapp")]
    [InlineData(false, true, "OpenURL: http://www.samsungapps.com/appquery/appDetail.as?appId=com.example.learningapp")]
    public void OpenAppLaunchesTheCompanionOrOpensItsStore(bool installed, bool galaxy, string opened)
    {
        if (installed)
            AndroidJavaObject.InstalledPackages.Add("org.example.companionapp");
        File.WriteAllText(config, File.ReadAllText(config).Replace("<var name=\"is_galaxy\">false", "<var name=\"is_galaxy\">" + galaxy.ToString().ToLower()));
        StartViewer(R.Scene.mainMobile, RuntimePlatform.Android, "");
        Do("click Canvas/UIHomeScreen/openAppButton");
        Assert.Contains(opened, log.ToString());
        Assert.Single(Regex.Matches(log.ToString(), "OpenURL"));
    }

    // V22: the cursor turns into the scene's hand over a hotspot and comes back when the pointer
    // leaves it (the setting widgets: WidgetTests).
    [Fact]
    public void TheCursorFollowsThePointer()
    {
        StartViewer(R.Scene.main, RuntimePlatform.WebGLPlayer, "http://127.0.0.1:8765/tour");
        Do("click Canvas/UIHomeScreen/button");
        Assert.True(Host.WaitUntil(() => GameObject.Find("Bifaz (300)") != null, 10), log.ToString());
        Do("press Canvas/UIPanorama/hotspots/Bifaz (300)");
        Assert.EndsWith("Cursor: hand", Output("show").TrimEnd());
        // No definition is the default: the system cursor comes back.
        Do("press Canvas/UIHeader/logoButton");
        Assert.DoesNotContain("Cursor:", Output("show"));
    }

    // V22: a change of panorama puts the last frame behind the loading screen and takes it away
    // once the new panorama has loaded.
    [Fact]
    public void PanoramaChangeShowsTheLastFrameBehindTheLoadingScreen()
    {
        StartViewer(R.Scene.main, RuntimePlatform.WebGLPlayer, "http://127.0.0.1:8765/tour");
        Do("click Canvas/UIHomeScreen/button");
        Assert.True(Host.WaitUntil(() => GameObject.Find("Bifaz (300)") != null, 10), log.ToString());
        var background = GameObject.Find("Canvas").transform.Find("loadPageBackground").GetComponent<RawImage>();
        Assert.False(background.gameObject.activeSelf);
        Do("click Canvas/UIPanoNavigator/nextButton");
        Assert.True(Host.WaitUntil(() => background.gameObject.activeSelf && background.texture != null, 5), log.ToString());
        Assert.Contains("texture 1280x720", Output("inspect Canvas/loadPageBackground"));
        Assert.True(Host.WaitUntil(() => !background.gameObject.activeSelf && Screen<UILoadingScreen>().Window.Status == UIWindow.State.Hidden, 10), log.ToString());
        Assert.True(background.texture == null);
    }
}
