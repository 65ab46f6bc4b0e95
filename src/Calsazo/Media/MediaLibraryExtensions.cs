namespace Calsazo.Media
{
    using System.Collections.Generic;
    using System.Linq;

    using Download;

    using Media.Data;
    using Media.Element;
    using Media.Settings;

    /// <summary>
    /// Media library extensions.
    /// </summary>
    public static class MediaLibraryExtensions
    {
        #region Public - Extensions (Element)

        /// <summary>
        /// Gets the elements from data list in a library context.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        public static IEnumerable<Audio> GetElements(this MediaLibrary library, IEnumerable<AudioData> list)
        {
            // Passing null settings lets each Audio fall back to AudioSettings.Default in its own
            // constructor.
            return GetElements(library, list, null);
        }

        /// <summary>
        /// Gets the elements from data list in a library context with a fixed settings.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        /// <param name="settings">Settings.</param>
        public static IEnumerable<Audio> GetElements(this MediaLibrary library, IEnumerable<AudioData> list, AudioSettings settings)
        {
            // ToList builds every element right away, so callers get a fixed set of instances in
            // input order. Enumerating the result again never builds a second Audio for the same
            // data. An empty list gives an empty result.
            return list.Select(i => new Audio(library, i, settings)).ToList();
        }

        /// <summary>
        /// Gets the elements from data list in a library context.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        public static IEnumerable<Image> GetElements(this MediaLibrary library, IEnumerable<ImageData> list)
        {
            // Null settings make each Image fall back to the shared ImageSettings.Default.
            return GetElements(library, list, null);
        }

        /// <summary>
        /// Gets the elements from data list in a library context with a fixed settings.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        /// <param name="settings">Settings.</param>
        public static IEnumerable<Image> GetElements(this MediaLibrary library, IEnumerable<ImageData> list, ImageSettings settings)
        {
            // Built eagerly, as with audio: one Image per data item, created once and kept in
            // input order.
            return list.Select(i => new Image(library, i, settings)).ToList();
        }

        /// <summary>
        /// Gets the elements from data list in a library context.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        public static IEnumerable<Video> GetElements(this MediaLibrary library, IEnumerable<VideoData> list)
        {
            // Null settings are passed through to each Video unchanged.
            return GetElements(library, list, null);
        }

        /// <summary>
        /// Gets the elements from data list in a library context with a fixed settings.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        /// <param name="settings">Settings.</param>
        public static IEnumerable<Video> GetElements(this MediaLibrary library, IEnumerable<VideoData> list, VideoSettings settings)
        {
            // Built eagerly: one Video per data item, and enumerating the result twice does not
            // rebuild them.
            return list.Select(i => new Video(library, i, settings)).ToList();
        }

        /// <summary>
        /// Return an instantiated audio from data in a library context.
        /// </summary>
        /// <returns>The audio.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static Audio Resolve(this MediaLibrary library, AudioData data)
        {
            // Forwards with no settings. The three type arguments fix which element class is built
            // from the data.
            return library.Resolve<Audio, AudioData, AudioSettings>(data);
        }

        /// <summary>
        /// Return an instantiated audio from data and settings in a library context.
        /// </summary>
        /// <returns>The audio.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static Audio Resolve(this MediaLibrary library, AudioData data, AudioSettings settings)
        {
            // The given settings go with the audio type triple to the generic Resolve.
            return library.Resolve<Audio, AudioData, AudioSettings>(data, settings);
        }

        /// <summary>
        /// Return an instantiated image from data in a library context.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static Image Resolve(this MediaLibrary library, ImageData data)
        {
            // Forwards with no settings for the image type triple.
            return library.Resolve<Image, ImageData, ImageSettings>(data);
        }

        /// <summary>
        /// Return an instantiated image from data and settings in a library context.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static Image Resolve(this MediaLibrary library, ImageData data, ImageSettings settings)
        {
            // The given settings go with the image type triple to the generic Resolve.
            return library.Resolve<Image, ImageData, ImageSettings>(data, settings);
        }

        /// <summary>
        /// Return an instantiated video from data in a library context.
        /// </summary>
        /// <returns>The video.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static Video Resolve(this MediaLibrary library, VideoData data)
        {
            // Forwards with no settings for the video type triple.
            return library.Resolve<Video, VideoData, VideoSettings>(data);
        }

        /// <summary>
        /// Return an instantiated video from data and settings in a library context.
        /// </summary>
        /// <returns>The video.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static Video Resolve(this MediaLibrary library, VideoData data, VideoSettings settings)
        {
            // The given settings go with the video type triple to the generic Resolve.
            return library.Resolve<Video, VideoData, VideoSettings>(data, settings);
        }

        #endregion

        #region Public - Extensions (Download)

        /// <summary>
        /// Gets all audio downloads setup.
        /// </summary>
        /// <returns>The downloads.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        public static IEnumerable<DownloadRequest> GetDownloads(this MediaLibrary library, IEnumerable<Audio> list)
        {
            // The elements passed here decide the downloads. Build them first, with GetElements or
            // Resolve.
            return library.GetDownloads<Audio, AudioData, AudioSettings>(list);
        }

        /// <summary>
        /// Gets all image downloads setup.
        /// </summary>
        /// <returns>The downloads.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        public static IEnumerable<DownloadRequest> GetDownloads(this MediaLibrary library, IEnumerable<Image> list)
        {
            // Same forwarding as for audio, using the image type triple.
            return library.GetDownloads<Image, ImageData, ImageSettings>(list);
        }

        /// <summary>
        /// Gets all video downloads setup.
        /// </summary>
        /// <returns>The downloads.</returns>
        /// <param name="library">Library.</param>
        /// <param name="list">List.</param>
        public static IEnumerable<DownloadRequest> GetDownloads(this MediaLibrary library, IEnumerable<Video> list)
        {
            // Same forwarding as for audio, using the video type triple.
            return library.GetDownloads<Video, VideoData, VideoSettings>(list);
        }

        #endregion

        #region Public - Extensions (Queue)

        /// <summary>
        /// Load an audio from data in a library context.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, AudioData data)
        {
            // Null settings flow down through the single-item and list overloads until they reach
            // the element constructor.
            return Load(library, data, null);
        }

        /// <summary>
        /// Load an audio from data and settings in a library context.
        /// </summary>
        /// <returns>A download queue</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, AudioData data, AudioSettings settings)
        {
            // A single item is wrapped in a one-element list, so all audio loading goes through
            // the list overload.
            return Load(library, new List<AudioData>() { data }, settings);
        }

        /// <summary>
        /// Load multiple audios from data list and default settings in a library context.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<AudioData> data)
        {
            // Null settings here end in AudioSettings.Default for every element.
            return Load(library, data, null);
        }

        /// <summary>
        /// Load multiple audios from data list with a fixed settings in a library context.
        /// </summary>
        /// <returns>The queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<AudioData> data, AudioSettings settings)
        {
            // Elements are built first and eagerly, then handed to the library's generic Load,
            // which returns the queue.
            return library.Load<Audio, AudioData, AudioSettings>(GetElements(library, data, settings));
        }

        /// <summary>
        /// Load a localized audio from data in a library context using the given locale.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, LocalizableAudioData data, MediaLibrary.Locale locale)
        {
            // Null settings are carried through the locale overloads to the element constructor.
            return Load(library, data, locale, null);
        }

        /// <summary>
        /// Load a localized audio from data and settings in a library context.
        /// </summary>
        /// <returns>A download queue</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, LocalizableAudioData data, MediaLibrary.Locale locale, AudioSettings settings)
        {
            // A single item is wrapped in a one-element list so it takes the same locale path as a
            // list.
            return Load(library, new List<LocalizableAudioData>() { data }, locale, settings);
        }

        /// <summary>
        /// Load multiple localized audios from data list and default settings in a library context using the given locale.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<LocalizableAudioData> data, MediaLibrary.Locale locale)
        {
            // Null settings here end in AudioSettings.Default for every element built from the
            // filtered data.
            return Load(library, data, locale, null);
        }

        /// <summary>
        /// Load multiple localized audios from data list with a fixed settings in a library context.
        /// </summary>
        /// <returns>The queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<LocalizableAudioData> data, MediaLibrary.Locale locale, AudioSettings settings)
        {
            // The localizable data is first turned into plain AudioData for the locale. After that
            // the path matches unlocalized audio.
            var dataFiltered = library.GetData<LocalizableAudioData, AudioData>(data, locale);
            // Elements come from dataFiltered, not from the input list, so the settings apply only
            // to what GetData returned.
            return library.Load<Audio, AudioData, AudioSettings>(GetElements(library, dataFiltered, settings));
        }

        /// <summary>
        /// Load a image from data in a library context.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, ImageData data)
        {
            // Null settings here end in ImageSettings.Default for the element.
            return Load(library, data, null);
        }

        /// <summary>
        /// Load a image from data and settings in a library context.
        /// </summary>
        /// <returns>A download queue</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, ImageData data, ImageSettings settings)
        {
            // A single item is wrapped in a one-element list so it takes the list overload.
            return Load(library, new List<ImageData>() { data }, settings);
        }

        /// <summary>
        /// Load multiple images from data list and default settings in a library context.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<ImageData> data)
        {
            return Load(library, data, null);
        }

        /// <summary>
        /// Load multiple images from data list with a fixed settings in a library context.
        /// </summary>
        /// <returns>The queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<ImageData> data, ImageSettings settings)
        {
            // Elements are built eagerly, then passed to the library's generic Load.
            return library.Load<Image, ImageData, ImageSettings>(GetElements(library, data, settings));
        }

        /// <summary>
        /// Load a localized image from data in a library context using the given locale.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, LocalizableImageData data, MediaLibrary.Locale locale)
        {
            // Null settings are carried through the locale overloads to the element constructor.
            return Load(library, data, locale, null);
        }

        /// <summary>
        /// Load a localized image from data and settings in a library context.
        /// </summary>
        /// <returns>A download queue</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, LocalizableImageData data, MediaLibrary.Locale locale, ImageSettings settings)
        {
            // A single item is wrapped in a one-element list for the locale path.
            return Load(library, new List<LocalizableImageData>() { data }, locale, settings);
        }

        /// <summary>
        /// Load multiple localized images from data list and default settings in a library context using the given locale.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<LocalizableImageData> data, MediaLibrary.Locale locale)
        {
            return Load(library, data, locale, null);
        }

        /// <summary>
        /// Load multiple localized images from data list with a fixed settings in a library context.
        /// </summary>
        /// <returns>The queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<LocalizableImageData> data, MediaLibrary.Locale locale, ImageSettings settings)
        {
            // The localizable data is first turned into plain ImageData for the locale. After that
            // the path matches unlocalized images.
            var dataFiltered = library.GetData<LocalizableImageData, ImageData>(data, locale);
            // Elements come from dataFiltered, not from the input list.
            return library.Load<Image, ImageData, ImageSettings>(GetElements(library, dataFiltered, settings));
        }

        /// <summary>
        /// Load a video from data in a library context.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, VideoData data)
        {
            // Null settings are passed down to the Video constructor.
            return Load(library, data, null);
        }

        /// <summary>
        /// Load a video from data and settings in a library context.
        /// </summary>
        /// <returns>A download queue</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, VideoData data, VideoSettings settings)
        {
            // A single item is wrapped in a one-element list so it takes the list overload.
            return Load(library, new List<VideoData>() { data }, settings);
        }

        /// <summary>
        /// Load multiple videos from data list and default settings in a library context.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<VideoData> data)
        {
            return Load(library, data, null);
        }

        /// <summary>
        /// Load multiple videos from data list with a fixed settings in a library context.
        /// </summary>
        /// <returns>The queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<VideoData> data, VideoSettings settings)
        {
            // Elements are built eagerly, then passed to the library's generic Load.
            return library.Load<Video, VideoData, VideoSettings>(GetElements(library, data, settings));
        }

        /// <summary>
        /// Load a localized video from data in a library context using the given locale.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, LocalizableVideoData data, MediaLibrary.Locale locale)
        {
            // Null settings are carried through the locale overloads to the element constructor.
            return Load(library, data, locale, null);
        }

        /// <summary>
        /// Load a localized video from data and settings in a library context.
        /// </summary>
        /// <returns>A download queue</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, LocalizableVideoData data, MediaLibrary.Locale locale, VideoSettings settings)
        {
            // A single item is wrapped in a one-element list for the locale path.
            return Load(library, new List<LocalizableVideoData>() { data }, locale, settings);
        }

        /// <summary>
        /// Load multiple localized videos from data list and default settings in a library context using the given locale.
        /// </summary>
        /// <returns>A download queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<LocalizableVideoData> data, MediaLibrary.Locale locale)
        {
            return Load(library, data, locale, null);
        }

        /// <summary>
        /// Load multiple localized videos from data list with a fixed settings in a library context.
        /// </summary>
        /// <returns>The queue.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static DownloadQueue Load(this MediaLibrary library, IEnumerable<LocalizableVideoData> data, MediaLibrary.Locale locale, VideoSettings settings)
        {
            // The localizable data is first turned into plain VideoData for the locale. After that
            // the path matches unlocalized video.
            var dataFiltered = library.GetData<LocalizableVideoData, VideoData>(data, locale);
            // Elements come from dataFiltered, not from the input list.
            return library.Load<Video, VideoData, VideoSettings>(GetElements(library, dataFiltered, settings));
        }

        #endregion

        #region Panorama

        /// <summary>
        /// Return an instantiated panorama from data in a library context.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        public static PanoramaImage Resolve(this MediaLibrary library, PanoramaImageData data)
        {
            // Forwards with no settings for the panorama type triple.
            return library.Resolve<PanoramaImage, PanoramaImageData, PanoramaImageSettings>(data);
        }

        /// <summary>
        /// Return an instantiated panorama from data and settings in a library context.
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="library">Library.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public static PanoramaImage Resolve(this MediaLibrary library, PanoramaImageData data, PanoramaImageSettings settings)
        {
            // The given settings go with the panorama type triple to the generic Resolve.
            return library.Resolve<PanoramaImage, PanoramaImageData, PanoramaImageSettings>(data, settings);
        }

        /// <summary>
        /// Unlike the other media types, there is no overload without settings. The value given
        /// reaches each PanoramaImage constructor as it is.
        /// </summary>
        public static IEnumerable<PanoramaImage> GetElements(this MediaLibrary library, IEnumerable<PanoramaImageData> list, PanoramaImageSettings settings)
        {
            // Built eagerly with ToList, one PanoramaImage per data item.
            return list.Select(i => new PanoramaImage(library, i, settings)).ToList();
        }

        public static IEnumerable<DownloadRequest> GetDownloads(this MediaLibrary library, IEnumerable<PanoramaImage> list)
        {
            // Same forwarding as the other types, using the panorama type triple.
            return library.GetDownloads<PanoramaImage, PanoramaImageData, PanoramaImageSettings>(list);
        }
        #endregion
    }
}
