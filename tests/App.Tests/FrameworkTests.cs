using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Calsazo.Download;
using Calsazo.Media;
using Calsazo.Social;
using DESM;
using UnityEngine;
using Xunit;

/// <summary>
/// The loading framework, config, texts and settings, on the start's own scenes.
/// </summary>
[Collection("Engine")]
public class FrameworkTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    private readonly TextWriter output = Host.Out;

    public FrameworkTests()
    {
        Host.Reset();
        Scenes.SetPaths(folder);
        Application.platform = RuntimePlatform.WebGLPlayer;
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Out = output;
        Directory.Delete(folder, true);
    }

    private static void StartScene(string scene = "main")
    {
        Scenes.Build(scene);
        Assert.True(Host.WaitUntil(() => InterfaceManager.GetInstance().Loaded, 10));
    }

    private class Probe : Loader
    {
        public List<string> Log;
        public int InitFrames, LoadFrames;

        private void Start() { Log.Add("start " + name); }

        public override void Init()
        {
            Log.Add("init " + name);
            StartCoroutine(After(InitFrames, InitCompleted));
        }

        public override void Load()
        {
            base.Load();
            Log.Add("load " + name);
            StartCoroutine(After(LoadFrames, () => { Log.Add("loaded " + name); LoadCompleted(); }));
        }

        private IEnumerator After(int frames, Action action)
        {
            for (var i = 0; i < frames; i++)
                yield return null;
            action();
        }
    }

    [Fact]
    public void LoadsRunInOrderEachAfterThePreviousCompleted()
    {
        var log = new List<string>();
        Host.BeginScene();
        var controllers = new GameObject("Controllers");
        var manager = controllers.AddComponent<LoaderManager>();
        var settings = controllers.AddComponent<SettingsController>();
        Assert.Same(settings, SettingsController.GetInstance());
        Assert.Same(manager, LoaderManager.GetInstance());
        Func<string, int, int, Probe> add = (name, initFrames, loadFrames) =>
        {
            var probe = new GameObject(name).AddComponent<Probe>();
            probe.Log = log; probe.InitFrames = initFrames; probe.LoadFrames = loadFrames;
            return probe;
        };
        Probe a = add("a", 0, 3), b = add("b", 2, 0), c = add("c", 0, 1);
        Host.EndScene();
        foreach (var loader in new Loader[] { a, b, settings })
            manager.InsertBefore(null, loader);
        manager.InsertBefore(b, c);
        settings.OnLoadCompleted += sender => log.Add("loaded settings");

        manager.Init();
        Assert.Equal(new[] { "init a", "init c", "init b" }, log);
        Assert.True(Host.WaitUntil(() => settings.Loaded, 5));
        Assert.Equal(new[] { "load a", "loaded a", "load c", "loaded c", "load b", "loaded b", "loaded settings" },
            log.Where(s => s.StartsWith("load")));
        Assert.True(log.IndexOf("start c") < log.IndexOf("load a"));
        Assert.True(a.Loaded && b.Loaded && c.Loaded);
    }

    [Fact]
    public void MainLoadsEveryLoaderInOrder()
    {
        Scenes.Build("main");
        Assert.False(Config.GetInstance().Loaded);
        var loaders = new Loader[] { Config.GetInstance(), LocaleManager.GetInstance(), SettingsController.GetInstance(),
            AccessibilityController.GetInstance(), CursorManager.GetInstance(), AnalyticsController.GetInstance(), RestAPI.GetInstance(),
            FacebookController.GetInstance(), DownloadManager.GetInstance(), MediaLibrary.GetInstance(), InterfaceManager.GetInstance() };
        var order = new List<string>();
        foreach (var loader in loaders)
            loader.OnLoadCompleted += sender => order.Add(sender.GetType().Name);
        Assert.True(Host.WaitUntil(() => loaders.All(l => l.Loaded), 10));
        Assert.Equal(loaders.Select(l => l.GetType().Name), order);

        var hits = new StringWriter();
        Host.Out = hits;
        AnalyticsController.GetInstance().LogEvent("type", "free", "hall");
        Assert.Contains("GA event: type/free/hall", hits.ToString());
    }

    [Fact]
    public void FacebookLoadsOnlyWhereAvailable()
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        StartScene();
        Assert.False(FacebookController.GetInstance().Loaded);
    }

    [Fact]
    public void ConfigExpandsTagsAndCasts()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "config.xml"), @"<config><settings/>
  <vars><var name=""f"">1.5</var><var name=""b"">true</var><var name=""v"">(1, -2.5)</var><var name=""s"">text</var></vars>
  <paths><path tag=""site"">http://host</path><path tag=""page"">$site$/a\b</path><path tag=""cache"">$persistentDataPath$/c</path>
    <path tag=""odd"">$nothing$/x</path><path tag=""early"">$late$/x</path><path tag=""late"">y</path></paths></config>");
        StartScene();
        var config = Config.GetInstance();
        Assert.Equal("http://host/a/b", config.GetPath("page"));
        Assert.Equal(Application.persistentDataPath + "/c", config.GetPath("cache"));
        Assert.Equal("nothing/x", config.GetPath("odd"));
        Assert.Equal("late/x", config.GetPath("early"));
        Assert.Null(config.GetPath("missing"));
        Assert.Equal(1.5f, (float)config.GetVar("f"));
        Assert.True((bool)config.GetVar("b"));
        Assert.Equal(new Vector2(1, -2.5f), (Vector2)config.GetVar("v"));
        Assert.Equal("text", (string)config.GetVar("s"));
        Assert.Equal("", (string)config.GetVar("missing"));
        Assert.Throws<FormatException>(() => (float)config.GetVar("missing"));
        Assert.True(config.HasSetting("cursor"));
    }

    [Fact]
    public void ShippedConfigHasTheApiPathsAndTypedVars()
    {
        StartScene();
        var config = Config.GetInstance();
        Assert.Equal("http://127.0.0.1:8765/api/panorama/{0}/pois.{1}?t={2}", config.GetPath("api_panorama_poi_endpoint"));
        foreach (var tag in typeof(R.Path).GetFields().Select(f => (string)f.GetValue(null)).Where(t => t.StartsWith("api_") && t != "api_endpoint"))
            Assert.True(Uri.IsWellFormedUriString(string.Format(config.GetPath(tag), "1", "json", "2"), UriKind.Absolute), tag);
        Assert.Equal(new Vector2(40, 90), (Vector2)config.GetVar("panorama_zoom_range"));
        Assert.Equal(10f, (float)config.GetVar("panorama_zoom_speed"));
        Assert.True((bool)config.GetVar("panorama_limit_zoom"));
        Assert.False((bool)config.GetVar("is_galaxy"));
    }

    [Fact]
    public void LocaleManagerLooksUpTextsAndChangesCulture()
    {
        StartScene();
        var locale = LocaleManager.GetInstance();
        Assert.Equal(new[] { "es-ES", "en-GB" }, locale.AvailableCultures.Select(c => c.Name));
        Assert.Equal("es-ES", locale.CurrentCulture.Name);
        Assert.Equal("¿Salir de la aplicación?", (string)locale.GetText("app_exit"));
        Assert.Equal("Sala 3", locale.GetTextAndFormat("hotspot_room", 3));
        Assert.Null(locale.GetText("no_such_text"));

        CultureInfo changed = null;
        locale.OnCultureChanged += (sender, culture) => changed = culture;
        locale.CurrentCulture = new CultureInfo("en-GB");
        Assert.Equal("en-GB", changed.Name);
        Assert.Equal("Quit the app?", (string)locale.GetText("app_exit"));
        Assert.Equal("Room 3", locale.GetTextAndFormat("hotspot_room", 3));
        Assert.Equal("Sala", locale.GetText("analytics_room", locale.DefaultCulture));

        var title = new I18nBaseString();
        title.TranslatedStrings.Add(new TextItemData("en", "Hall"));
        title.TranslatedStrings.Add(new TextItemData("es", "Sala"));
        Assert.Equal("Hall", title[new CultureInfo("en-US")]);
        Assert.Equal("Sala", title["es"]);

        foreach (var id in typeof(R.Locale).GetFields().Select(f => (string)f.GetValue(null)))
            foreach (var culture in locale.AvailableCultures)
                Assert.False(string.IsNullOrEmpty(locale.GetText(id, culture)), id);
    }

    [Fact]
    public void SettingsSurviveARestart()
    {
        StartScene();
        AccessibilityController.GetInstance().FontSizeUnitsIncrement = 5;
        SettingsController.GetInstance().SetValue("volume", 0.25f);
        Assert.Equal(2, AccessibilityController.GetInstance().FontSizeUnitsIncrement);

        Host.Reset();
        Assert.Null(SettingsController.GetInstance());
        StartScene();
        Assert.Equal(2, AccessibilityController.GetInstance().FontSizeUnitsIncrement);
        Assert.Equal(0.25f, SettingsController.GetInstance().GetValue("volume", 1f));
    }
}
