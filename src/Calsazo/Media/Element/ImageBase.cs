namespace Calsazo.Media.Element
{
    using System;

    using UnityEngine;

    using Data;
    using Settings;

    /// <summary>
    /// Image element implementation.
    /// </summary>
    public abstract class ImageBase<T, U> : File<T, U> where T : ImageData where U : ImageSettings
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        protected ImageBase(MediaLibrary context, T data, U settings)
            : base(context, data, settings)
        {
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gets the UV rect. Ready to be used with uGUI when the downloaded image is cropped by going upper than the maxWidth.
        /// </summary>
        /// <value>The UV rect.</value>
        public Rect UvRect
        {
            get
            {
                // The image is assumed to be centered in the texture. For example, Data 300x200 in
                // a 512x256 texture gives width 0.586, height 0.781, x 0.207 and y 0.109. It needs
                // a loaded Texture; in FileSystem mode Texture stays null.
                var rect = new Rect();
                rect.width = (float)Data.Width / this.Texture.width;
                rect.height = (float)Data.Height / this.Texture.height;
                rect.x = (1f - rect.width) / 2f;
                rect.y = (1f - rect.height) / 2f;
                return rect;
            }
        }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <value>The texture.</value>
        public Texture2D Texture { get; private set; }
        #endregion

        #region Overrides
        protected override void ProcessDownloadComplete(Download.DownloadRequest download)
        {
            base.ProcessDownloadComplete(download);

            switch (this.Settings.LoadMode)
            {
                case MediaLibrary.LoadMode.Memory:
                case MediaLibrary.LoadMode.Both:
                    {
                        // Only Memory and Both modes create a texture, from the configured wrap,
                        // format and mipmap.
                        Texture = download.GetTexture(this.Settings.Wrap, this.Settings.Format, this.Settings.Mipmap);
                        break;
                    }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unity's bool conversion also treats a destroyed texture as false, so repeated
            // Dispose calls skip this block.
            if (Texture)
            {
                // Dropping the reference does not free the Unity object; Destroy does.
                UnityEngine.Object.Destroy(Texture);
                Texture = null;
            }
        }
        #endregion
    }
}
