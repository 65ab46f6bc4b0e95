namespace Calsazo.Media
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Download;

    using Media.Data;
    using Media.Element;
    using Media.Settings;

    /// <summary>
    /// Keeps the media elements that are loaded or being loaded, so that the element holding a file
    /// is handed back to whoever resolves the same data again. Files are cached by <see cref="Cache"/>.
    /// </summary>
    public class MediaLibrary : Controller<MediaLibrary>
    {
        #region Types
        /// <summary>
        /// Where a loaded file is kept: in the cache folder only, in memory only, or in both.
        /// </summary>
        public enum LoadMode
        {
            FileSystem,
            Memory,
            Both
        }

        /// <summary>
        /// The language localizable data is resolved in.
        /// </summary>
        public class Locale
        {
            public Locale(CultureInfo culture)
            {
                this.Culture = culture;
            }

            public CultureInfo Culture { get; private set; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The elements handed over by GetDownloads. Looked up by equality, not by hash, because an
        /// element's settings (part of its hash) may change after it is stored.
        /// </summary>
        private readonly List<FileBase> elements = new List<FileBase>();

        /// <summary>
        /// The last download handed out for each element.
        /// </summary>
        private readonly Dictionary<FileBase, DownloadRequest> downloading = new Dictionary<FileBase, DownloadRequest>(ReferenceEqualityComparer.Instance);
        #endregion

        #region Accessors
        /// <summary>
        /// Gets or sets the cache the elements read and write their files in.
        /// </summary>
        /// <value>The cache.</value>
        public CacheManager Cache { get; set; }
        #endregion

        #region Loader
        public override void Load()
        {
            base.Load();
            LoadCompleted();
        }
        #endregion

        #region Public
        /// <summary>
        /// Returns the stored element for the data, a loaded one first, whatever its settings; or a
        /// new element with default settings.
        /// </summary>
        public TElement Resolve<TElement, TData, TSettings>(TData data)
            where TElement : File<TData, TSettings> where TData : FileData where TSettings : BaseSettings
        {
            return Resolve<TElement, TData, TSettings>(data, null);
        }

        /// <summary>
        /// Returns the stored element for the data and settings, or a new one (not stored) if there is
        /// none. Null settings match any.
        /// </summary>
        public TElement Resolve<TElement, TData, TSettings>(TData data, TSettings settings)
            where TElement : File<TData, TSettings> where TData : FileData where TSettings : BaseSettings
        {
            var element = elements.OfType<TElement>()
                .Where(e => e.Data.Equals(data) && (settings == null || e.Settings.Equals(settings)))
                .OrderByDescending(e => e.Loaded)
                .FirstOrDefault();
            return element ?? (TElement)Activator.CreateInstance(typeof(TElement), this, data, settings);
        }

        /// <summary>
        /// Stores the elements and returns the downloads they need. An element equal to a stored one
        /// that is loaded or loading, with data no newer, needs none: Resolve hands back the stored one.
        /// </summary>
        public IEnumerable<DownloadRequest> GetDownloads<TElement, TData, TSettings>(IEnumerable<TElement> list)
            where TElement : File<TData, TSettings> where TData : FileData where TSettings : BaseSettings
        {
            var downloads = new List<DownloadRequest>();
            foreach (var element in list)
            {
                var stored = elements.OfType<File<TData, TSettings>>().FirstOrDefault(e => ReferenceEquals(e, element) || e.Equals(element));
                if (stored != null && (stored.Loaded || stored.Running) && stored.Data.Timestamp >= element.Data.Timestamp)
                {
                    // One still loading: the queue waits for its download too.
                    DownloadRequest running;
                    if (!stored.Loaded && downloading.TryGetValue(stored, out running) && !running.IsDone && !running.IsCanceled)
                    {
                        downloads.Add(running);
                    }
                    continue;
                }
                elements.Remove(stored);
                elements.Add(element);
                // An element whose file is cached and wanted on disk only is loaded at once and
                // gives no download.
                var download = element.GetDownload();
                if (download != null)
                {
                    downloading[element] = download;
                    downloads.Add(download);
                }
            }
            return downloads;
        }

        /// <summary>
        /// Returns a queue, not started, with the downloads of the elements.
        /// </summary>
        public DownloadQueue Load<TElement, TData, TSettings>(IEnumerable<TElement> list)
            where TElement : File<TData, TSettings> where TData : FileData where TSettings : BaseSettings
        {
            var queue = new DownloadQueue();
            queue.AddDownloadRange(GetDownloads<TElement, TData, TSettings>(list));
            return queue;
        }

        /// <summary>
        /// Returns the data of each item in the locale's language, leaving out items without it.
        /// </summary>
        public IEnumerable<TData> GetData<TLocalizable, TData>(IEnumerable<TLocalizable> data, Locale locale)
            where TLocalizable : LocalizableData<TData> where TData : class
        {
            return data.Select(d => d[locale.Culture]).Where(d => d != null).ToList();
        }

        /// <summary>
        /// Releases the element and the stored elements equal to it, and forgets them.
        /// </summary>
        public void Unload<TElement, TData, TSettings>(TElement element)
            where TElement : File<TData, TSettings> where TData : FileData where TSettings : BaseSettings
        {
            element.Dispose();
            foreach (var stored in elements.Where(e => ReferenceEquals(e, element) || e.Equals(element)).ToList())
            {
                stored.Dispose();
                elements.Remove(stored);
                downloading.Remove(stored);
            }
        }
        #endregion
    }
}
