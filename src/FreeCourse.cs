/*
 * A navigation mode with no fixed route, over AppLogic's full set of navigation items. Show hides
 * any current course and clears the current panorama and route. Unless restoring, it opens the
 * first panorama of the first navigation item one frame later. Restore instead shows the panels at
 * once and jumps to a given panorama on the next frame.
 */
using DESM;
using DG.Tweening;
using System;
using Newtonsoft.Json;
using UnityEngine;
using Calsazo.Media.Data;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Calsazo.Download;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;
using Calsazo.Window;
using TouchScript.Examples.PanningTransformer;

public class FreeCourse : Course {
    public FreeCourse(MonoBehaviour context)
        : base(context) {
        }

    #region get|set
    public override CourseType Type {
        get {
            return CourseType.Free;
        }
    }

    /// <summary>
    /// The pending hotspot card is shown only while AppLogic has a PoiId.
    /// </summary>
    protected override bool CanShowCard {
        get {
            return Controller<AppLogic>.GetInstance().PoiId.HasValue;
        }
    }
    #endregion

    /// <summary>
    /// restored is true only during Show, so Show skips the automatic first panorama. The jump to
    /// data is deferred one frame.
    /// </summary>
    public void Restore(ManPanoramaData data) {
        this.restored = true;
        this.Show();
        this.restored = false;
        this.Context.InvokeAfterFrames(() => this.GoTo(data), 1);
    }

    #region Course methods
    public override void Show() {
        Debug.Log("Entering Free mode");
        // Only one course stays subscribed: the current one is hidden before this one subscribes
        // in base.Show.
        if (Controller<AppLogic>.GetInstance().CurrentCourse != null) {
            Controller<AppLogic>.GetInstance().CurrentCourse.Hide();
        }
        Controller<AppLogic>.GetInstance().CurrentPanorama = null;
        Controller<AppLogic>.GetInstance().CurrentRoute = null;
        base.Show();
        Controller<AnalyticsController>.GetInstance().LogEvent(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("analytics_type"), DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("ui_free_route"));
        this.NavigationItems = Controller<AppLogic>.GetInstance().NavigationItems;
        if (this.restored) {
            this.TogglePanels(true);
        } else {
            Controller<InterfaceManager>.GetInstance().GetScreen<UINavigation>().RestoreItemsPosition();
            this.Context.InvokeAfterFrames(delegate {
                // Needs at least one navigation item, one child and one panorama id; an empty List
                // throws ArgumentOutOfRangeException here.
                ManPanoramaData panorama = Controller<AppLogic>.GetInstance().GetPanorama(this.NavigationItems[0].Children[0].GetPanoramaIds(this.Type)[0]);
                Debug.LogFormat("Automatically selecting: {0}", new object[] { panorama.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture] });
                this.GoTo(panorama);
                this.TogglePanels(true);
            }, 1);
        }
    }
    #endregion
}
