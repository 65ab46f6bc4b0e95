/*
 * Wires the app's panorama viewer and hotspot cards to shared services, and builds and shares
 * links through the Facebook controller. Init sets up the disk cache and skybox face order. Load,
 * which runs base.Load first, fills the panorama input controller from Config values, with
 * separate mobile and web values for the vertical range and axis inversion. ShowHotspotCard
 * downloads a point of interest's thumbnails behind a loading overlay before opening its card. The
 * ShareAppLink overloads fill a configured format string and post the result through the Facebook
 * overlay, logging success and errors.
 */
using DESM;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Calsazo;
using Calsazo.Download;
using TouchScript;
using TouchScript.Behaviors.Visualizer;
using Calsazo.Media;
using Calsazo.Media.Data;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;
using Calsazo.Window;
using Calsazo.Social;

public abstract class BaseAppLogic<T> : Controller<T>, IAppLogic where T : Loader {
    /// <summary>
    /// Created in Init and exposed through Cache. Until Init runs, Cache returns null.
    /// </summary>
    private CacheManager cacheManager;
    [SerializeField]
    [TextArea(3, 3)]
    private string debugFreeAppLink;
    [SerializeField]
    [TextArea(3, 3)]
    private string debugRouteAppLink;
    [SerializeField]
    private Course.CourseType debugTypeAppLink;
    [SerializeField]
    private bool useDebugAppLink;
    [SerializeField]
    private TouchVisualizer visualizer;

    /// <summary>
    /// Left to subclasses. The base class never reads these three in its own code.
    /// </summary>
    public abstract UInt32 CurrentPanoramaId { get; set; }

    public abstract UInt32 CurrentRouteId { get; set; }

    public abstract Nullable<Course.CourseType> CurrentCourseType { get; protected set; }

    public CacheManager Cache {
        get {
            return this.cacheManager;
        }
    }

    /// <summary>
    /// The cache root is Application.persistentDataPath. The same instance is handed to
    /// MediaLibrary, so images it loads share this cache.
    /// </summary>
    public override void Init() {
        this.visualizer.gameObject.SetActive(false);
        this.cacheManager = new CacheManager(Application.persistentDataPath);
        MediaLibrary.GetInstance().Cache = this.cacheManager;
        // Replaces the static face order on PanoramaBaseData for every panorama. It runs before
        // InitCompleted, so anything reacting to completion already sees the cache and this order.
        PanoramaBaseData.Sort = new List<PanoramaImageData.SkyboxSide> {
            PanoramaImageData.SkyboxSide.Back,
            PanoramaImageData.SkyboxSide.Down,
            PanoramaImageData.SkyboxSide.Front,
            PanoramaImageData.SkyboxSide.Right,
            PanoramaImageData.SkyboxSide.Left,
            PanoramaImageData.SkyboxSide.Up
        };
        // Called last, so completion is signalled only after the visualizer is hidden and the
        // cache and face order are set.
        this.InitCompleted();
    }

    /// <summary>
    /// base.Load runs first. Each Config value is unboxed with a direct cast, so a missing key, or
    /// one stored as another type, throws here instead of falling back to a default.
    /// </summary>
    public override void Load() {
        base.Load();
        UIHotspotCard screen = InterfaceManager.GetInstance().GetScreen<UIHotspotCard>();
        // Gives the hotspot card screen this logic as its context before any card is shown.
        screen.Context = this;
        RestAPI.GetInstance().JsonSerializer = new JsonNetSerializer();
        PanoramaInputController inputController = InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController;
        inputController.RotationSpeed = (float) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_rotation_speed");
        inputController.RotationAnimTime = (float) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_rotation_anim_time");
        inputController.ZoomSpeed = (float) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_zoom_speed");
        inputController.ZoomAnimTime = (float) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_zoom_anim_time");
        inputController.LimitVerticalAxis = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_limit_vertical_axis");
        inputController.LimitHorizontalAxis = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_limit_horizontal_axis");
        inputController.LimitZoom = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_limit_zoom");
        inputController.HorizontalRange = new Range((Vector2) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_horizontal_range"));
        inputController.ZoomRange = new Range((Vector2) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_zoom_range"));
        // The mobile values apply only when an AppLogic instance exists and reports a mobile
        // platform. Otherwise, including when there is no AppLogic instance, the web values are
        // used.
        if ((Controller<AppLogic>.GetInstance() != null) && Controller<AppLogic>.GetInstance().IsMobilePlatform) {
            inputController.VerticalRange = new Range((Vector2) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_vertical_range_mobile"));
            inputController.InvertHorizontalAxis = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_invert_horizontal_axis_mobile");
            inputController.InvertVerticalAxis = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_invert_vertical_axis_mobile");
        } else {
            inputController.VerticalRange = new Range((Vector2) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_vertical_range_web"));
            inputController.InvertHorizontalAxis = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_invert_horizontal_axis");
            inputController.InvertVerticalAxis = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_invert_vertical_axis");
        }
        // Set after every range and axis flag, whichever platform branch ran.
        inputController.Rotated = (bool) DataLoader<Config, ConfigData>.GetInstance().GetVar("panorama_rotated");
    }

    /// <summary>
    /// Shows the loading overlay and collects the downloads for the point of interest's images
    /// tagged "thumbnail". It adds one thumbnail per video, taken from that video's entry for the
    /// current culture. Panorama input is switched off, and only once the queue completes is the
    /// overlay hidden and the card shown with the same arguments.
    /// </summary>
    protected void ShowHotspotCard(NavigationChildItemData navigationItem, RoomData room, ShowcaseData showcase, PoiData poi, bool track) {
        InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Overlay);
        IEnumerable<Image> thumbnails = MediaLibrary.GetInstance().GetElements(poi.GetImagesByTag("thumbnail"), CreateSettings(MediaLibrary.LoadMode.FileSystem));
        // Each video contributes the "thumbnail" image from its ImageGroup for the current
        // culture, so a video without an entry for that culture fails here.
        IEnumerable<Image> videoThumbnails = MediaLibrary.GetInstance().GetElements(poi.Videos.Select<LocalizableVideoThumbnailData, ImageData>(v => v[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture].ImageGroup.Find("thumbnail")), CreateSettings(MediaLibrary.LoadMode.FileSystem));
        List<DownloadRequest> downloads = new List<DownloadRequest>();
        downloads.AddRange(MediaLibrary.GetInstance().GetDownloads(thumbnails));
        downloads.AddRange(MediaLibrary.GetInstance().GetDownloads(videoThumbnails));
        // Input stays off when this method ends. Nothing in this method turns it back on.
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;
        DownloadQueue queue = new DownloadQueue();
        queue.AddDownloadRange(downloads);
        // Queue progress is forwarded unchanged to the loading screen's progress display.
        queue.OnQueueProgress += (sender, download, progress) => {
            InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().SetProgress(progress);
        };
        queue.OnQueueCompleted += sender => {
            InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().Hide();
            InterfaceManager.GetInstance().GetScreen<UIHotspotCard>().Show(navigationItem, room, showcase, poi, track);
        };
        queue.Start();
    }

    /// <summary>
    /// Without Facebook, callback runs at once with null. With Facebook, callback runs from the
    /// GetAppLink result: with a Uri when the result URL is non-empty, otherwise with null. A
    /// non-empty URL that is not a valid absolute URI makes the Uri constructor throw before
    /// callback runs.
    /// </summary>
    protected void ProcessAppLink(Action<Uri> callback) {
        Uri uriResult = null;
        if (FacebookController.IsAvailable) {
            Controller<FacebookController>.GetInstance().GetAppLink(result => {
                if (!string.IsNullOrEmpty(result.Url)) {
                    uriResult = new Uri(result.Url);
                }
                callback(uriResult);
            }, new FacebookController.ErrorHandler(this.ErrorCallback));
            return;
        }
        callback(uriResult);
    }

    /// <summary>
    /// Fills the "free_link" format from Config: {0} is the current culture's two-letter language
    /// code, {1} the panorama id and {2} the point of interest's id. For example, "{0}/{1}/{2}"
    /// with culture en, panorama 12 and point of interest 34 gives "en/12/34".
    /// </summary>
    private string GenerateAppLink(uint panoramaId, PoiData poi) {
        string format = DataLoader<Config, ConfigData>.GetInstance().GetPath("free_link");
        return string.Format(format, DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture.TwoLetterISOLanguageName, panoramaId, poi.Id);
    }

    /// <summary>
    /// Same as the free link, but uses "route_link" with the route id inserted. The arguments are
    /// {0} language code, {1} route id, {2} panorama id and {3} point of interest id. A format with
    /// more placeholders than arguments throws FormatException.
    /// </summary>
    private string GenerateAppLink(uint routeId, uint panoramaId, PoiData poi) {
        string format = DataLoader<Config, ConfigData>.GetInstance().GetPath("route_link");
        return string.Format(format, DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture.TwoLetterISOLanguageName, routeId, panoramaId, poi.Id);
    }

    /// <summary>
    /// The share title is the point of interest's title in the current culture.
    /// </summary>
    public void ShareAppLink(uint panoramaId, PoiData poi) {
        string urlResult = this.GenerateAppLink(panoramaId, poi);
        this.ShareAppLink(urlResult, poi.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture]);
    }

    public void ShareAppLink(uint routeId, uint panoramaId, PoiData poi) {
        string urlResult = this.GenerateAppLink(routeId, panoramaId, poi);
        this.ShareAppLink(urlResult, poi.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture]);
    }

    /// <summary>
    /// Both public overloads end here. A successful share only logs the raw result; errors go to
    /// ErrorCallback.
    /// </summary>
    private void ShareAppLink(string linkUrl, string linkName) {
        Controller<FacebookController>.GetInstance().ShareFeedAsOverlay(linkUrl, linkName, shareResult => {
            Debug.LogFormat("ShareFeedAsOverlay: {0}", new object[] { shareResult.RawResult });
        }, new FacebookController.ErrorHandler(this.ErrorCallback));
    }

    /// <summary>
    /// Used as the Facebook error handler for app link lookup and sharing. It only logs the message
    /// and the data.
    /// </summary>
    private void ErrorCallback(FacebookController sender, string message, string data) {
        Debug.LogErrorFormat("Facebook error: {0} - {1}", new object[] { message, data });
    }

    /// <summary>
    /// Image settings used for hotspot thumbnails: clamped wrapping and
    /// ImageSettings.BestCompressedFormat, with the given load mode.
    /// </summary>
    public static ImageSettings CreateSettings(MediaLibrary.LoadMode mode) {
        return new ImageSettings(mode, TextureWrapMode.Clamp, ImageSettings.BestCompressedFormat, false);
    }

    public abstract void OnHotspotSelected(uint id);
}
