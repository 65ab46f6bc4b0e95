/*
 * Base for a navigation mode over the current panorama list held by AppLogic. Show subscribes to
 * AppLogic panorama and navigation-item events and to UIPanorama arrow navigation, and registers
 * the course as current; Hide removes the subscriptions and hides the panels. Each panorama change
 * goes through Change, which waits, places a screenshot and shows the loader, fetches the points
 * of interest, then shows the panorama. Move walks through the list and crosses into neighbouring
 * navigation items at its ends. GoTo jumps straight to a panorama with the change events
 * suspended, and can open a point of interest once the panorama completes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public abstract class Course {
    /// <summary>
    /// Set by Move so that Change uses currentDirection rather than its argument. OnPanoramaChanged
    /// always passes Forward. The flag is cleared once the panorama is shown.
    /// </summary>
    private bool useCustomCurrentDirection;
    /// <summary>
    /// The point of interest chosen in GoTo(panorama, poi). OnPanoCompleted selects it after the
    /// panorama loads.
    /// </summary>
    private PoiData gotoPoi;
    /// <summary>
    /// Protected so subclasses can mark a Show call as part of a restore.
    /// </summary>
    protected bool restored;
    /// <summary>
    /// Set when AppLogic reports a new navigation item, and cleared at the next panorama
    /// completion, when the banner is shown once.
    /// </summary>
    private bool navigationItemChanged;
    /// <summary>
    /// Set to true once and never reset here, so the card taken from AppLogic.PoiId opens at most
    /// once per Course instance.
    /// </summary>
    private bool hotspotRestored;

    #region get|set
    public abstract CourseType Type { get; }

    public List<NavigationItemData> NavigationItems { get; protected set; }

    protected MonoBehaviour Context { get; private set; }

    /// <summary>
    /// Read from AppLogic on each access, so it always reflects the current list.
    /// </summary>
    protected ManPanoramaData[] Panoramas {
        get {
            return Controller<AppLogic>.GetInstance().CurrentPanoramas;
        }
    }

    protected abstract bool CanShowCard { get; }

    /// <summary>
    /// Rebuilt on every access: the distinct rooms of the current panoramas.
    /// </summary>
    private RoomData[] Rooms {
        get {
            return (from p in this.Panoramas select Controller<AppLogic>.GetInstance().GetRoom(p)).Distinct<RoomData>().ToArray<RoomData>();
        }
    }
    #endregion


    private UIPanorama.NavigationDirection currentDirection = UIPanorama.NavigationDirection.Forward;


    /// <summary>
    /// Stores the MonoBehaviour that Change, Move follow-ups and subclasses use to schedule delayed
    /// work.
    /// </summary>
    protected Course(MonoBehaviour context) {
        this.Context = context;
        // Each Course instance adds its own handler here, and nothing removes it.
        // The tutorial shows after a panorama finishes only if it is not completed and
        // AppLogic.PanoramaId is null.
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnCompleted += sender => {
            if (!BaseTutorial.Completed) {
                if (Controller<AppLogic>.GetInstance().PanoramaId == null) {
                    Controller<AppLogic>.GetInstance().ShowTutorial();
                }
            }
        };
    }

    /// <summary>
    /// Pairs with Hide. Hide removes handlers built from the same methods, which C# delegate
    /// equality matches, so each Show should be followed by one Hide before the next Show. The
    /// loading screen starts opaque.
    /// </summary>
    public virtual void Show() {
        Controller<AppLogic>.GetInstance().OnNavigationItemChanged += new Action<NavigationChildItemData>(this.OnNavigationItemChanged);
        Controller<AppLogic>.GetInstance().OnPanoramaChanged += new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnNavigationChanged += new UIPanorama.NavigationHandler(this.OnNavigationChanged);
        Controller<AppLogic>.GetInstance().CurrentCourse = this;
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Opaque);
    }

    /// <summary>
    /// The header, search button and navigation always follow visible. On mobile, showing leaves
    /// the room selector and pano navigator as they are, while hiding still hides them. Hiding also
    /// hides the panorama and the hotspot card.
    /// </summary>
    protected void TogglePanels(bool visible) {
        Controller<InterfaceManager>.GetInstance().GetScreen<UIHeader>().Toggle(visible);

        Controller<InterfaceManager>.GetInstance().GetScreen<UIHeader>().SearchButtonVisible = visible;
        Controller<InterfaceManager>.GetInstance().GetScreen<UINavigation>().Toggle(visible);
        if (!visible || !Controller<AppLogic>.GetInstance().IsMobilePlatform) {
            Controller<InterfaceManager>.GetInstance().GetScreen<UIRoomSelector>().Toggle(visible);
            Controller<InterfaceManager>.GetInstance().GetScreen<UIPanoNavigator>().Toggle(visible);
        }

        if (!visible) {
            Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().Hide();
            Controller<InterfaceManager>.GetInstance().GetScreen<UIHotspotCard>().Hide();
        }
    }

    private void OnNavigationItemChanged(NavigationChildItemData data) {
        this.navigationItemChanged = true;
        // Hides the banner at once. OnPanoramaCompleted shows it again after the new panorama
        // loads.
        Controller<InterfaceManager>.GetInstance().GetScreen<UIBanner>().Hide(0f);
    }

    private void OnPanoramaChanged(ManPanoramaData previousPanorama, ManPanoramaData panorama) {
        this.Change(previousPanorama, panorama, UIPanorama.NavigationDirection.Forward);
    }

    public virtual void Hide() {
        Controller<AppLogic>.GetInstance().OnNavigationItemChanged -= new Action<NavigationChildItemData>(this.OnNavigationItemChanged);
        Controller<AppLogic>.GetInstance().OnPanoramaChanged -= new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnNavigationChanged -= new UIPanorama.NavigationHandler(this.OnNavigationChanged);
        this.TogglePanels(false);
    }

    /// <summary>
    /// Returns true when the room's Id matches one of the rooms of the current panoramas; with no
    /// panoramas it returns false.
    /// </summary>
    public bool IsActive(RoomData data) {
        if (this.Rooms.Length <= 0) {
            return false;
        }
        return Enumerable.Any(this.Rooms, r => r.Id == data.Id);
    }

    public virtual bool IsInCourse(RoomData data) {
        return true;
    }

    public bool CanBeVisible(HotspotData data) {
        return true;
    }

    /// <summary>
    /// The work is scheduled through Context with a 0.3f delay. After that, the first load of the
    /// app gets an opaque loader and no screenshot, and later loads place a screenshot and use an
    /// overlay. One frame later the previous and next buttons are set from the panorama's position.
    /// Once the points of interest are retrieved, the panorama is shown with handlers for progress
    /// and completion attached.
    /// </summary>
    public void Change(ManPanoramaData previousPanorama, ManPanoramaData panorama, UIPanorama.NavigationDirection direction) {
        Debug.LogFormat("Panorama changed: {0} ({1})", new object[] { panorama.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture], this.useCustomCurrentDirection ? this.currentDirection : direction });
        this.Context.Invoke(delegate {
            bool isFirst = Controller<AppLogic>.GetInstance().IsFirstLoadingPanorama;
            Controller<AppLogic>.GetInstance().IsFirstLoadingPanorama = false;
            if (!isFirst) {
                Controller<AppLogic>.GetInstance().PlaceScreenShot();
            }
            this.Context.InvokeAfterFrames(delegate {
                Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(isFirst ? UILoadingScreen.Mode.Opaque : UILoadingScreen.Mode.Overlay);
                Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().Hide();
                Controller<InterfaceManager>.GetInstance().GetScreen<UIPanoNavigator>().IsPreviousButtonEnabled = !Controller<AppLogic>.GetInstance().IsFirstPanorama(panorama);
                Controller<InterfaceManager>.GetInstance().GetScreen<UIPanoNavigator>().IsNextButtonEnabled = !Controller<AppLogic>.GetInstance().IsLastPanorama(panorama);
                Controller<AppLogic>.GetInstance().RetrievePois(panorama, delegate {
                    // Attached on every Change. OnPanoramaCompleted detaches both, so each load
                    // reports to them only once.
                    Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnProgress += this.OnPanoramaProgress;
                    Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnCompleted += this.OnPanoramaCompleted;
                    Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().Show(panorama, useCustomCurrentDirection ? currentDirection : direction);
                    useCustomCurrentDirection = false;
                });
            }, 1);
        }, 0.3f);
    }

    /// <summary>
    /// Does nothing at the first panorama going backward or at the last going forward. Otherwise it
    /// steps inside Panoramas, or moves into the neighbouring navigation item at either end. If the
    /// panorama is missing, IndexOf gives -1: Backward then crosses items, and Forward picks
    /// Panoramas[0].
    /// </summary>
    public void Move(ManPanoramaData panorama, UIPanorama.NavigationDirection direction) {
        // The arrows in the panorama are not disabled at either end as the buttons are.
        if (direction == UIPanorama.NavigationDirection.Backward ? Controller<AppLogic>.GetInstance().IsFirstPanorama(panorama) : Controller<AppLogic>.GetInstance().IsLastPanorama(panorama)) {
            return;
        }
        useCustomCurrentDirection = true;
        currentDirection = direction;
        int index = Array.IndexOf(Panoramas, panorama);
        switch (direction) {
            case UIPanorama.NavigationDirection.Backward:
                if ((index - 1) >= 0) {
                    Controller<AppLogic>.GetInstance().CurrentPanorama = Panoramas[index - 1];
                } else {
                    // CurrentPanorama is cleared with the handler detached, so the null does not
                    // reach Change. The destination assignment made after re-attaching does reach
                    // Change, with currentDirection.
                    Controller<AppLogic>.GetInstance().OnPanoramaChanged -= new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
                    Controller<AppLogic>.GetInstance().CurrentPanorama = null;
                    Controller<AppLogic>.GetInstance().OnPanoramaChanged += new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
                    // Going backward enters the previous item at its last panorama id. An empty id
                    // list gives 0 from LastOrDefault, and 0 is passed to GetPanorama.
                    uint destinationId = FindNavigationItem(panorama, direction).GetPanoramaIds(Type).LastOrDefault();

                    Controller<AppLogic>.GetInstance().CurrentPanorama = Controller<AppLogic>.GetInstance().GetPanorama(destinationId);
                }
                break;
            case UIPanorama.NavigationDirection.Forward:
                if ((index + 1) < Panoramas.Length) {
                    Controller<AppLogic>.GetInstance().CurrentPanorama = Panoramas[index + 1];
                } else {
                    Controller<AppLogic>.GetInstance().OnPanoramaChanged -= new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
                    Controller<AppLogic>.GetInstance().CurrentPanorama = null;
                    Controller<AppLogic>.GetInstance().OnPanoramaChanged += new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
                    // Going forward enters the next item at its first panorama id; an empty list
                    // gives 0 in the same way.
                    uint destinationId = FindNavigationItem(panorama, direction).GetPanoramaIds(Type).FirstOrDefault();

                    Controller<AppLogic>.GetInstance().CurrentPanorama = Controller<AppLogic>.GetInstance().GetPanorama(destinationId);
                }
                break;
        }
    }

    /// <summary>
    /// Finds the navigation child holding the panorama, then asks AppLogic for its previous or next
    /// neighbour. Any other direction returns null.
    /// </summary>
    private NavigationChildItemData FindNavigationItem(ManPanoramaData data, UIPanorama.NavigationDirection direction) {
        NavigationChildItemData item = Controller<AppLogic>.GetInstance().GetNavigationChildItem(data);
        switch (direction) {
            case UIPanorama.NavigationDirection.Backward:
                return Controller<AppLogic>.GetInstance().GetPreviousNavigationItem(item);
            case UIPanorama.NavigationDirection.Forward:
                return Controller<AppLogic>.GetInstance().GetNextNavigationItem(item);
        }
        return null;
    }

    private void OnNavigationChanged(UIPanorama sender, PanoramaBaseData panorama, UIPanorama.NavigationDirection direction) {
        this.Move(panorama as ManPanoramaData, direction);
    }

    private void OnPanoramaProgress(UIPanorama sender, float progress) {
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetProgress(progress);
    }

    /// <summary>
    /// Detaches this load's progress and completion handlers, hides the loader and the screenshot,
    /// and shows the banner if the navigation item changed. It also opens the pending card once,
    /// when CanShowCard allows, and then clears AppLogic.PoiId.
    /// </summary>
    private void OnPanoramaCompleted(UIPanorama sender) {
        sender.OnProgress -= new UIPanorama.ProgressHandler(this.OnPanoramaProgress);
        sender.OnCompleted -= new UIPanorama.CompleteHandler(this.OnPanoramaCompleted);
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
        Controller<AppLogic>.GetInstance().HideScreenShot();

        if (this.navigationItemChanged) {
            this.navigationItemChanged = false;
            Controller<InterfaceManager>.GetInstance().GetScreen<UIBanner>().Show();
        }

        if (this.CanShowCard && !this.hotspotRestored) {
            this.hotspotRestored = true;
            Controller<AppLogic>.GetInstance().OnHotspotSelected(Controller<AppLogic>.GetInstance().PoiId.Value);
            Controller<AppLogic>.GetInstance().PoiId = null;
        }
    }

    /// <summary>
    /// Hides any open card and queues the point of interest for OnPanoCompleted, which detaches
    /// itself after one completion.
    /// </summary>
    public void GoTo(ManPanoramaData panorama, PoiData poi) {
        this.gotoPoi = poi;
        Controller<InterfaceManager>.GetInstance().GetScreen<UIHotspotCard>().Hide();
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnCompleted += new UIPanorama.CompleteHandler(this.OnPanoCompleted);
        this.GoTo(panorama);
    }

    /// <summary>
    /// Both AppLogic handlers are detached while CurrentPanorama is set, so neither fires. A GoTo
    /// jump therefore never sets navigationItemChanged or starts a second Change. Setting null
    /// first means the assignment is never from the same panorama to itself. Change is then called
    /// directly with Forward.
    /// </summary>
    protected void GoTo(ManPanoramaData panorama) {
        Controller<AppLogic>.GetInstance().OnNavigationItemChanged -= new Action<NavigationChildItemData>(this.OnNavigationItemChanged);
        Controller<AppLogic>.GetInstance().OnPanoramaChanged -= new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
        ManPanoramaData previousPanorama = Controller<AppLogic>.GetInstance().CurrentPanorama;
        Controller<AppLogic>.GetInstance().CurrentPanorama = null;
        Controller<AppLogic>.GetInstance().CurrentPanorama = panorama;
        this.Change(previousPanorama, panorama, UIPanorama.NavigationDirection.Forward);
        Controller<AppLogic>.GetInstance().OnNavigationItemChanged += new Action<NavigationChildItemData>(this.OnNavigationItemChanged);
        Controller<AppLogic>.GetInstance().OnPanoramaChanged += new Action<ManPanoramaData, ManPanoramaData>(this.OnPanoramaChanged);
    }

    /// <summary>
    /// A null previous panorama counts as -1 and gives Forward, 1 gives Backward, 0 gives Forward,
    /// and any other comparison result throws.
    /// </summary>
    private UIPanorama.NavigationDirection ResolveDirection(ManPanoramaData previousPanorama, ManPanoramaData currentPanorama) {
        int comparison = previousPanorama == null ? -1 : Controller<AppLogic>.GetInstance().ComparePanoramas(previousPanorama, currentPanorama);
        switch (comparison) {
            case 1:
                return UIPanorama.NavigationDirection.Backward;
            case 0:
            case -1:
                return UIPanorama.NavigationDirection.Forward;
        }
        throw new ArgumentOutOfRangeException("currentPanorama");
    }

    /// <summary>
    /// One-shot handler. Selecting the point of interest waits one more frame after the panorama
    /// reports completion.
    /// </summary>
    private void OnPanoCompleted(UIPanorama sender) {
        Controller<InterfaceManager>.GetInstance().GetScreen<UIPanorama>().OnCompleted -= new UIPanorama.CompleteHandler(this.OnPanoCompleted);
        Debug.LogFormat("Poi changed: {0}", new object[] { gotoPoi.Id });
        this.Context.InvokeAfterFrames(delegate {
            Controller<AppLogic>.GetInstance().OnHotspotSelected(this.gotoPoi.Id);
        }, 1);
    }

    public enum CourseType {
        Free,
        Route
    }
}
