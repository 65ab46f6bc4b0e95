namespace Calsazo.Media.Element
{
    using UnityEngine;

    using Data;
    using Settings;

    /// <summary>
    /// Image element implementation.
    /// </summary>
    public class Image : ImageBase<ImageData, ImageSettings>
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public Image(MediaLibrary context, ImageData data, ImageSettings settings)
            : base(context, data, settings)
        {
            // Null is replaced with the shared default, so later UpdateLoadMode calls affect every
            // image using it.
            this.Settings = this.Settings ?? ImageSettings.Default;
        }
        #endregion
    }
}
