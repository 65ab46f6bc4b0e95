namespace Calsazo.Media.Element
{
    using System;

    using UnityEngine;

    using Media.Data;
    using Media.Settings;

    using Download;

    /// <summary>
    /// The definition responsible for identifying a File element implemented by the library.
    /// </summary>
    public abstract class File<T, U> : FileBase where T : FileData where U : BaseSettings
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        protected File(MediaLibrary context, T data, U settings)
            : base(context)
        {
            // Settings may be null here. Audio and Image replace null with their Default after
            // this base constructor runs.
            this.Data = data;
            this.Settings = settings;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public T Data { get; private set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public U Settings { get; protected set; }
        #endregion

        #region Override

        /// <inheritdoc />
        public override DownloadRequest GetDownload()
        {
            // Read once, because both the early return and the download source depend on it.
            var hasToUpdate = Context.Cache.HasToUpdate(this.Data);
            // If there's no update but this asset told us the path it's ready
            if (!hasToUpdate && this.Settings.LoadMode == MediaLibrary.LoadMode.FileSystem)
            {
                // In FileSystem mode with an up-to-date cache there is nothing to fetch. The
                // element is marked loaded at once and null is returned, so callers must accept a
                // null request.
                this.Running = false;
                this.Loaded = true;
                return null;
            }
            // Getting here means either the cache needs updating, so the source is remote, or the
            // mode needs the bytes in memory, which are read back from the cached file.
            return InstantiateDownload(hasToUpdate);
        }

        /// <summary>
        /// Instantiates the download.
        /// </summary>
        /// <returns>The download.</returns>
        /// <param name="remote"><c>true</c> if the resource clears the cache, <c>false</c> will use the cached one.</param>
        private DownloadRequest InstantiateDownload(bool remote)
        {
            // When remote is true the request uses Data.Uri. When false it uses the cached copy
            // through its absolute path, which must be absolute for the Uri constructor to accept
            // it.
            var request = new DownloadRequest(remote ? Data.Uri : new Uri(Context.Cache.GetAbsolutePath(Data)));
            request.OnInit += (sender) =>
            {
                this.Running = true;
            };
            request.OnCanceled += (sender) =>
            {
                this.Running = false;
            };
            request.OnCompleted += (sender) =>
            {
                this.Running = false;
                this.Loaded = true;

                // cache whatever is stored in download
                switch (this.Settings.LoadMode)
                {
                    // cache is updated but item is not loaded
                    case MediaLibrary.LoadMode.FileSystem:
                        // Bytes are written only after a remote fetch. A cache read already came
                        // from that file.
                        if (remote) {
                            Context.Cache.WriteBytes(Data, sender.Bytes);
                        }
                        break;
                    case MediaLibrary.LoadMode.Memory:
                        // Memory mode builds the in-memory asset only and never writes the cache.
                        ProcessDownloadComplete(sender);
                        break;
                    case MediaLibrary.LoadMode.Both:
                        if (remote) {
                            // The cache is written before ProcessDownloadComplete, so it holds the
                            // bytes even if building the in-memory asset throws.
                            Context.Cache.WriteBytes(Data, sender.Bytes);
                        }
                        ProcessDownloadComplete(sender);
                        break;
                }
            };
            return request;
        }

        /// <inheritdoc />
        public override void UpdateLoadMode(MediaLibrary.LoadMode loadMode)
        {
            // This changes the settings instance itself, which may be a shared Default, and it
            // alters this element's Equals and GetHashCode.
            this.Settings.UpdateLoadMode(loadMode);
        }

        /// <inheritdoc />
        public override void Unload()
        {
            // The closed File type is passed as the element type argument.
            Context.Unload<File<T, U>, T, U>(this);
        }
        #endregion

        #region Overrides
        public override bool Equals(object obj)
        {
            var file = obj as File<T, U>;
            // A match needs both equal data ids and equal settings. The same data with different
            // settings gives distinct elements.
            return file == null ? false
                : this.Data.Equals(file.Data) && this.Settings.Equals(file.Settings);
        }

        public override int GetHashCode()
        {
            // Settings are part of this hash, so UpdateLoadMode changes the hash of a stored
            // element.
            return this.Settings.GetHashCode() ^ this.Data.GetHashCode();
        }
        #endregion
    }

    /// <summary>
    /// The base class for a <see cref="File`2"/> implementation.
    /// </summary>
    public abstract class FileBase : IDisposable
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Context.</param>
        protected FileBase(MediaLibrary context)
        {
            this.Context = context;
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public MediaLibrary Context { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
        public bool Running { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this instance is loaded.
        /// </summary>
        /// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
        public bool Loaded { get; protected set; }
        #endregion

        #region Methods

        /// <summary>
        /// Processes the download complete.
        /// </summary>
        /// <param name="download">Download.</param>
        protected virtual void ProcessDownloadComplete(DownloadRequest download)
        {
        }

        /// <summary>
        /// Gets the download definition for this element.
        /// </summary>
        /// <returns>The download.</returns>
        public abstract DownloadRequest GetDownload();

        /// <summary>
        /// Changes the load mode used for this element.
        /// </summary>
        /// <param name="loadMode">Load mode.</param>
        public abstract void UpdateLoadMode(MediaLibrary.LoadMode loadMode);

        /// <summary>
        /// Unload this instance from memory.
        /// </summary>
        public abstract void Unload();
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Releases all resources used by this <see cref="Calsazo.Media.Element.FileBase"/> object.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the flags are reset here. Subclasses release their Unity assets after calling
            // this.
            this.Running = false;
            this.Loaded = false;
        }

        #endregion
    }
}
