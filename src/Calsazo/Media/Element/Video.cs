namespace Calsazo.Media.Element
{
    using Media.Data;
    using Media.Settings;

    /// <summary>
    /// Video element implementation. It only caches the file; players stream from the data's URI.
    /// </summary>
    public class Video : File<VideoData, VideoSettings>
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public Video(MediaLibrary context, VideoData data, VideoSettings settings)
            : base(context, data, settings)
        {
            // Null is replaced with the shared default, as Audio and Image do.
            this.Settings = this.Settings ?? VideoSettings.Default;
        }
        #endregion
    }
}
