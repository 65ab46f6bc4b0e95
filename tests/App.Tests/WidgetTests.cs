/*
 * These tests check UI widgets through host commands and the host's "inspect" and "show" dumps.
 * Most build the widgets example scene with Start, which waits until the locale manager has
 * loaded. A few build the main viewer, or build the example scene directly to time it from the
 * start. Find includes inactive children, and Of joins a projection of items with spaces; together
 * they turn widget state into short strings that are compared with expected text. The last test
 * wires a plugin and a Linux-side object that sends a message to the plugin's listener object by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Calsazo.Plugins;
using Calsazo.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The widgets that neither scene places, through the start's example (start/run.sh widgets) and
// the host's input; the accordion and the tab groups through the main scene's panels.
[Collection("Engine")]
public class WidgetTests : SceneTest
{
    public WidgetTests() : base(false)
    {
        // The platform is set before any scene is built; Start sets it again from its own
        // argument.
        Application.platform = RuntimePlatform.WebGLPlayer;
    }

    // The example, once its loaders have loaded.
    private void Start(RuntimePlatform platform = RuntimePlatform.WebGLPlayer)
    {
        Application.platform = platform;
        Scenes.Build(Widgets.Name);
        // The locale manager is polled for up to five seconds, and the log is the failure message.
        Assert.True(Host.WaitUntil(() => LocaleManager.GetInstance().Loaded, 5), log.ToString());
        // A short wait after loading lets the first frames run before a test acts.
        Do("wait 0.1");
    }

    /// <summary>
    /// GameObject.Find needs the object at the path to be active, but the component is searched for
    /// on inactive children as well.
    /// </summary>
    private static T Find<T>(string path) => GameObject.Find(path).GetComponentInChildren<T>(true);

    /// <summary>
    /// Of(["a", "b"], s =&gt; s) gives "a b".
    /// </summary>
    private static string Of<T>(IEnumerable<T> items, Func<T, object> show) => string.Join(" ", items.Select(show));

    [Theory]
    [InlineData("MoveHorizontalTransitionGroup")]
    [InlineData("MoveVerticalTransitionGroup")]
    [InlineData("SlideHorizontalTransitionGroup")]
    [InlineData("SlideVerticalTransitionGroup")]
    [InlineData("FlipTransitionGroup")]
    [InlineData("FlipHorizontalTransitionGroup")]
    [InlineData("FlipVerticalTransitionGroup")]
    public void ATransitionGroupPagesThroughItsWindowsAsARing(string group)
    {
        Start();
        var path = "Canvas/transitions/" + group + "/";
        var windows = Find<TransitionBaseGroup>(path.TrimEnd('/')).Windows;
        // Each group starts on its first window, with the other two hidden.
        Assert.Equal("Visible Hidden Hidden", Of(windows, w => w.Status));

        Do("click " + path + "next", "wait 0.1");
        // After 0.1 seconds the transition is still under way: the first window is hiding and the
        // second is showing.
        Assert.Equal("Hiding Showing Hidden", Of(windows, w => w.Status));
        // Dropped while the windows are busy.
        Do("click " + path + "next", "wait 1.2");
        // The second click came while the windows were busy, so after 1.2 seconds the group has
        // moved exactly one step, to the second window.
        Assert.Equal("Hidden Visible Hidden", Of(windows, w => w.Status));
        var shown = Output("inspect " + path + "page2");
        // At the end of a transition the shown page has a neutral position, size, scale and
        // rotation and is fully opaque.
        Assert.Contains("anchoredPosition (0.0, 0.0), sizeDelta (100.0, 100.0), localScale (1.0, 1.0, 1.0), localEulerAngles (0.0, 0.0, 0.0)", shown);
        Assert.Contains("CanvasGroup: alpha 1.0", shown);
        Do("click " + path + "previous", "wait 1.2", "click " + path + "previous", "wait 1.2");
        // Two steps back from the second window reach the first and then wrap to the third. Hidden
        // windows are also deactivated.
        Assert.Equal("Hidden:False Hidden:False Visible:True", Of(windows, w => w.Status + ":" + w.gameObject.activeSelf));
    }

    [Fact]
    public void ADraggableWindowMovesWithinItsAreaAndHidesWhenDroppedOutside()
    {
        Start();
        Do("drag Canvas/windows/area/panel 50 20", "wait 0.5");
        // A drag that stays inside the area moves the panel by exactly the drag.
        Assert.Contains("anchoredPosition (50.0, 20.0)", Output("inspect Canvas/windows/area/panel"));
        Do("drag Canvas/windows/area/panel 200 0", "wait 1.2");
        // A drag of 200 takes the panel out of its area, so it hides.
        Assert.DoesNotContain("panel: panel", Output("show"));
        // UINavigateAction shows it again.
        Do("click Canvas/windows/showPanel", "wait 1.2");
        Assert.Contains("Canvas/windows/area/panel: panel", Output("show"));
    }

    [Fact]
    public void AWindowListenerMirrorsItsWindowOntoOthersThatTheInitializerWoke()
    {
        Start();
        // Every animated window under the initializer counts as initialized, including inactive
        // ones.
        Assert.All(Find<UIWindowInitializer>("Canvas/windows").GetComponentsInChildren<UIAnimatedWindow>(true), w => Assert.True(w.Initialized));

        Do("click Canvas/windows/showMain", "wait 0.6");
        // The dump's indentation shows the side window shown under main, and the badge shown
        // alongside.
        Assert.Contains("main: main\n    Canvas/windows/initializer/side: side\n  Canvas/windows/badge: badge", Output("show"));
        Do("click Canvas/windows/hideMain", "wait 0.6");
        Assert.DoesNotContain("Canvas/windows/initializer", Output("show"));
        // After hiding, the badge is inactive, so GameObject.Find returns null.
        Assert.Null(GameObject.Find("Canvas/windows/badge"));
    }

    [Fact]
    public void ATimePickerStepsRoundItsRangesAndClosesOnSubmitOrCancel()
    {
        Start();
        const string picker = "Canvas/timePicker/TimePicker/";
        var window = Find<UIAnimatedWindow>("Canvas/timePicker");
        var calls = new List<string>();
        var timePicker = window.GetComponent<TimePicker>();
        // The handlers record each call in order, so the final check sees submits and cancels as a
        // sequence.
        timePicker.OnSubmit += sender => calls.Add("submit " + timePicker.FormattedDate);
        timePicker.OnCancel += sender => calls.Add("cancel");
        Func<string> time = () => Label(picker + "hourText") + ":" + Label(picker + "minuteText");

        Do("click Canvas/timePicker/open", "wait 0.6");
        Assert.Equal("12:00", time());
        // Twelve hour steps from 12 wrap to 00. One minute step back from 00 gives 55, so minutes
        // move in steps of five and wrap without touching the hour.
        Do(Enumerable.Repeat("click " + picker + "hourNextButton", 12).Append("click " + picker + "minutePrevButton").ToArray());
        Assert.Equal("00:55", time());
        // The minute steps from 55 to 00, the hour from 00 back to 23, and the minute on to 05,
        // giving 23:05.
        Do("click " + picker + "minuteNextButton", "click " + picker + "hourPrevButton", "click " + picker + "minuteNextButton");
        Assert.Equal("23:05", time());
        Do("click " + picker + "submitButton", "wait 0.6");
        Assert.Equal(UIWindow.State.Hidden, window.Status);

        // Only a click on the background itself cancels.
        Do("click Canvas/timePicker/open", "wait 0.6", "click " + picker + "titleLabel");
        // A click on the title, inside the picker, leaves it open.
        Assert.Equal(UIWindow.State.Visible, window.Status);
        // The background and the cancel button each cancel, which gives the two cancels expected
        // below.
        Do("click " + picker + "background", "wait 0.6", "click Canvas/timePicker/open", "wait 0.6", "click " + picker + "cancelButton");
        Assert.Equal(new[] { "submit 23:05", "cancel", "cancel" }, calls);
    }

    [Fact]
    public void ABetterScrollRectRecyclesAFewViewsOverItsAdapterAndDropsRowsDraggedOut()
    {
        Start();
        const string content = "Canvas/lists/list/viewport/content";
        // Lists the data ids of the active row views, in hierarchy order.
        Func<string> shown = () => Of(GameObject.Find(content).GetComponentsInChildren<RowView>(), v => v.Data.Id);
        // Five views cover the viewport, over rows with ids 0 to 19.
        Assert.Equal("0 1 2 3 4", shown());
        // Filtered to two rows, then cleared, it covers its viewport again and preloads.
        Do("type Canvas/lists/filter 2");
        // The filter "2" leaves only rows 2 and 12.
        Assert.Equal("2 12", shown());
        Do("type Canvas/lists/filter");
        Assert.Equal("0 1 2 3 4", shown());

        Do("type Canvas/lists/filter 1");
        // The filter "1" matches more rows than there are views, so the first five are shown.
        Assert.Equal("1 10 11 12 13", shown());
        Do("click Canvas/lists/descending");
        // Descending order puts row 19 first.
        Assert.Equal("19 18 17 16 15", shown());
        Do("click Canvas/lists/list", "scroll -2.5");
        // A scroll of -2.5 moves the list by two rows and the content to y 50.
        Assert.Equal("17 16 15 14 13", shown());
        Assert.Contains("anchoredPosition (0.0, 50.0)", Output("inspect " + content));

        Do("drag " + content + "/RowView(Clone) 0 -400");
        Assert.Contains("Canvas/lists/drops/RowDrop(Clone): row 17", Output("show"));
        // The dragged row 17 is dropped into the drop area, which places it at y -250.
        Assert.Contains("anchoredPosition (0.0, -250.0)", Output("inspect Canvas/lists/drops/RowDrop(Clone)"));
        Assert.Null(GameObject.Find("Canvas/lists/cursors/RowCursor(Clone)"));
        // After the drop the drag cursor is gone and the list takes input again.
        Assert.True(Find<BetterScrollRect>("Canvas/lists").IsEnabled);
    }

    // In loop mode the list runs on past its last row to its first, and back again: each view
    // shows five rows in the ring's order.
    [Fact]
    public void ALoopingListWrapsRoundItsRows()
    {
        Start();
        Func<List<int>> shown = () => GameObject.Find("Canvas/lists/list/viewport/content").GetComponentsInChildren<RowView>().Select(v => v.Data.Id).ToList();
        // Loop mode is switched on through reflection on the private "loop" field before any
        // scrolling.
        typeof(BetterScrollRect).GetField("loop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Find<BetterScrollRect>("Canvas/lists"), true);
        Do("click Canvas/lists/list");
        var seen = new List<List<int>>();
        // On until the view holds both ends, then back.
        for (var i = 0; i < 12 && !(shown().Contains(19) && shown().Contains(0)); i++)
        {
            Do("scroll -2.5", "wait 0.1");
            seen.Add(shown());
        }
        for (var i = 0; i < 4; i++)
        {
            Do("scroll 2.5", "wait 0.1");
            seen.Add(shown());
        }
        // Each view must show five consecutive ids modulo 20; a view starting at 18 must read 18
        // 19 0 1 2.
        Assert.All(seen, rows => Assert.Equal(Enumerable.Range(rows[0], 5).Select(id => id % 20), rows));
        Assert.Contains(seen, rows => rows.Contains(0) && rows.Contains(19));
    }

    [Fact]
    public void ABetterToggleGroupReportsEachNewlyActiveToggle()
    {
        Start();
        var changes = new List<string>();
        // OnChange receives the toggle that has just become active.
        Find<BetterToggleGroup>("Canvas/toggles").OnChange += toggle => changes.Add(toggle.name);

        Do("click Canvas/toggles/option1", "click Canvas/toggles/option2", "click Canvas/toggles/option0");
        Assert.Equal(new[] { "option1", "option2", "option0" }, changes);
        Assert.Contains("option0 [Toggle on]: option 0\n  Canvas/toggles/option1 [Toggle off]", Output("show"));
    }

    // The navigation panel's section tabs are an accordion's elements: one open at a time, to its
    // header (empty) and its content, the sub-section tabs (100), over the accordion's time. Each
    // holds its sub-section tabs' group, selected through it and cleared with it. The header's
    // selected language tab alone shows its background.
    [Fact]
    public void SectionTabsOpenOneAtATimeOverTheirNestedTabsAndTheSelectedTabShowsItsBackground()
    {
        using var server = new ContentFixture();
        // The fixture writes its own config into the folder before StartViewer reads it.
        server.WriteConfig(folder);
        StartViewer();
        Do("click Canvas/UIHomeScreen/button");
        Assert.True(Host.WaitUntil(() => Screen<UIPanorama>().Loaded, 20), log.ToString());
        Do("wait 1", "click Canvas/Tutorial/skipButton");
        const string items = "Canvas/UINavigation/defaultItemsContainer/items/";
        var sections = new[] { "Prehistoria", "Antigüedad" };
        // The regex takes the second number of "preferred (w, h)", the preferred height.
        Func<string> heights = () => Of(sections, s => Regex.Match(Output("inspect " + items + s), @"preferred \(.*?, (.*?)\)").Groups[1].Value);
        // A group with no selection reads "-" through the null-conditional and ?? operators.
        Func<string> selected = () => Of(sections, s => Find<UITabGroup>(items + s + "/content/children").SelectedItem?.name ?? "-");
        Assert.Equal("100.0 0.0 | Paleolítico -", heights() + " | " + selected());

        Do("click " + items + "Antigüedad", "wait 0.1");
        Assert.Equal("- Íberos", selected());
        // Just 0.1 seconds after the click, Antigüedad is partway open, with a height strictly
        // between 0 and 100.
        Assert.InRange(Find<LayoutElement>(items + "Antigüedad").preferredHeight, 1, 99);
        Do("wait 0.5");
        Assert.Equal("0.0 100.0", heights());
        // Back into Neolítico, its tab selects Prehistoria's.
        Do("click Canvas/UIPanoNavigator/previousButton", "wait 1");
        // Stepping back to 102 opens Prehistoria again.
        Assert.Equal("100.0 0.0 | Neolítico -", heights() + " | " + selected());

        const string languages = "Canvas/UIHeader/languages/UILanguageTab(Clone)#";
        // Reads the background colour hex of language tabs 1 and 2 from their inspect dumps.
        Func<string> backgrounds = () => Of(new[] { 1, 2 }, i => Regex.Match(Output("inspect " + languages + i + "/background"), "color #(\\w+)").Groups[1].Value);
        Assert.Equal("FFFFFFFF FFFFFF00", backgrounds());
        Do("click " + languages + "2");
        // Selecting tab 2 swaps the two backgrounds.
        Assert.Equal("FFFFFF00 FFFFFFFF", backgrounds());
    }

    [Fact]
    public void APoolLendsClonesOfItsPrefabAndTakesThemBackUnset()
    {
        Start();
        Do("click Canvas/pools/load", "click Canvas/pools/load");
        var rows = Find<PooleableDataBehaviour>("Canvas/pools/rows");
        // Two loads leave three active rows, numbered 0 to 2.
        Assert.Contains("rows/RowItem(Clone): row 0\n    Canvas/pools/rows/RowItem(Clone): row 1\n    Canvas/pools/rows/RowItem(Clone): row 2\n  Canvas/pools/load", Output("show"));
        // The count includes inactive items, so the pool holds three instances in all.
        Assert.Equal(3, rows.GetComponentsInChildren<RowItem>(true).Length);

        Do("click Canvas/pools/clear");
        Assert.DoesNotContain("RowItem", Output("show"));
        // Cleared items remain as inactive children, each with its Data set to null.
        Assert.All(rows.GetComponentsInChildren<RowItem>(true), item => Assert.Null(item.Data));
    }

    [Fact]
    public void AMonoBehaviourPoolStopsTheWorkOfWhatItTakesBack()
    {
        Start();
        // The first click starts the counter and the second, 0.2 seconds later, stops it.
        Do("click Canvas/pools/count", "wait 0.2", "click Canvas/pools/count");
        var frames = Label("Canvas/pools/counter");
        Do("wait 0.2");
        // While stopped, the label does not change over 0.2 seconds.
        Assert.Equal(frames, Label("Canvas/pools/counter"));
        Do("click Canvas/pools/count", "wait 0.05");
        Assert.NotEqual(frames, Label("Canvas/pools/counter"));
        // Starting again reuses the one Counter component rather than adding another.
        Assert.Single(GameObject.Find("Canvas/pools/counter").GetComponents<Counter>());
    }

    [Fact]
    public void AnAudioClipPoolPlaysItsClipAndTakesTheSourceBackWhenItEnds()
    {
        Start();
        Do("click Canvas/pools/play");
        var source = Find<AudioSource>("Canvas/pools/sounds");
        Assert.True(source.isPlaying);
        // While the clip plays, its pooled source object is active.
        Assert.Contains(": active", Output("inspect Canvas/pools/sounds/AudioClip(Clone)"));
        Do("wait 0.6");
        // After 0.6 seconds the clip has ended, and the source's object is inactive again.
        Assert.Contains(": inactive", Output("inspect Canvas/pools/sounds/AudioClip(Clone)"));
        Assert.False(source.isPlaying);
    }

    /// <summary>
    /// A subclass of Row is used to show that resolution also works through a base type.
    /// </summary>
    public class BigRow : Row { }

    [Fact]
    public void APoolMapperResolvesADataTypeToThePoolWhosePrefabCarriesItsView()
    {
        Start();
        var drops = Find<PooleableBehaviour>("Canvas/lists/drops");
        var rows = Find<PooleableBehaviour>("Canvas/pools/rows");
        var mapper = new PoolMapper(new[] { drops, rows });

        // Binding succeeds here because one of the two pools' prefabs carries a RowItem, and
        // BindDefault with Text also returns true.
        Assert.True(mapper.Bind<Row, RowItem>() && mapper.BindDefault<Text>());
        // Binding fails for Image, so strings are left unbound.
        Assert.False(mapper.Bind<string, Image>());
        Assert.Same(rows, mapper.Resolve(new BigRow()));
        // A string has no binding of its own, so it falls back to the default pool, drops.
        Assert.Same(drops, mapper.Resolve("text"));
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true)]
    [InlineData(RuntimePlatform.WebGLPlayer, false)]
    public void PhoneHelpersEnlargeTheirObjectsAndShowOrHideThemOnAPhone(RuntimePlatform platform, bool phone)
    {
        Start(platform);
        // The five objects' inspect dumps are joined into one text so each expected fragment can
        // be found anywhere in it.
        var inspected = string.Join("", new[] { "label", "button", "cell", "line", "dialog" }.Select(o => Output("inspect Canvas/layout/" + o)));

        // On a phone the fragments are the enlarged values; on the web they are the base values.
        foreach (var part in phone ? new[] { "fontSize 28", "sizeDelta (150.0, 60.0)", "preferred (240.0", "anchoredPosition (41.5, 0.0)", "padding (75, 75, 75, 75), spacing 50.0" }
            : new[] { "fontSize 14", "sizeDelta (100.0, 40.0)", "preferred (80.0", "padding (0, 0, 0, 0), spacing 0.0" })
            Assert.Contains(part, inspected);
        // Each matching dump line is split at ": " and the label after it is kept, so the result
        // lists which helper objects are shown.
        Assert.Equal(phone ? "phone only" : "web only web only", string.Join(" ", Output("show").Split('\n').Where(l => l.Contains("Desactiv") || l.Contains("OnlyWeb")).Select(l => l.Split(": ")[1])));
    }

    [Fact]
    public void StretchFitsAPictureIntoItsBoundsAndARaycastMaskLetsClicksThroughClearPixels()
    {
        Start();
        Assert.Contains("sizeDelta (100.0, 50.0)", Output("inspect Canvas/layout/bounds/picture"));
        // Each picture is fitted inside its bounds, wide for the picture and tall for the icon.
        Assert.Contains("sizeDelta (50.0, 100.0)", Output("inspect Canvas/layout/bounds/icon"));
        var stretch = Find<StretchRawImage>("Canvas/layout/bounds/picture");
        stretch.Scale = ScaleMode.ScaleAndCrop;
        // In ScaleAndCrop mode the picture fills its bounds and crops through uvRect.
        Assert.Contains("sizeDelta (100.0, 100.0)", Output("inspect Canvas/layout/bounds/picture"));
        Assert.Contains("uvRect (0.2, 0.0, 0.5, 1.0)", Output("inspect Canvas/layout/bounds/picture"));
        stretch.GetComponent<RawImage>().texture = new Texture2D(100, 400, TextureFormat.ARGB32, false);
        // After the texture is swapped for a 100x400 one, a short wait lets the picture recompute
        // its uvRect.
        Do("wait 0.02");
        Assert.Contains("uvRect (0.0, 0.4, 1.0, 0.2)", Output("inspect Canvas/layout/bounds/picture"));

        // A click at x 40 lands on a clear pixel of the icon and passes through, so the toggle
        // stays off.
        Assert.Contains("icon lets the pointer through there", Output("click Canvas/layout/bounds/icon 40 50"));
        Assert.Contains("icon [Toggle off]", Output("show"));
        // At x 10 the click hits the icon and switches it on.
        Do("click Canvas/layout/bounds/icon 10 50");
        Assert.Contains("icon [Toggle on]", Output("show"));
        // Without a sprite it is a plain rect that takes clicks all over.
        Find<Image>("Canvas/layout/bounds/icon").sprite = null;
        // Without a sprite, the same point at x 40 takes the click and switches the toggle back
        // off.
        Do("click Canvas/layout/bounds/icon 40 50");
        Assert.Contains("icon [Toggle off]", Output("show"));
    }

    [Fact]
    public void LayoutHelpersFollowTheObjectsTheyWatch()
    {
        Start();
        var content = (RectTransform)GameObject.Find("Canvas/layout/scroll/content").transform;
        content.sizeDelta = new Vector2(300, 1200);
        Do("wait 0.02");
        // The watching layout element follows the content's width, with a height of -1.
        Assert.Contains("preferred (300.0, -1.0)", Output("inspect Canvas/layout/scroll"));
        // With content 1200 tall, the expected position is 1 - 200/1200, about 0.8333.
        Assert.Equal(1 - 200 / 1200f, Find<ScrollRect>("Canvas/layout/scroll").verticalNormalizedPosition, 4);
        // Emptied, it keeps a place it can scroll to.
        content.sizeDelta = new Vector2(300, 0);
        Do("wait 0.02");
        Assert.True(float.IsFinite(Find<ScrollRect>("Canvas/layout/scroll").verticalNormalizedPosition));
        // The popup is anchored to the top right corner.
        Assert.Contains("anchors (1.0, 1.0, 1.0, 1.0)", Output("inspect Canvas/popup"));
        // The popup is on the last line of the canvas's children in the dump.
        Assert.Contains("Canvas/popup: popup", Output("show").Split('\n').Where(l => l.StartsWith("Canvas/")).Last());
        Assert.Contains("texture 64x720", Output("inspect Canvas/layout/glass/rawImage"));

        Do("click Canvas/layout/contentShown", "wait 0.02");
        // Once the content is shown, the follower is no longer shown.
        Assert.DoesNotContain("follower", Output("show"));
    }

    [Fact]
    public void LocalizedLabelsFollowTheCultureFadingThroughTheChangeToTheLatestOneAskedFor()
    {
        Start();
        Func<string> labels = () => Label("Canvas/texts/localeLabel") + " " + Label("Canvas/texts/customLabel");
        // The labels start in Spanish.
        Assert.Equal("Cancelar Compartir", labels());

        Do("click Canvas/texts/en-GB", "wait 0.5");
        Assert.Equal("Cancelar Compartir", labels());
        // Halfway through the fade the old text remains, partly transparent.
        Assert.InRange(Find<Text>("Canvas/texts/localeLabel").color.a, 0.01f, 0.99f);
        Do("wait 0.5");
        // After a full second the new text is showing.
        Assert.Equal("Cancel Share", labels());
        // Asked for again before the midpoint, the swap takes the latest; past it, a new text
        // plays back from the mirrored point of the fade-out.
        Do("wait 0.6", "click Canvas/texts/es-ES", "wait 0.3", "click Canvas/texts/en-GB", "wait 0.5");
        Assert.Equal("Cancel Share", labels());
        Do("wait 0.2", "click Canvas/texts/es-ES", "wait 0.4");
        Assert.Equal("Cancelar Compartir", labels());
        Do("wait 1.2");
        // Once the fades are over, the label is fully opaque.
        Assert.Equal(1f, Find<Text>("Canvas/texts/customLabel").color.a);
    }

    [Fact]
    public void FeedbackWidgetsAnimateOverTime()
    {
        // From the scene's start, when the dots start.
        Scenes.Build(Widgets.Name);
        var dots = Find<UILoadingIndicator>("Canvas/texts").GetComponentsInChildren<Image>();
        // A dot whose colour is white reads "-", and any other colour reads "o".
        Func<string> lit = () => Of(dots, d => d.color == Color.white ? "-" : "o");
        Host.Wait(0.4f);
        Assert.Equal("- - -", lit());
        Host.Wait(0.15f);
        // The pattern changes between 0.4 and 0.55 seconds after the build.
        Assert.Equal("o - -", lit());
        Host.Wait(0.5f);
        Assert.Equal("o o -", lit());
        Host.Wait(1.1f);
        Assert.Equal("o - o", lit());

        Do("click Canvas/texts/fade", "wait 1.05");
        // After 1.05 seconds the toast is shown.
        Assert.Contains("Canvas/texts/toast: toast", Output("show"));
        Do("wait 1.05");
        // After another 1.05 seconds the toast is inactive.
        Assert.Contains("toast: inactive", Output("inspect Canvas/texts/toast"));
        // Faded in again while it fades out, it shows its pulse whole.
        Do("click Canvas/texts/fade", "wait 1.5", "click Canvas/texts/fade", "wait 0.8");
        // When fading in restarts during the fade-out, the toast is still shown 0.8 seconds later.
        Assert.Contains("Canvas/texts/toast: toast", Output("show"));
    }

    // V22: the setting widgets save what the visitor sets through SettingsController and load it
    // again in the next run.
    [Fact]
    public void SettingsPersist()
    {
        Start();
        // A fresh run starts with "none" in the input field.
        Assert.Contains("UIInputFieldSetting [InputField]: none", Output("show"));
        Do("click Canvas/settings/UIToggleSetting", "choose Canvas/settings/UISliderSetting 7", "choose Canvas/settings/UIDropdownSetting 2",
            "type Canvas/settings/UIInputFieldSetting hello");

        // Host.Reset starts a second run; only the saved settings carry over to it.
        Host.Reset();
        Start();
        Assert.Contains("UIToggleSetting [Toggle on]\n  Canvas/settings/UISliderSetting [Slider 7]\n  Canvas/settings/UIDropdownSetting [Dropdown 2 c]\n"
            + "  Canvas/settings/UIInputFieldSetting [InputField]: hello", Output("show"));
    }

    // Escape's exit prompt turns the panorama's input off (a scroll no longer zooms);
    // EnableInputController turns it back on.
    [Fact]
    public void EnableInputControllerTurnsThePanoramasInputBackOn()
    {
        Start();
        Do("key Escape", "wait 1", "scroll -1", "wait 1");
        Assert.Contains("UIManModalWindow/messageLabel", Output("show"));
        // With the prompt open, the scroll leaves the camera at fov 60.
        Assert.Contains("PanoramaCamera [Camera]: rotation (0.0, 0.0, 0.0) fov 60.0", Output("show"));
        Do("click Canvas/enableInput", "scroll -1", "wait 1");
        // Once input is enabled again, the same scroll moves the field of view away from 60.
        Assert.DoesNotContain("fov 60.0", Output("show").Split('\n').First(l => l.StartsWith("PanoramaCamera [Camera]")));
    }

    public class Bridge : Plugin<Bridge>
    {
        /// <summary>
        /// The bridge passes its listener component's type to the plugin base.
        /// </summary>
        public Bridge() : base(typeof(BridgeListener)) { }
    }

    public class BridgeListener : MonoBehaviour
    {
        public string Page;
        public void OnPageStarted(string url) => Page = url;
    }

    public class LinuxBridge : LinuxPlugin
    {
        public LinuxBridge(string listener) : base(listener) { }
        /// <summary>
        /// The Linux side calls the listener's method by name, with the URL as its argument.
        /// </summary>
        public void Started(string url) => SendMessage("OnPageStarted", url);
    }

    [Fact]
    public void APluginsListenerObjectReceivesWhatItsPlatformPluginSends()
    {
        // The plugin instance supplies the name of its listener object, and the Linux side is
        // created with that name.
        var name = Plugin<Bridge>.Instance.ListenerName;
        var native = new LinuxBridge(name);
        native.Started("http://127.0.0.1/");

        Assert.Equal("BridgeEventsListener", native.GetListenerName());
        // Finding the listener object by that name shows the URL the Linux side sent.
        Assert.Equal("http://127.0.0.1/", GameObject.Find(name).GetComponent<BridgeListener>().Page);
    }
}
