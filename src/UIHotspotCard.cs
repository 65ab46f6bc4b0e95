/*
 * Shows one PoiData as a card with localized category, room, title and description labels, a link
 * button, a share button, and a carousel of thumbnail images and videos. SetItem shows the chosen
 * carousel entry in a RawImage, and videos play in place. Show stores the optional navigation,
 * room and showcase context, fills the carousel and lets UIHotspotCardResponsive rearrange the
 * layout. It opens the window only after the layout size coroutine finishes. The expand button
 * moves mediaContainer into a full-screen wrapper, first downloading a "normal" image into
 * normalImage when none is held, and RestoreMedia moves it back.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Calsazo.Download;
using Calsazo.Media;
using Calsazo.Media.Data;
using Calsazo.Social;

/// <summary>
/// Guarantees the UIHotspotCardResponsive that Awake fetches with GetComponent and that Show asks
/// to recalculate the layout.
/// </summary>
[RequireComponent(typeof(UIHotspotCardResponsive))]
public class UIHotspotCard : UILocalizableScreen<PoiData>
{
    /*----------*
     * Inspector
     *----------*/
    private UIHotspotCardResponsive responsive;

    [SerializeField]
    private LayoutSizeLimit layoutSizeLimit;

    [SerializeField]
    private Graphic[] colorTargets;

    [SerializeField]
    private Text roomCategoryLabel;

    [SerializeField]
    private Text roomLabel;

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private GameObject separator;

    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private Text textLabel;

    [SerializeField]
    private RawImage rawImage;

    [SerializeField]
    private Text selectedImageDescriptionText;
    [SerializeField]
    private GameObject selectedImageDescriptionGO;

    /// <summary>
    /// Kept so UpdateData can re-localize the selected image's description when the culture
    /// changes; null when the current image has no description.
    /// </summary>
    private I18nBaseString selectedImageDescriptionI18BaseString;
    /// <summary>
    /// Set by SetImage and read by ExpandMedia, which shows the description panel only when this is
    /// true.
    /// </summary>
    private bool hasCurrentImageDescription;

    [SerializeField]
    private VideoPlayer videoPlayer;

    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Button pauseButton;

    [SerializeField]
    private Button expandButton;

    [SerializeField]
    private Button restoreButton;
    // Esto es el contenido de la ventana
    [SerializeField]
    private RectTransform mediaContainer;

    [SerializeField]
    private RectTransform defaultMediaWrapperContainer;

    [SerializeField]
    private RectTransform fullScreenMediaWrapperContainer;

    /// <summary>
    /// Inset applied on every side by RestoreMedia: with 5, offsetMin becomes (5, 5) and offsetMax
    /// (-5, -5).
    /// </summary>
    [SerializeField]
    //  Controla el pading de la imagen cuando está cogiendo todo el espcio
    private int defaultImagePading = 5;

    /// <summary>
    /// Taken from rawImage in Awake; its aspectRatio is set to width divided by height of whatever
    /// the RawImage shows.
    /// </summary>
    private AspectRatioFitter fitter;


    [SerializeField]
    private PooleableBehaviour carouselPool;

    /// <summary>
    /// Lives on the carousel pool's object; index 0 is selected once the first item's image loads,
    /// and -1 clears the selection on hide.
    /// </summary>
    private UITabGroup carouselTabGroup;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button linkButton;

    [SerializeField]
    private Button socialButton;

    [SerializeField]
    private Button exploreButton;

    /// <summary>
    /// Optional context from the five-argument Show; all three are null after Show(PoiData, bool).
    /// </summary>
    private NavigationChildItemData navigationItem;
    private RoomData room;
    private ShowcaseData showcase;

    // Aqui se guarda el VIDEO referenciado a la currentData
    private VideoData currentVideo;
    /// <summary>
    /// Last item passed to SetItem; the expand button decides what to download from its runtime
    /// type.
    /// </summary>
    private object currentData;
    /// <summary>
    /// Larger image fetched by the expand button; non-null means it is already loaded, so a later
    /// expand skips the download.
    /// </summary>
    private Calsazo.Media.Element.Image normalImage;

    /**
     * Properties
     **/
    public IAppLogic Context { get; set; }

    /// <summary>
    /// Write-only: applies the same color to every graphic in colorTargets.
    /// </summary>
    public Color Color { set { colorTargets.ForEach(c => c.color = value); } }

    public string RoomCategory { set { roomCategoryLabel.text = value; } }

    public string Room { set { roomLabel.text = value; } }

    public string Title { set { titleLabel.text = value; } }

    public ScrollRect ScrollRect { get { return scrollRect; } }

    private string Text
    {
        get
        {
            return textLabel.text;
        }
        set
        {
            textLabel.text = value;
        }
    }

    /// <summary>
    /// Reads the description label, so it reflects whatever text UpdateData last wrote.
    /// </summary>
    public bool EmptyText
    {
        get
        {
            return string.IsNullOrEmpty(Text);
        }
    }

    /// <summary>
    /// Queries the pool on each call; true when no carousel item is in use.
    /// </summary>
    public bool EmptyCarousel
    {
        get
        {
            return carouselPool.GetUsedItems<UICarouselItem>().Count == 0;
        }
    }

    /// <summary>
    /// Follows the link button's active state, which Show sets, so it is meaningful only after
    /// Show.
    /// </summary>
    public bool EmptyLink
    {
        get
        {
            return !linkButton.gameObject.activeSelf;
        }
    }

    public bool SingleCarouselItem
    {
        get
        {
            return carouselPool.GetUsedItems<UICarouselItem>().Count == 1;
        }
    }

    /**
     * Events
     **/

    /* Mono Events */
    protected override void Awake()
    {
        base.Awake();
        responsive = GetComponent<UIHotspotCardResponsive>();
        fitter = rawImage.GetComponent<AspectRatioFitter>();
        carouselTabGroup = carouselPool.GetComponent<UITabGroup>();

        linkButton.onClick.AddListener(() =>
        {
            // The button is active only when a showcase exists or the POI has a URL, so the
            // showcase is non-null whenever this fallback runs.
            string url = Data.Url;
            if (string.IsNullOrEmpty(url)) url = showcase.Url;
            InterfaceManager.GetInstance().GetScreen<UIWebView>().Show(url);
            // The event carries the title in the default culture, not the current one.
            AnalyticsController.GetInstance().LogEvent((string)LocaleManager.GetInstance().GetText("analytics_ceres"), Data.SafeTitle[LocaleManager.GetInstance().DefaultCulture]);
        });

        // Availability is read once in Awake; when false, both the button and its parent stay
        // hidden.
        socialButton.gameObject.SetActive(FacebookController.IsAvailable);
        socialButton.transform.parent.gameObject.SetActive(FacebookController.IsAvailable);
        socialButton.onClick.AddListener(() =>
        {
            AnalyticsController.GetInstance().LogEvent((string)LocaleManager.GetInstance().GetText("analytics_share"), Data.SafeTitle[LocaleManager.GetInstance().DefaultCulture]);
            // Free courses share only the panorama id, and Route courses add the route id; any
            // other course type shares nothing.
            switch (Context.CurrentCourseType)
            {
                case Course.CourseType.Free:
                    Context.ShareAppLink(Context.CurrentPanoramaId, Data);
                    break;
                case Course.CourseType.Route:
                    Context.ShareAppLink(Context.CurrentRouteId, Context.CurrentPanoramaId, Data);
                    break;

            }
        });

        playButton.onClick.AddListener(() =>
        {
            playButton.gameObject.SetActive(false);
            pauseButton.gameObject.SetActive(true);
            // First press on an unprepared player only prepares it, and prepareCompleted shows the
            // play button again. The next press takes the else branch, using the whole texture and
            // its aspect, so 1920×1080 gives about 1.78.
            if (!videoPlayer.isPrepared)
            {
                videoPlayer.url = currentVideo.UriString;
                videoPlayer.Prepare();
            }
            else
            {
                rawImage.uvRect = new Rect(0, 0, 1, 1);
                rawImage.texture = videoPlayer.texture;
                fitter.aspectRatio = (float)videoPlayer.texture.width / videoPlayer.texture.height;
                videoPlayer.Play();
            }
        });
        pauseButton.onClick.AddListener(() =>
        {
            playButton.gameObject.SetActive(true);
            pauseButton.gameObject.SetActive(false);
            videoPlayer.Pause();
        });
        videoPlayer.prepareCompleted += sender =>
        {
            playButton.gameObject.SetActive(true);
        };
        videoPlayer.loopPointReached += sender =>
        {
            playButton.gameObject.SetActive(true);
        };
        // Boton lupa centrar
        expandButton.onClick.AddListener(() =>
        {
            // When the POI has a plain panorama and an image is selected, the explore card opens
            // instead of expanding.
            if (AppLogic.GetInstance() != null && AppLogic.GetInstance().HasPlainPanorama(Data) && currentData is ImageData)
            {
                // Bug #1827
                PanoramaPlainData plainPanoramaData = AppLogic.GetInstance().GetPlainPanorama(Data);
                InterfaceManager.GetInstance().GetScreen<UISpecialCardExplore>().Show(plainPanoramaData);
            }
            else if (normalImage == null)
            {
                if (AppLogic.GetInstance() != null && AppLogic.GetInstance().IsMobilePlatform)
                {
                    restoreButton.GetComponent<RectTransform>().sizeDelta *= 2;
                    pauseButton.GetComponent<RectTransform>().sizeDelta *= 2;
                }
                // Looks up the image group that contains the selected image and downloads its
                // "normal" entry, expanding after the download completes.
                if (currentData is ImageData)
                {
                    ImageData imageData = currentData.As<ImageData>();
                    DownloadAndSetNormalImage(() =>
                    {
                        ImageGroupData imageGroup = Data.Find(imageData);
                        return imageGroup.Find("normal");
                    }, () =>
                    {
                        ExpandMedia();
                    });
                }
                else if (currentData is VideoThumbnailData)
                {
                    // While the video plays the RawImage shows the video texture, so it expands
                    // directly without fetching the thumbnail's larger image.
                    if (!videoPlayer.isPlaying)
                    {
                        VideoThumbnailData videoData = currentData.As<VideoThumbnailData>();
                        DownloadAndSetNormalImage(() =>
                        {
                            ImageGroupData imageGroup = videoData.ImageGroup;
                            return imageGroup.Find("normal");
                        }, () =>
                        {
                            ExpandMedia();
                        });
                    }
                    else
                    {
                        ExpandMedia();
                    }
                }

            }
            else
            {
                // Larger image already loaded: resize the buttons the same way and expand without
                // downloading.
                if (AppLogic.GetInstance() != null && AppLogic.GetInstance().IsMobilePlatform)
                {
                    restoreButton.GetComponent<RectTransform>().sizeDelta *= 2;
                    pauseButton.GetComponent<RectTransform>().sizeDelta *= 2;
                }

                ExpandMedia();
            }

        });

        // Mirrors the doubling done by the expand button, keeping the two in step on mobile.
        restoreButton.onClick.AddListener(() =>
        {
            if (AppLogic.GetInstance() != null && AppLogic.GetInstance().IsMobilePlatform)
            {
                restoreButton.GetComponent<RectTransform>().sizeDelta /= 2;
                pauseButton.GetComponent<RectTransform>().sizeDelta /= 2;
            }
            RestoreMedia();
        });
        //BOANTON CENTRAR - Fin

        closeButton.onClick.AddListener(() =>
        {
            Hide();
        });

        // Hidden here, and nothing in this class activates it again.
        exploreButton.gameObject.SetActive(false);
    }


    /**
     * Public methods
     **/

    public void Show(PoiData data, bool track)
    {
        // Without context the room labels stay empty and the card color is white.
        Show(null, null, null, data, track);
    }

    public void Show(NavigationChildItemData navigationItem, RoomData room, ShowcaseData showcase, PoiData data, bool track)
    {
        this.navigationItem = navigationItem;
        this.room = room;
        this.showcase = showcase;
        Data = data;

        // 1 scrolls the description to the top for each new POI.
        scrollRect.verticalNormalizedPosition = 1f;

        // Activated before StartCoroutine in DelayShow, since Unity cannot start coroutines on an
        // inactive object.
        this.gameObject.SetActive(true);


        Color = this.room != null ? this.room.Color : Color.white;
        linkButton.gameObject.SetActive(this.showcase != null || !string.IsNullOrEmpty(data.Url));
        linkButton.transform.parent.gameObject.SetActive(this.showcase != null || !string.IsNullOrEmpty(data.Url));

        // Thumbnail-tagged images come first, then each video for the current culture; this order
        // decides which entry is index 0.
        List<object> list = new List<object>();
        list.AddRange(data.GetImagesByTag("thumbnail"));
        list.AddRange(data.Videos.Select(v => v[LocaleManager.GetInstance().CurrentCulture]).ToArray());

        // The carousel is filled before Recalculate, which reads EmptyCarousel and
        // SingleCarouselItem.
        LoadCarousel(list);
        responsive.Recalculate();
        StartCoroutine(DelayShow());
        // With media but no link, the sized layout element gives up its preferred height and takes
        // the free space.
        if (!EmptyCarousel && EmptyLink)
        {
            layoutSizeLimit.LayoutElement.preferredHeight = 0;
            layoutSizeLimit.LayoutElement.flexibleHeight = 1;
        }

        if (track)
        {
            AnalyticsController.GetInstance().LogEvent((string)LocaleManager.GetInstance().GetText("analytics_poi"), Data.SafeTitle[LocaleManager.GetInstance().DefaultCulture]);
        }
    }

    protected override void UpdateData(CultureInfo cultureInfo)
    {
        // Uppercased category from the navigation item, or empty when there is none.
        string roomCategoryString = navigationItem != null ? navigationItem.Title[cultureInfo] : string.Empty;

        if (!string.IsNullOrEmpty(roomCategoryString))
        {
            roomCategoryString = roomCategoryString.ToUpper();
        }

        //Room category
        RoomCategory = roomCategoryString;

        // Room number formatted through the "hotspot_room" text, uppercased below, or empty
        // without a room.
        string roomString = room != null ? LocaleManager.GetInstance().GetTextAndFormat("hotspot_room", room.Number) : string.Empty;

        if (!string.IsNullOrEmpty(roomString))
        {
            roomString = roomString.ToUpper();
        }

        Room = roomString;
        Title = Data.Title[cultureInfo];
        Text = Data.Description[cultureInfo];

        // Re-localizes the selected image's description, if there is one, for the new culture.
        if (selectedImageDescriptionI18BaseString != null)
        {
            selectedImageDescriptionText.text = selectedImageDescriptionI18BaseString[cultureInfo];
        }


        // The separator and both labels show only when both strings are non-empty; a category
        // without a room hides all three.
        separator.SetActive(!string.IsNullOrEmpty(roomCategoryString) && !string.IsNullOrEmpty(roomString));
        roomCategoryLabel.gameObject.SetActive(separator.activeSelf);
        roomLabel.gameObject.SetActive(separator.activeSelf);
    }

    /// <summary>
    /// worldPositionStays false keeps its anchors and offsets relative to the new parent; as first
    /// sibling it is drawn beneath the wrapper's other children.
    /// </summary>
    public void ExpandMedia()
    {
        fullScreenMediaWrapperContainer.gameObject.SetActive(true);
        mediaContainer.SetParent(fullScreenMediaWrapperContainer, false);
        // Se pone la primera imágen del  hierarchy de mediaContaienr
        mediaContainer.SetAsFirstSibling();

        expandButton.gameObject.SetActive(false);
        restoreButton.gameObject.SetActive(true);

        if (hasCurrentImageDescription)
        {
            selectedImageDescriptionGO.SetActive(true);
        }
    }


    public void RestoreMedia()
    {
        // Stretches the container over its parent with defaultImagePading on each side before
        // moving it back into the card.
        mediaContainer.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        mediaContainer.GetComponent<RectTransform>().anchorMax = Vector2.one;
        mediaContainer.GetComponent<RectTransform>().offsetMax = new Vector2(-defaultImagePading, -defaultImagePading);
        mediaContainer.GetComponent<RectTransform>().offsetMin = new Vector2(defaultImagePading, defaultImagePading);

        mediaContainer.SetParent(defaultMediaWrapperContainer, false);

        fullScreenMediaWrapperContainer.gameObject.SetActive(false);
        expandButton.gameObject.SetActive(true);
        restoreButton.gameObject.SetActive(false);
        selectedImageDescriptionGO.SetActive(false);
    }

    private void LoadCarousel(IEnumerable<object> data)
    {
        // Restored first, so each new carousel starts in card layout rather than full screen.
        RestoreMedia();

        bool firstCarouselItem = true;
        foreach (object item in data)
        {
            UICarouselItem carouselItem = carouselPool.Get<UICarouselItem>();
            // Moved to the end so sibling order follows the list order.
            carouselItem.transform.SetAsLastSibling();

            if (firstCarouselItem)
            {
                carouselItem.OnImageLoaded += FirstCarouselItem_OnImageLoaded;
                firstCarouselItem = false;
            }

            carouselItem.Card = this;
            carouselItem.SetData(item);
        }

        if (!EmptyCarousel)
        {
            UICarouselItem item = carouselPool.GetUsedItems<UICarouselItem>().FirstOrDefault();
            if (item != null)
            {
                // Subscribed once, though the loop above may have subscribed it already.
                item.OnImageLoaded -= FirstCarouselItem_OnImageLoaded;
                item.OnImageLoaded += FirstCarouselItem_OnImageLoaded;
            }
        }
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per load; selecting index 0 shows the first item after
    /// its image has loaded.
    /// </summary>
    private void FirstCarouselItem_OnImageLoaded(UICarouselItem sender)
    {
        sender.OnImageLoaded -= FirstCarouselItem_OnImageLoaded;

        carouselTabGroup.SelectedIndex = 0;
    }

    private void TryToUnloadNormalImage()
    {
        if (normalImage != null)
        {
            normalImage.Unload();
            normalImage = null;
        }
    }

    private void DownloadAndSetNormalImage(Func<ImageData> imageCallback, Action callback)
    {
        // The overlay stays up until the queue completes, and queue progress feeds its progress
        // bar.
        InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Overlay);
        ImageData imageData = imageCallback();

        IEnumerable<Calsazo.Media.Element.Image> imageDownloadList = MediaLibrary.GetInstance().GetElements(new List<ImageData>() { imageData }, AppLogic.CreateSettings(MediaLibrary.LoadMode.Both));
        // Assigned before the queue starts because the completion handler reads it.
        normalImage = imageDownloadList.FirstOrDefault();

        List<DownloadRequest> downloadRequest = new List<DownloadRequest>();
        downloadRequest.AddRange(MediaLibrary.GetInstance().GetDownloads(imageDownloadList));

        DownloadQueue downloadQueue = new DownloadQueue();
        downloadQueue.AddDownloadRange(downloadRequest);
        downloadQueue.OnQueueProgress += (DownloadQueue sender, DownloadRequest download, float progress) =>
        {
            InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().SetProgress(progress);
        };
        downloadQueue.OnQueueCompleted += (DownloadQueue sender) =>
        {
            // After download the image is switched to memory loading, and SetImage then shows it,
            // before the callback runs (ExpandMedia in both callers).
            normalImage.Settings.UpdateLoadMode(MediaLibrary.LoadMode.Memory);
            InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().Hide();
            SetImage(normalImage.Data);
            callback();
        };

        downloadQueue.Start();
    }

    public void SetItem(object data)
    {
        currentData = data;
        // Stops any video and drops the larger image, so expanding a new item fetches that item's
        // own.
        videoPlayer.Stop();
        TryToUnloadNormalImage();

        expandButton.gameObject.SetActive(true);
        restoreButton.gameObject.SetActive(false);

        // Images hide both video buttons and parent the restore button to the RawImage.
        if (data is ImageData)
        {
            playButton.gameObject.SetActive(false);
            pauseButton.gameObject.SetActive(false);
            currentVideo = null;
            SetImage(data.As<ImageData>());
            restoreButton.transform.SetParent(rawImage.transform, false);
        }
        else if (data is VideoThumbnailData)
        {
            // Videos show their thumbnail and parent the restore button to mediaContainer. The
            // player is prepared at once, and prepareCompleted then shows the play button.
            pauseButton.gameObject.SetActive(false);
            VideoThumbnailData videoThumbnailData = data.As<VideoThumbnailData>();
            currentVideo = videoThumbnailData.Video;
            SetImage(videoThumbnailData.ImageGroup.Find("thumbnail"));
            restoreButton.transform.SetParent(mediaContainer.transform, false);
            videoPlayer.url = currentVideo.UriString;
            videoPlayer.Prepare();
        }
        else
        {
            // Unknown types are only logged, leaving the previous image on screen.
            Debug.LogErrorFormat("Not implemented: {0}", data);
        }

        // BUG #1937 - Fix a11y
        (restoreButton.transform as RectTransform).SetAnchoredPositionX(-5);
        (restoreButton.transform as RectTransform).SetAnchoredPositionY(5);
    }

    private void SetImage(ImageData imageData)
    {
        // Only a playing video is stopped, since a new texture is about to replace its output.
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Stop();
        }

        Calsazo.Media.Settings.ImageSettings settings = AppLogic.CreateSettings(MediaLibrary.LoadMode.Memory);
        Calsazo.Media.Element.Image image = MediaLibrary.GetInstance().Resolve(imageData, settings);

        rawImage.texture = image.Texture;
        rawImage.uvRect = image.UvRect;
        // Aspect comes from the image data's declared size: 800×600 gives about 1.33.
        fitter.aspectRatio = (float)imageData.Width / imageData.Height;

        // BUG #1937 - Fix a11y , imageData description
        selectedImageDescriptionGO.SetActive(false);
        if (imageData.Text != null && !string.IsNullOrEmpty(imageData.Text[LocaleManager.GetInstance().CurrentCulture]))
        {
            selectedImageDescriptionI18BaseString = imageData.Text;
            hasCurrentImageDescription = true;
            selectedImageDescriptionText.text = imageData.Text[LocaleManager.GetInstance().CurrentCulture];
        }
        else
        {
            selectedImageDescriptionI18BaseString = null;
            hasCurrentImageDescription = false;
            selectedImageDescriptionText.text = string.Empty;
        }
    }

    /// <summary>
    /// Panorama input is switched off while the card is shown and re-enabled in HideStarted.
    /// </summary>
    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);

        //Bug #1800
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = false;
    }

    protected override void HideStarted(UIWindow sender)
    {
        base.HideStarted(sender);

        // Returns expanded media to the card so the next show starts in card layout; expanded, as
        // its restore button does, which also gives the buttons their size back on mobile.
        if (restoreButton.gameObject.activeSelf)
            restoreButton.onClick.Invoke();
        else
            RestoreMedia();

        //Bug #1800
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.IsEnabled = true;

        // Stops playback so audio does not continue after the card is hidden.
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Stop();
        }
    }

    protected override void HideCompleted(UIWindow sender)
    {
        base.HideCompleted(sender);

        // Selection is cleared before the pool releases its items.
        if (!EmptyCarousel)
        {
            carouselTabGroup.SelectedIndex = -1;
        }

        carouselPool.Clear();

        TryToUnloadNormalImage();
    }

    /// <summary>
    /// Waits for the layout size coroutine to finish before the window's own Show, so it opens at
    /// the computed size.
    /// </summary>
    IEnumerator DelayShow()
    {
        yield return StartCoroutine(layoutSizeLimit.Calculate());

        Show();
    }
}
