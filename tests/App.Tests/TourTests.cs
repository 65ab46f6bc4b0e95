using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Calsazo.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tour (issue 7): free tour, moving, looking, routes, map, banner, tutorial, leaving,
/// analytics and the media cache, through the start's scene and the host's typed input.
/// </summary>
[Collection("Engine")]
public class TourTests : IDisposable
{
    private const string Home = "click Canvas/UIHomeScreen/button";

    private readonly string folder = Path.Combine(Path.GetTempPath(), "tour-tests-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter output = Host.Out;
    private StringWriter log = new StringWriter();
    private readonly ContentFixture content = new ContentFixture();

    public TourTests()
    {
        Host.Reset();
        Host.Out = log;
        Scenes.SetPaths(folder);
        // The shipped assets, with config's api pointed at the fixture's server.
        var assets = Directory.CreateDirectory(Path.Combine(folder, "StreamingAssets")).FullName;
        foreach (var file in Directory.GetFiles(Application.streamingAssetsPath, "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(assets, Path.GetRelativePath(Application.streamingAssetsPath, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        var config = Path.Combine(assets, "config.xml");
        File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "<path tag=\"api\">[^<]*", "<path tag=\"api\">" + content.Api));
        Application.streamingAssetsPath = assets;
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Out = output;
        content.Dispose();
        Directory.Delete(folder, true);
    }

    private static AppLogic App { get { return AppLogic.GetInstance(); } }

    private static T Screen<T>() where T : UIBaseScreen
    {
        return InterfaceManager.GetInstance().GetScreen<T>();
    }

    private static bool Shown<T>() where T : UIBaseScreen
    {
        return Screen<T>().Window.Status == UIWindow.State.Visible || Screen<T>().Window.Status == UIWindow.State.Showing;
    }

    private void Start(string scene = "main", RuntimePlatform platform = RuntimePlatform.WebGLPlayer)
    {
        Application.platform = platform;
        Application.absoluteURL = platform == RuntimePlatform.WebGLPlayer ? "http://127.0.0.1:8765/tour" : string.Empty;
        Scenes.Build(scene);
        Assert.True(Host.WaitUntil(() => log.ToString().Contains("AppLink"), 20), log.ToString());
        Host.Wait(1);
    }

    /// <summary>
    /// Runs the commands; a move waits until the panorama it opens has loaded.
    /// </summary>
    private void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            var panorama = App.CurrentPanorama;
            Assert.True(Host.Execute(command));
            if (command == Home || App.CurrentPanorama != panorama)
                Loaded();
        }
    }

    private void Loaded()
    {
        Host.Wait(0.5f);
        Assert.True(Host.WaitUntil(() => Screen<UIPanorama>().Loaded && !Shown<UILoadingScreen>(), 20), log.ToString());
    }

    private static uint Current { get { return App.CurrentPanorama.Id; } }

    [Fact]
    public void FirstLastAndLookupsFollowTheCourse()
    {
        Start();
        Do(Home);

        Assert.True(App.IsFirstPanorama(App.GetPanorama(100)));
        Assert.False(App.IsFirstPanorama(App.GetPanorama(101)));
        Assert.True(App.IsLastPanorama(App.GetPanorama(104)));
        Assert.Equal(new uint[] { 100, 101 }, App.CurrentPanoramas.Select(p => p.Id));
        Assert.Equal(1, App.GetRoom(App.GetPanorama(101)).Number);
        Assert.Equal(3, App.GetRoom(App.GetPanorama(104)).Number);
        Assert.Equal("P1", App.GetFloor(App.GetRoom(3)).Code);
        Assert.Equal(1, App.GetFloor(App.GetRoom(2)).Rooms.Count(r => r.Number == 2));
        Assert.Equal("Íberos", App.GetNextNavigationItem(App.GetNavigationChildItem(App.GetPanorama(102))).Title["es"]);
        Assert.Equal("Neolítico", App.GetPreviousNavigationItem(App.GetNavigationChildItem(App.GetPanorama(103))).Title["es"]);
        Assert.Equal(-1, App.ComparePanoramas(App.GetPanorama(101), App.GetPanorama(103)));
    }

    [Fact]
    public void PinchZoomsOnceOnPhones()
    {
        Start("mainMobile", RuntimePlatform.Android);
        Do(Home, "click Canvas/MobileTutorial/skipButton");
        var input = Screen<UIPanorama>().InputController;
        var zoom = input.ZoomTarget;

        Do("scroll 0.1", "wait 0.1");
        Assert.Equal(zoom - 0.1f * input.ZoomSpeed, input.ZoomTarget, 3);
    }

    [Fact]
    public void MediaComeFromTheCacheUnlessTheirTimestampRose()
    {
        Start();
        Do(Home);
        var faces = Directory.GetFiles(Path.Combine(folder, "panoramas"), "*.timestamp");
        Assert.Equal(6, faces.Length);
        var image = faces[0].Substring(0, faces[0].Length - ".timestamp".Length);
        var stale = faces[1].Substring(0, faces[1].Length - ".timestamp".Length);
        var kept = new DateTime(2000, 1, 1);
        File.SetLastWriteTime(image, kept);
        File.SetLastWriteTime(stale, kept);
        // The server's timestamp for this one is newer than the one kept.
        File.WriteAllText(faces[1], "0");

        Host.Reset();
        log = new StringWriter();
        Host.Out = log;
        Start();
        Do(Home);
        Assert.Equal(kept, File.GetLastWriteTime(image));
        Assert.NotEqual(kept, File.GetLastWriteTime(stale));
    }
}
