/*
 * These tests drive the viewer's tour through host commands, each a verb followed by an object
 * path or arguments. They check the results in two places: AppLogic's singleton state, and scene
 * objects found by path or in the host's log and dumps. Do is overridden so that after the home
 * button, or after any command that moves to another panorama, Loaded waits for that panorama to
 * finish and for the loading screen to go. This keeps later assertions from reading a scene that
 * is still changing. Shown counts a window that is still animating in as shown.
 */
using System;
using System.IO;
using System.Linq;
using Calsazo.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tour (issue 7): free tour, moving, looking, routes, map, banner, tutorial, leaving,
/// analytics and the media cache, through the start's scene and the host's typed input.
/// </summary>
[Collection("Engine")]
public class TourTests : SceneTest
{
    private const string Home = "click Canvas/UIHomeScreen/button";
    private const string Next = "click Canvas/UIPanoNavigator/nextButton";
    private const string Previous = "click Canvas/UIPanoNavigator/previousButton";
    /// <summary>
    /// Ends with a slash so that a section name, and then its sub-paths, can be appended directly.
    /// </summary>
    private const string Tabs = "Canvas/UINavigation/defaultItemsContainer/items/";
    /// <summary>
    /// The route button is addressed by its generated name, which carries the route's label.
    /// </summary>
    private const string Route = "Canvas/UINavigation/routes/routesElement/content/routeButtons/[ Ruta de la piedra ] Route Button";
    // Windowed in the room selector, full screen on a container of its own.
    private const string Floors = "UIMap/floorsContainer/";

    /// <summary>
    /// The singleton is fetched again on every access rather than kept in a field.
    /// </summary>
    private static AppLogic App { get { return AppLogic.GetInstance(); } }

    private static bool Shown<T>() where T : UIBaseScreen
    {
        // Showing counts as well as Visible, so a window still animating in passes.
        return Screen<T>().Window.Status == UIWindow.State.Visible || Screen<T>().Window.Status == UIWindow.State.Showing;
    }

    /// <summary>
    /// Runs the commands; a move waits until the panorama it opens has loaded.
    /// </summary>
    protected override void Do(params string[] commands)
    {
        // The panorama is captured before each command so that a change caused by that command can
        // be detected afterwards.
        foreach (var command in commands)
        {
            var panorama = App.CurrentPanorama;
            Assert.True(Host.Execute(command));
            // Because && binds tighter than ||, this reads as Home, or a change to a non-null
            // panorama; a command that clears the panorama does not wait.
            if (command == Home || App.CurrentPanorama != panorama && App.CurrentPanorama != null)
                Loaded();
        }
    }

    private void Loaded()
    {
        // A fixed half-second pause comes before polling for up to 20 seconds. On a timeout the
        // whole log becomes the assertion message.
        Host.Wait(0.5f);
        Assert.True(Host.WaitUntil(() => Screen<UIPanorama>().Loaded && !Shown<UILoadingScreen>(), 20), log.ToString());
    }

    /// <summary>
    /// This throws a NullReferenceException when no panorama is current, so it is read only after
    /// the tour has started.
    /// </summary>
    private static uint Current { get { return App.CurrentPanorama.Id; } }

    private static bool Interactable(string path)
    {
        // GameObject.Find returns null for missing or inactive objects, so the button must be
        // active for this to succeed.
        return GameObject.Find(path).GetComponent<Button>().interactable;
    }

    private static UIPanoramaNavigationItem[] Arrows
    {
        // Without includeInactive, GetComponentsInChildren returns only active arrows, in
        // hierarchy order.
        get { return GameObject.Find("Canvas/UIPanorama/arrows").GetComponentsInChildren<UIPanoramaNavigationItem>(); }
    }

    [Fact]
    public void FreeTourShowsTheFirstPanoramaWithItsPanels()
    {
        StartViewer();
        Do(Home);

        Assert.Equal(100u, Current);
        Assert.Same(App.FreeCourse, App.CurrentCourse);
        Assert.Contains("GA event: Tipo de recorrido/Recorrido libre", log.ToString());
        // The skybox line lists all six faces at 8x8, so all six faces must have loaded.
        Assert.Contains("PanoramaCamera/skybox: Front 8x8, Back 8x8, Left 8x8, Right 8x8, Up 8x8, Down 8x8", Output("show"));
        Assert.Equal(CameraClearFlags.Skybox, Screen<UIPanorama>().InputController.GetComponent<Camera>().clearFlags);
        Assert.NotNull(GameObject.Find("Canvas/UIPanorama/hotspots/Bifaz (300)"));
        Assert.Equal(2, Arrows.Length);
        Assert.True(Shown<UIHeader>() && Shown<UINavigation>() && Shown<UIPanoNavigator>() && Shown<UIRoomSelector>());
        // At the first panorama of the first item there is nothing to step back to.
        Assert.False(Interactable("Canvas/UIPanoNavigator/previousButton"));
        Assert.Equal("Prehistoria", Label("Canvas/UIRoomSelector/titleLabel"));
    }

    [Fact]
    public void MoveStepsAcrossNavigationItemsAndStopsAtEitherEnd()
    {
        StartViewer();
        Do(Home, "click Canvas/Tutorial/skipButton", Next);
        Assert.Equal(101u, Current);
        // On out of Paleolítico into Neolítico, and on to the last panorama.
        Do(Next);
        Assert.Equal(102u, Current);
        Assert.Equal("Neolítico", Label("Canvas/UIRoomSelector/subtitleLabel"));
        Do(Next, Next);
        Assert.Equal(104u, Current);
        Assert.False(Interactable("Canvas/UIPanoNavigator/nextButton"));
        Assert.True(Interactable("Canvas/UIPanoNavigator/previousButton"));

        // Backward out of Íberos lands on the previous item's last panorama; so does the arrow.
        Do(Previous, Previous);
        Assert.Equal(102u, Current);
        // FindIndex is zero-based while the clone suffix is one-based, hence the +1: a backward
        // arrow at index 1 gives "#2". With no backward arrow it would give "#0".
        var back = Array.FindIndex(Arrows, a => a.Direction == UIPanorama.NavigationDirection.Backward) + 1;
        Do("click Canvas/UIPanorama/arrows/UIManPanoramaNavigationItem(Clone)#" + back);
        Assert.Equal(101u, Current);

        // The tabs go to their item's first panorama, and the panel follows.
        Do("click " + Tabs + "Antigüedad");
        Assert.Equal(103u, Current);
        // Selecting a tab switches its own toggle on.
        Assert.True(GameObject.Find(Tabs + "Antigüedad/toggle").GetComponent<Toggle>().isOn);
        Do("click " + Tabs + "Prehistoria/content/children/Neolítico");
        Assert.Equal(102u, Current);
        Assert.True(GameObject.Find(Tabs + "Prehistoria/toggle").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void LookingTurnsAndZoomsWithinTheRanges()
    {
        StartViewer();
        Do(Home, "click Canvas/Tutorial/skipButton");
        var input = Screen<UIPanorama>().InputController;
        var zoom = input.ZoomTarget;
        var hotspot = GameObject.Find("Canvas/UIPanorama/hotspots/Bifaz (300)/target").transform;
        var size = hotspot.localScale.x;

        // A horizontal drag of 200 turns the view, and a positive scroll lowers the zoom target.
        Do("drag PanoramaCamera 200 0", "scroll 0.5");
        Assert.True(input.RotationTargetY > 0);
        Assert.True(input.ZoomTarget < zoom);
        // A scroll of -100 pushes the zoom past its range, so the target is expected to stop at
        // ZoomRange.Max. The up button is held for 0.3 seconds to tilt the view.
        Do("scroll -100", "press Canvas/UIPanoNavigator/upButton", "wait 0.3", "release Canvas/UIPanoNavigator/upButton", "wait 0.3");
        Assert.Equal(input.ZoomRange.Max, input.ZoomTarget, 3);
        // Zoom eases toward its target rather than jumping, so the test polls until it is within
        // 0.5 of the maximum.
        Assert.True(Host.WaitUntil(() => input.Zoom > input.ZoomRange.Max - 0.5f, 3));
        // The camera's field of view is expected to track Zoom to three decimal places.
        Assert.Equal(input.Zoom, input.GetComponent<Camera>().fieldOfView, 3);
        // Zoomed out, the hotspots shrink.
        Assert.True(hotspot.localScale.x < size, size + " " + hotspot.localScale.x);
        Assert.True(input.RotationY > 0);
        // After holding the up button, the vertical target is expected to be at or below -1 and
        // not beyond VerticalRange.Min.
        Assert.InRange(input.RotationTargetX, input.VerticalRange.Min, -1);

        // The button toggles, so two clicks hide the hotspots and then show them again.
        Do("click Canvas/UIPanoNavigator/hotspotsButton");
        Assert.False(Screen<UIPanorama>().HotspotsVisible);
        Do("click Canvas/UIPanoNavigator/hotspotsButton");
        Assert.True(Screen<UIPanorama>().HotspotsVisible);

        // UI over the panorama takes its input: a drag over the navigation panel turns nothing.
        var turn = input.RotationTargetY;
        Do("drag Canvas/UINavigation 200 0");
        Assert.Equal(turn, input.RotationTargetY);
        Assert.True(input.IsEnabled);
    }

    [Fact]
    public void RouteToursItsPanoramasAndTheFreeCourseReturns()
    {
        StartViewer();
        Do(Home, "click Canvas/Tutorial/skipButton", "click " + Route);
        // This waits once more for the route's first panorama, whichever way Do's own check went.
        Loaded();

        Assert.Equal(50u, App.CurrentRoute.Id);
        Assert.Same(App.ThematicRoute, App.CurrentCourse);
        Assert.Contains("GA event: Tipo de recorrido/Recorrido temático/Ruta de la piedra", log.ToString());
        // Only the route's panoramas, in navigation order: Paleolítico holds 101 alone.
        Assert.Equal(101u, Current);
        Assert.Equal(new uint[] { 101 }, App.CurrentPanoramas.Select(p => p.Id));
        Assert.False(Interactable("Canvas/UIPanoNavigator/previousButton"));
        // Room 3 belongs to the route even though the route's first panorama is in another room.
        Assert.True(App.ThematicRoute.IsInCourse(App.GetRoom(3)));
        Do(Next);
        Assert.Equal(102u, Current);
        Do(Next, Next);
        Assert.Equal(104u, Current);
        Assert.False(Interactable("Canvas/UIPanoNavigator/nextButton"));

        // On a route a room opens the route's panorama in it.
        Do("click Canvas/UIRoomSelector/mapButton", "wait 0.3", "click " + Floors + "floorButtons/Planta 0", "click " + Floors + "Planta 0/room1");
        Assert.Equal(101u, Current);

        // Leaving the route restarts the free course at its first panorama, 100.
        Do("click Canvas/UINavigation/freeCourseButton");
        Loaded();
        Assert.Same(App.FreeCourse, App.CurrentCourse);
        Assert.Null(App.CurrentRoute);
        Assert.Equal(100u, Current);
    }

    [Fact]
    public void MapSwitchesFloorsAndGoesToRooms()
    {
        StartViewer();
        Do(Home, "click Canvas/Tutorial/skipButton");
        // After the tutorial, the map shows inside the room selector.
        Assert.True(Shown<UIMap>());
        // Windowed, without its full-screen close button.
        Assert.DoesNotContain("fullScreenCloseButton", Output("show"));

        Do("click " + Floors + "floorButtons/Planta 1");
        Assert.True(GameObject.Find(Floors + "Planta 1/room3").activeInHierarchy);
        // Inactive objects are not found by GameObject.Find, so another floor's room is null once
        // Planta 1 is selected.
        Assert.Null(GameObject.Find(Floors + "Planta 0/room1"));
        Do("click " + Floors + "Planta 1/room3");
        Assert.Equal(103u, Current);
        Assert.Equal(3, App.CurrentRoom.Number);
        // The room and floor follow the panorama that the room button opened.
        Assert.Equal("P1", App.CurrentFloor.Code);
        // The map closes; opened again, it marks the current room.
        Assert.True(Host.WaitUntil(() => !Shown<UIMap>(), 3));
        Do("click Canvas/UIRoomSelector/mapButton", "wait 0.3");
        var room = GameObject.Find(Floors + "Planta 1/room3").GetComponent<UIMapRoomButton>();
        // Reopened, the map's group has this very room button as its selected item.
        Assert.Same(room, room.Group.SelectedItem);
        Assert.Contains("GA event: Sala/Sala 3", log.ToString());
    }

    [Fact]
    public void BannerTutorialAndLeaving()
    {
        StartViewer();
        Do(Home);
        Assert.True(Shown<Tutorial>());
        Do("click Canvas/Tutorial/skipButton", "wait 1");
        Assert.False(Shown<Tutorial>());

        // A new section's first panorama brings the banner, which hides after its time.
        Do(Next, Next);
        // Two steps from 100 reach 102, the first panorama of Neolítico, which brings the banner.
        Assert.True(Shown<UIBanner>());
        Assert.Equal("Neolítico", Label("Canvas/UIBanner/subtitleLabel"));
        Assert.False(Shown<Tutorial>());
        Assert.True(Host.WaitUntil(() => !Shown<UIBanner>(), 10));

        // The logo asks, and accepting returns home.
        Do("click Canvas/UIHeader/logoButton", "wait 0.5");
        Assert.True(Shown<UIManModalWindow>());
        Do("click Canvas/UIManModalWindow/acceptButton", "wait 1");
        // Accepting the modal clears the course and hides the tour's screens.
        Assert.Null(App.CurrentCourse);
        Assert.True(Shown<UIHomeScreen>());
        Assert.False(Shown<UIHeader>() || Shown<UIPanorama>() || Shown<UINavigation>());
        // The map is deactivated, not merely hidden, so it is checked through activeInHierarchy.
        Assert.False(Screen<UIMap>().gameObject.activeInHierarchy);

        // Going to the background stops the analytics session, coming back starts it; Escape asks to
        // quit, and the end stops it again.
        Do("pause true");
        // TrimEnd drops the trailing newline so that EndsWith compares against the last line
        // written.
        Assert.EndsWith("GA session stop", log.ToString().TrimEnd());
        Do("pause false", "key Escape", "wait 0.5", "click Canvas/UIManModalWindow/acceptButton");
        // A short wait lets the quit line reach the log before the final check.
        Host.Wait(0.1f);
        // Entries are separated by "\n", so this checks the exact order of the last three lines.
        Assert.EndsWith("GA session start\nGA session stop\nQuit", log.ToString().TrimEnd());
    }

    [Fact]
    public void PhonesSwipeTheTutorialOnceAndOpenTheMapFullScreen()
    {
        StartViewer("mainMobile", RuntimePlatform.Android);
        Do(Home);
        var pages = GameObject.Find("Canvas/MobileTutorial/pages").GetComponent<UITabGroup>();
        // The tutorial pages may still be settling, so the test waits for the first page.
        Assert.True(Host.WaitUntil(() => pages.SelectedIndex == 0, 3));
        // Each leftward drag of 300 advances one page, so two drags reach index 2.
        Do("drag Canvas/MobileTutorial/pages -300 0", "drag Canvas/MobileTutorial/pages -300 0");
        Assert.Equal(2, pages.SelectedIndex);
        Do("click Canvas/MobileTutorial/skipButton", "wait 0.5");
        Assert.False(Shown<MobileTutorial>());
        var input = Screen<UIPanorama>().InputController;
        var zoom = input.ZoomTarget;
        Do("scroll 0.1");
        // A scroll changes the target by its amount times ZoomSpeed; with a ZoomSpeed of 10,
        // scroll 0.1 would lower the target by 1.
        Assert.Equal(zoom - 0.1f * input.ZoomSpeed, input.ZoomTarget, 3);

        Assert.False(Shown<UIRoomSelector>() || Shown<UIMap>());
        Do("click Canvas/UIHeader/container0/UIRoomSelectorMobileButton", "wait 0.5");
        Assert.True(Shown<UIMap>());
        // While the full-screen map is shown, panorama input is disabled; it comes back once the
        // map closes after a room is chosen.
        Assert.False(input.IsEnabled);
        Do("click " + Floors + "floorButtons/Planta 1", "click " + Floors + "Planta 1/room3");
        Assert.Equal(103u, Current);
        Assert.True(Host.WaitUntil(() => !Shown<UIMap>(), 3));
        Assert.True(input.IsEnabled);
        // A second tap opens it again, and its close button hides it.
        Do("click Canvas/UIHeader/container0/UIRoomSelectorMobileButton", "wait 0.5");
        Assert.True(Shown<UIMap>());
        Do("click UIMap/fullScreenWrapper/fullScreenCloseButton");
        Assert.True(Host.WaitUntil(() => !Shown<UIMap>(), 3));

        // The next start, with the setting kept, goes without the tutorial.
        Host.Reset();
        log = new StringWriter();
        Host.Out = log;
        StartViewer("mainMobile", RuntimePlatform.Android);
        Do(Home);
        Assert.False(Shown<MobileTutorial>());
    }

    [Fact]
    public void MediaComeFromTheCacheUnlessTheirTimestampRose()
    {
        StartViewer();
        Do(Home);
        var faces = Directory.GetFiles(Path.Combine(folder, "panoramas"), "*.timestamp");
        Assert.Equal(6, faces.Length);
        // Each cached image sits beside a file of the same name plus ".timestamp"; stripping that
        // suffix gives the image's path.
        var image = faces[0].Substring(0, faces[0].Length - ".timestamp".Length);
        var stale = faces[1].Substring(0, faces[1].Length - ".timestamp".Length);
        // Both images get the same old write time, so any rewrite shows up as a different time.
        var kept = new DateTime(2000, 1, 1);
        File.SetLastWriteTime(image, kept);
        File.SetLastWriteTime(stale, kept);
        // The server's timestamp for this one is newer than the one kept.
        File.WriteAllText(faces[1], "0");

        Host.Reset();
        log = new StringWriter();
        Host.Out = log;
        StartViewer();
        Do(Home);
        // The untouched image keeps that old time, so it was served from the cache; the image
        // whose timestamp file was changed was written again.
        Assert.Equal(kept, File.GetLastWriteTime(image));
        Assert.NotEqual(kept, File.GetLastWriteTime(stale));
    }
}
