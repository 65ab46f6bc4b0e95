/*
 * Carousel tab that previews either an image or a video thumbnail. SetData starts a download queue
 * for the picture and shows the play button only for videos. For a video, the picture is the entry
 * named "thumbnail" in its image group. OnDownloadCompleted then resolves the loaded image onto
 * the RawImage and sizes it by width over height. Selecting the tab passes the same data to Card,
 * so Card must be assigned first. UnsetData unloads the resolved image.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Calsazo.Download;
using Calsazo.Media;
using Calsazo.Media.Data;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;

public class UICarouselItem : UIManTab<object>
{

    /// <summary>
    /// Resolved image, kept so UnsetData can unload it; it stays null until a download completes.
    /// </summary>
    private Calsazo.Media.Element.Image image;
    /// <summary>
    /// Created in SetData and reused in OnDownloadCompleted, so Resolve uses the same settings the
    /// load used.
    /// </summary>
    private ImageSettings imageSettings;

    [SerializeField]
    private RawImage rawImage;
    [SerializeField]
    private GameObject playButton;

    public UIHotspotCard Card { get; set; }
    private AspectRatioFitter fitter;

    protected override void Awake()
    {
        base.Awake();
        fitter = rawImage.GetComponent<AspectRatioFitter>();
    }

    protected override void OnSelected()
    {
        if (Data is ImageData)
        {
            this.Card.SetItem((ImageData)Data);
        }
        else if (Data is VideoThumbnailData)
        {
            this.Card.SetItem((VideoThumbnailData)Data);
        }
        else
        {
            Debug.LogErrorFormat("Not implemented: {0}", Data);
        }
    }

    public override void SetData(object data)
    {
        base.SetData(data);
        // Stays null for unsupported data, so no download starts and no completion handler is
        // attached.
        DownloadQueue queue = null;

        if (data is ImageData)
        {
            playButton.SetActive(false);

            imageSettings = BaseAppLogic<AppLogic>.CreateSettings(MediaLibrary.LoadMode.Memory);
            queue = MediaLibrary.Instance.Load((ImageData)data, imageSettings);
        }
        else if (data is VideoThumbnailData)
        {
            playButton.SetActive(true);

            imageSettings = BaseAppLogic<AppLogic>.CreateSettings(MediaLibrary.LoadMode.Memory);
            var thumbnailData = ((VideoThumbnailData)data).ImageGroup.Find("thumbnail");
            queue = MediaLibrary.Instance.Load(thumbnailData, imageSettings);
        }
        else
        {
            Debug.LogErrorFormat("Not implemented: {0}", Data);
        }

        if (queue != null)
        {
            // The handler reads Data again instead of capturing it, so it acts on whatever data is
            // set when the queue completes.
            queue.OnQueueCompleted += OnDownloadCompleted;
            queue.Start();
        }
    }

    protected override void OnCultureChanged(LocaleManager sender, CultureInfo currentCulture)
    {
    }

    private void OnDownloadCompleted(DownloadQueue sender)
    {
        // Detaching here means the queue no longer calls back into this item after completion.
        sender.OnQueueCompleted -= OnDownloadCompleted;

        if (Data is ImageData)
        {
            var imageData = (ImageData)Data;
            image = MediaLibrary.Instance.Resolve(imageData, imageSettings);
            rawImage.uvRect = image.UvRect;
            rawImage.texture = image.Texture;

            // Example: a 1920 by 1080 image gives an aspect ratio of about 1.78, and the fitter
            // sizes the RawImage to match.
            fitter.aspectRatio = (float)imageData.Width / (float)imageData.Height;
        }
        else if (Data is VideoThumbnailData)
        {
            var thumbnailData = ((VideoThumbnailData)Data).ImageGroup.Find("thumbnail");
            image = MediaLibrary.Instance.Resolve(thumbnailData, imageSettings);
            rawImage.uvRect = image.UvRect;
            rawImage.texture = image.Texture;

            fitter.aspectRatio = (float)thumbnailData.Width / (float)thumbnailData.Height;
        }

        // Listeners are notified only after the texture, UV rect and aspect ratio are in place.
        if (OnImageLoaded != null)
            OnImageLoaded(this);
    }

    public override void UnsetData()
    {
        base.UnsetData();

        if (image != null)
        {
            image.Unload();
            image = null;
        }
    }

	public event ImageLoadHandler OnImageLoaded;
	public delegate void ImageLoadHandler (UICarouselItem sender);
}
