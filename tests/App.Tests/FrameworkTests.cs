/*
 * Tests the loader chain, the config, the texts and the platform check on scenes built through
 * Scenes. Each test resets the host and points Scenes at its own temporary folder. Dispose resets
 * the host again, puts back the host's original output and deletes that folder. StartScene builds
 * a scene and waits up to 10 seconds for InterfaceManager to report Loaded. Probe writes each step
 * of its lifecycle into a shared list and holds back its completions for a set number of frames,
 * so the ordering test can see whether the manager waits for each loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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
    /// <summary>
    /// A new folder per test instance, so no test reads config or data another test left behind.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured before any test runs, so Dispose can hand the host its original writer back.
    /// </summary>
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

    /// <summary>
    /// Ten seconds is the limit; on timeout the test fails here rather than at a later assert.
    /// </summary>
    private static void StartScene(string scene = "main")
    {
        Scenes.Build(scene);
        Assert.True(Host.WaitUntil(() => InterfaceManager.GetInstance().Loaded, 10));
    }

    /// <summary>
    /// A loader whose InitCompleted and LoadCompleted arrive InitFrames and LoadFrames frames late,
    /// logging "init", "load", "loaded" and "start" with its object's name.
    /// </summary>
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

        /// <summary>
        /// Yields once per frame and then runs the action; with zero frames there is no yield
        /// before it.
        /// </summary>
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
        Func<string, int, int, Probe> add = (name, initFrames, loadFrames) =>
        {
            var probe = new GameObject(name).AddComponent<Probe>();
            probe.Log = log; probe.InitFrames = initFrames; probe.LoadFrames = loadFrames;
            return probe;
        };
        // a takes 3 frames to load, b takes 2 frames to init, c takes 1 frame to load, so b's late
        // init must not reorder the loads.
        Probe a = add("a", 0, 3), b = add("b", 2, 0), c = add("c", 0, 1);
        Host.EndScene();
        // With null as the anchor each loader goes to the end; inserting c before b then gives the
        // order a, c, b, settings, which the asserts below check.
        foreach (var loader in new Loader[] { a, b, settings })
            manager.InsertBefore(null, loader);
        manager.InsertBefore(b, c);
        settings.OnLoadCompleted += sender => log.Add("loaded settings");

        manager.Init();
        Assert.Equal(new[] { "init a", "init c", "init b" }, log);
        Assert.True(Host.WaitUntil(() => settings.Loaded, 5));
        // The filter keeps "load" and "loaded" entries and drops "init" and "start"; each load
        // starts only after the previous one logged loaded.
        Assert.Equal(new[] { "load a", "loaded a", "load c", "loaded c", "load b", "loaded b", "loaded settings" },
            log.Where(s => s.StartsWith("load")));
        // c's Start ran before the first load began.
        Assert.True(log.IndexOf("start c") < log.IndexOf("load a"));
        Assert.True(a.Loaded && b.Loaded && c.Loaded);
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
        // Written to the persistent data folder before the scene starts, so the loader reads this
        // config instead of the shipped one.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "config.xml"), @"<config><settings/>
  <vars><var name=""f"">1.5</var><var name=""b"">true</var><var name=""v"">(1, -2.5)</var><var name=""s"">text</var></vars>
  <paths><path tag=""site"">http://host</path><path tag=""page"">$site$/a\b</path><path tag=""cache"">$persistentDataPath$/c</path>
    <path tag=""odd"">$nothing$/x</path><path tag=""early"">$late$/x</path><path tag=""late"">y</path></paths></config>");
        StartScene();
        var config = Config.GetInstance();
        Assert.Equal("http://host/a/b", config.GetPath("page"));
        Assert.Equal(Application.persistentDataPath + "/c", config.GetPath("cache"));
        // An unknown tag keeps its name without the dollar signs.
        Assert.Equal("nothing/x", config.GetPath("odd"));
        // "early" names "late", which is declared after it, and gets the bare name rather than
        // late's value "y".
        Assert.Equal("late/x", config.GetPath("early"));
        Assert.Null(config.GetPath("missing"));
        Assert.Equal(1.5f, (float)config.GetVar("f"));
        Assert.True((bool)config.GetVar("b"));
        Assert.Equal(new Vector2(1, -2.5f), (Vector2)config.GetVar("v"));
        Assert.Equal("text", (string)config.GetVar("s"));
        // A missing var reads as an empty string, so casting it to float throws instead.
        Assert.Equal("", (string)config.GetVar("missing"));
        Assert.Throws<FormatException>(() => (float)config.GetVar("missing"));
        Assert.True(config.HasSetting("cursor"));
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
        // Setting the culture raises OnCultureChanged with the new culture and switches later
        // lookups.
        locale.CurrentCulture = new CultureInfo("en-GB");
        Assert.Equal("en-GB", changed.Name);
        Assert.Equal("Quit the app?", (string)locale.GetText("app_exit"));
        Assert.Equal("Room 3", locale.GetTextAndFormat("hotspot_room", 3));
        // An explicit culture overrides the current one for that single lookup.
        Assert.Equal("Sala", locale.GetText("analytics_room", locale.DefaultCulture));
    }
}
