/*
 * Tests show and hide on screens built under a fresh Canvas and EventSystem, then check the
 * window's Status, active flag, CanvasGroup, effect values and the order of its hooks and events.
 * xUnit makes a new instance per test, so the constructor and Dispose wrap each test. AddScreen
 * builds screens while the scene is open, and StartScene ends the scene and runs one frame so
 * their components start. Tests then move time with Host.Frame and Host.Wait, or press buttons
 * through Host.Execute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Calsazo.Window;
using DESM;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The window rules the screens rest on: states and events of show and hide, effects, the splash
/// at start-up and the modal's callbacks.
/// </summary>
[Collection("Engine")]
public class WindowTests : IDisposable
{
    /// <summary>
    /// A fresh Guid per instance keeps each test's data folder apart, and Dispose deletes it with
    /// everything in it.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body, so this keeps the writer that was in
    /// place before the constructor swaps in hostOut, and Dispose puts it back.
    /// </summary>
    private readonly TextWriter output = Host.Out;
    private readonly StringWriter hostOut = new StringWriter();
    private GameObject canvas;

    public WindowTests()
    {
        // Reset runs first, so the writer set on the next line is the one in place for this test.
        Host.Reset();
        Host.Out = hostOut;
        // CreateDirectory returns the directory's info, and its FullName gives the absolute path.
        Application.persistentDataPath = Directory.CreateDirectory(folder).FullName;
        Host.BeginScene();
        canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    public void Dispose()
    {
        Host.Reset();
        Host.Out = output;
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A screen that logs its hooks with the window's status at each.
    /// </summary>
    private class Probe : UIBaseScreen
    {
        public readonly List<string> Log = new List<string>();

        protected override void ShowStarted(UIWindow sender) { Log.Add("ShowStarted " + sender.Status); }
        protected override void ShowCompleted(UIWindow sender) { Log.Add("Show " + sender.Status); }
        protected override void HideStarted(UIWindow sender) { Log.Add("HideStarted " + sender.Status); }
        protected override void HideCompleted(UIWindow sender) { Log.Add("Hide " + sender.Status); }
    }

    /// <summary>
    /// The window and any effect components go on the object before T, so T is always added last,
    /// to an object that already carries them.
    /// </summary>
    private T AddScreen<T>(params Type[] effects) where T : UIBaseScreen
    {
        var screen = new GameObject(typeof(T).Name, typeof(RectTransform));
        screen.transform.SetParent(canvas.transform, false);
        screen.AddComponent<UIAnimatedWindow>();
        foreach (var effect in effects)
            screen.AddComponent(effect);
        return screen.AddComponent<T>();
    }

    private static void StartScene()
    {
        // Screens must be added before this ends the scene, and the frame after it lets them
        // start.
        Host.EndScene();
        Host.Frame(1 / 60f);
    }

    [Fact]
    public void AWindowStartsHiddenAndInactiveThenShowsAndHidesThroughItsStatesAndEvents()
    {
        var probe = AddScreen<Probe>();
        StartScene();

        Assert.True(probe.Window.Initialized);
        Assert.Equal(UIWindow.State.Hidden, probe.Window.Status);
        // Its object stays active through the first frame and the next, so the behaviours in it start too.
        Host.Frame(1 / 60f);
        Assert.True(probe.gameObject.activeSelf);
        Host.Frame(1 / 60f);
        Assert.False(probe.gameObject.activeSelf);
        Assert.Empty(probe.Log);

        probe.Show();
        // The second Show adds no log entries, so a repeated call on a visible window does
        // nothing. Hide below is checked the same way.
        probe.Show();
        Assert.Equal(new[] { "ShowStarted Showing", "Show Visible" }, probe.Log);
        Assert.True(probe.gameObject.activeSelf);
        Assert.True(probe.GetComponent<CanvasGroup>().interactable);

        probe.Log.Clear();
        probe.Hide();
        probe.Hide();
        Assert.Equal(new[] { "HideStarted Hiding", "Hide Hidden" }, probe.Log);
        Assert.False(probe.gameObject.activeSelf);
    }

    [Fact]
    public void EffectsRunOverTheAnimTimeAndAnImmediateRunStillCompletes()
    {
        var probe = AddScreen<Probe>(typeof(UIWindowFadeEffect), typeof(UIWindowPositionSlideEffect));
        StartScene();
        var window = probe.Window;
        var slide = window.GetEffect<UIWindowPositionSlideEffect>();
        slide.Orientation = UIWindowSlideEffect.OrientationType.Vertical;
        slide.StartOffset = 100;
        var group = probe.GetComponent<CanvasGroup>();
        var rect = (RectTransform)probe.transform;

        // With 0.5 seconds, the wait of 0.25 lands midway, with y strictly between its start of
        // 100 and its end of 0. The further wait of 0.4 brings the total to 0.65, past the end, so
        // the effects finish at alpha 1 and y 0.
        window.AnimTime = 0.5f;
        probe.Show();
        Assert.Equal(UIWindow.State.Showing, window.Status);
        Assert.True(window.IsBusy);
        Assert.Equal(0f, group.alpha);
        Assert.Equal(100f, rect.anchoredPosition.y);
        Host.Wait(0.25f);
        Assert.Equal(UIWindow.State.Showing, window.Status);
        Assert.InRange(rect.anchoredPosition.y, 1f, 99f);
        Host.Wait(0.4f);
        Assert.Equal(UIWindow.State.Visible, window.Status);
        Assert.False(window.IsBusy);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(0f, rect.anchoredPosition.y);

        // A time of 0 completes the hide within the call, with no frame run, and the log shows
        // both hooks still fire in order.
        probe.Hide(0);
        Assert.Equal(UIWindow.State.Hidden, window.Status);
        Assert.False(probe.gameObject.activeSelf);
        Assert.Equal(0f, group.alpha);
        probe.Show(0);
        Assert.Equal(UIWindow.State.Visible, window.Status);
        Assert.Equal(new[] { "ShowStarted Showing", "Show Visible", "HideStarted Hiding", "Hide Hidden", "ShowStarted Showing", "Show Visible" }, probe.Log);
    }

    [Fact]
    public void TheSplashStartsVisibleAndHidesOnceEveryWindowIsInitialized()
    {
        var splash = AddScreen<UILoadingScreen>();
        var probe = AddScreen<Probe>();
        // A window inside a screen: the screen waits for it before it hides and reports.
        var inner = new GameObject("Inner", typeof(RectTransform));
        inner.transform.SetParent(probe.transform, false);
        inner.AddComponent<UIAnimatedWindow>();
        var manager = new GameObject("InterfaceManager").AddComponent<InterfaceManager>();
        manager.Canvas = canvas.GetComponent<Canvas>();
        var loaderManager = new GameObject("Controllers").AddComponent<LoaderManager>();
        // The interface manager is handed to the loader before the scene ends, so Init below
        // reaches it.
        loaderManager.InsertBefore(null, manager);
        Host.EndScene();

        var log = new List<string>();
        splash.Window.OnShow += w => log.Add("splash shown");
        splash.Window.OnHideStarted += w => log.Add("splash hides, all initialized: " + manager.ScreensInitialized);
        loaderManager.Init();
        // The assert fails unless Loaded becomes true within the limit of 5 passed here.
        Assert.True(Host.WaitUntil(() => manager.Loaded, 5));

        // The splash was shown first, and ScreensInitialized was already true when its hide began,
        // including the inner window.
        Assert.Equal(new[] { "splash shown", "splash hides, all initialized: True" }, log);
        Assert.True(inner.GetComponent<UIWindow>().Initialized);
        Assert.False(splash.gameObject.activeSelf);
        Assert.Equal(UIWindow.State.Hidden, probe.Window.Status);
        // Initializing the probe calls none of its hooks and leaves it hidden.
        Assert.Empty(probe.Log);
    }

    [Fact]
    public void TheModalHidesAndThenRunsTheCallbackOfTheButtonPressed()
    {
        var modal = AddScreen<UIModalWindow>();
        StartScene();
        var log = new List<string>();
        // With only an accept callback, the cancel button stays inactive.
        modal.Show("Retry?", () => log.Add("accept " + modal.Window.Status));
        var cancel = modal.transform.Find("cancelButton").gameObject;
        Assert.Equal(UIWindow.State.Visible, modal.Window.Status);
        Assert.Equal("Retry?", GameObject.Find("Canvas/UIModalWindow/messageLabel").GetComponent<Text>().text);
        Assert.False(cancel.activeSelf);
        Host.Execute("click Canvas/UIModalWindow/acceptButton");
        // The callback saw Status Hidden, so the modal finished hiding before the button's
        // callback ran.
        Assert.Equal(new[] { "accept Hidden" }, log);

        modal.Show("Leave?", () => log.Add("accept"), () => log.Add("cancel " + modal.Window.Status));
        // Passing a cancel callback turns the cancel button back on for this call.
        Assert.True(cancel.activeSelf);
        Host.Execute("click Canvas/UIModalWindow/cancelButton");
        Assert.Equal(new[] { "accept Hidden", "cancel Hidden" }, log);
        Assert.False(modal.gameObject.activeSelf);
    }
}
