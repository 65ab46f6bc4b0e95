/*
 * These tests build the main and editor scenes against an in-process content server and check what
 * start-up shows. The constructor resets the host, sends its output to a string writer, points the
 * scene paths at a fresh temporary folder and starts the server on a free port. It then writes a
 * copy of the shipped config into that folder with the api address changed to the server's.
 * Dispose restores the earlier writer, stops the server and deletes the folder. Show returns only
 * the text that one "show" command added, so each check reads a fresh dump of the scene.
 */
using System;
using System.IO;
using Calsazo.Window;
using UnityEngine;
using Xunit;

/// <summary>
/// The scenes' start-up (JOBS.md V1, E1) through the start's own set-up, against the content server.
/// </summary>
[Collection("Engine")]
public class StartTests : IDisposable
{
    /// <summary>
    /// Static and only ever read; each test instance writes its own edited copy into its folder, so
    /// the shipped file stays unchanged.
    /// </summary>
    private static readonly string shippedConfig = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "config.xml");
    /// <summary>
    /// The "N" format gives a GUID of 32 hex digits without hyphens, so every test instance has its
    /// own folder and none sees another's files.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the writer that was in
    /// place before the constructor swaps in hostOut.
    /// </summary>
    private readonly TextWriter output = Host.Out;
    private readonly StringWriter hostOut = new StringWriter();
    private readonly ContentServer.Server server = new ContentServer.Server();
    private readonly string api;

    public StartTests()
    {
        Host.Reset();
        Host.Out = hostOut;
        Scenes.SetPaths(folder);
        Application.absoluteURL = "http://127.0.0.1/tour";
        // The app's config, its api path pointed at the server's free port.
        api = server.Start(shippedConfig, 0);
        // Replace is a plain text substitution of the shipped default address, so the copy keeps
        // every other setting of the shipped file.
        File.WriteAllText(Path.Combine(folder, "config.xml"), File.ReadAllText(shippedConfig).Replace("http://127.0.0.1:8765/api", api));
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Out = output;
        server.Stop();
        // The folder is deleted recursively, together with everything the scene wrote into it.
        Directory.Delete(folder, true);
    }

    private static bool Visible<T>() where T : UIBaseScreen
    {
        return InterfaceManager.GetInstance().GetScreen<T>().Window.Status == UIWindow.State.Visible;
    }

    [Fact]
    public void TheViewerReachesHomeWithTheContentAndRetriesWhenTheServerIsDown()
    {
        Application.platform = RuntimePlatform.WebGLPlayer;
        // The server goes down before the scene is built, so the first content request fails and
        // the no-connection modal is what the test waits for.
        server.Stop();
        Scenes.Build("main");

        Assert.True(Host.WaitUntil(() => Visible<UIManModalWindow>(), 10));
        Assert.Contains("Canvas/UIManModalWindow/messageLabel: " + LocaleManager.GetInstance().GetText("error_no_connection", LocaleManager.GetInstance().CurrentCulture), Show());
        Assert.False(AppLogic.GetInstance().Loaded);

        // It restarts on the port parsed from api, so the address already in the copied config
        // reaches it again when the accept button retries.
        server.Start(shippedConfig, new Uri(api).Port);
        Assert.True(Host.Execute("click Canvas/UIManModalWindow/acceptButton"));
        Assert.True(Host.WaitUntil(() => AppLogic.GetInstance().Loaded && Visible<UIHomeScreen>(), 10));
        Assert.False(Visible<UILoadingScreen>());
        Assert.Equal(2, AppLogic.GetInstance().NavigationItems.Count);
        Assert.Equal(2, AppLogic.GetInstance().Floors.Count);
        Assert.Single(AppLogic.GetInstance().Routes); // the published one
        Assert.Contains("Canvas/UIHomeScreen/button", Show());
    }

    [Fact]
    public void TheEditorStartsItsLoadersAndCallsThePage()
    {
        Application.platform = RuntimePlatform.WebGLPlayer;
        Scenes.Build("editor");

        // The editor's readiness shows only as the ExternalEval line in the host's output, so that
        // line is polled for up to 10 seconds.
        Assert.True(Host.WaitUntil(() => hostOut.ToString().Contains("ExternalEval: communication.initCallback();"), 10));
        Assert.True(EditorAppLogic.GetInstance().Loaded);
        Assert.Contains("Canvas/UILoadingScreen/label: " + LocaleManager.GetInstance().GetText("editor_initializing", LocaleManager.GetInstance().CurrentCulture), Show());
    }

    private string Show()
    {
        // If the writer already holds 120 characters, Substring(120) returns just what "show"
        // appended.
        var before = hostOut.ToString().Length;
        Host.Execute("show");
        return hostOut.ToString().Substring(before);
    }
}
