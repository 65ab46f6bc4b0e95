using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The tour along one thematic route: only the navigation items, children and rooms that hold
/// panoramas of AppLogic.CurrentRoute take part.
/// </summary>
public class ThematicRoute : Course {
    public ThematicRoute(MonoBehaviour context)
        : base(context) {
        }

    #region get|set
    public override CourseType Type {
        get {
            return CourseType.Route;
        }
    }

    /// <summary>
    /// A card is shown only when a deep-linked PoiId is present.
    /// </summary>
    protected override bool CanShowCard {
        get {
            return Controller<AppLogic>.GetInstance().PoiId.HasValue;
        }
    }
    #endregion

    /// <summary>
    /// As FreeCourse.Restore: the route is entered with the panels shown at once, and the given
    /// panorama is opened one frame later.
    /// </summary>
    public void Restore(ThematicRouteData route, ManPanoramaData data) {
        this.restored = true;
        this.Show(route);
        this.restored = false;
        this.Context.InvokeAfterFrames(() => this.GoTo(data), 1);
    }

    public void Show(ThematicRouteData route) {
        Debug.LogFormat("Entering Route mode: {0}", new object[] { route.Id });
        if (Controller<AppLogic>.GetInstance().CurrentCourse != null) {
            Controller<AppLogic>.GetInstance().CurrentCourse.Hide();
        }
        // The panorama is cleared while the previous course and route still resolve it; the route
        // is set before anything reads route panorama ids.
        Controller<AppLogic>.GetInstance().CurrentPanorama = null;
        Controller<AppLogic>.GetInstance().CurrentRoute = route;
        base.Show();
        Controller<AnalyticsController>.GetInstance().LogEvent(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("analytics_type"), DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("ui_thematic_route_singular"), route.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().DefaultCulture]);
        this.NavigationItems = this.GetRouteNavigationItems();
        if (this.restored) {
            this.TogglePanels(true);
        } else {
            this.Context.InvokeAfterFrames(delegate {
                // Opens the route's first panorama in navigation order. Throws if the route has
                // none in any navigation item.
                ManPanoramaData panorama = Controller<AppLogic>.GetInstance().GetPanorama(this.NavigationItems[0].Children[0].GetPanoramaIds(this.Type)[0]);
                Debug.LogFormat("Automatically selecting: {0}", new object[] { panorama.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture] });
                this.GoTo(panorama);
                this.TogglePanels(true);
            }, 1);
        }
    }

    public override bool IsInCourse(RoomData data) {
        return data.GetPanoramaIds(this.Type).Intersect(Controller<AppLogic>.GetInstance().CurrentRoute.PanoramaIds).Any();
    }

    /// <summary>
    /// Copies of the navigation items and children that hold panoramas of the current route, in
    /// navigation order. Each copied child gets its copied item as Parent, so stepping between
    /// children stays on the route.
    /// </summary>
    private List<NavigationItemData> GetRouteNavigationItems() {
        List<NavigationItemData> items = new List<NavigationItemData>();
        foreach (NavigationItemData item in Controller<AppLogic>.GetInstance().NavigationItems) {
            List<NavigationChildItemData> children = item.Children.Where(c => c.GetPanoramaIds(this.Type).Length > 0).Select(c => c.Clone()).ToList();
            if (children.Count > 0) {
                NavigationItemData copy = item.Clone();
                copy.Children = children;
                children.ForEach(c => c.Parent = copy);
                items.Add(copy);
            }
        }
        return items;
    }
}
