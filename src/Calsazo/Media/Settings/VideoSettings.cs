namespace Calsazo.Media.Settings
{
    /// <summary>
    /// Settings implementation for Video contexts.
    /// </summary>
    public class VideoSettings : BaseSettings
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loadMode">Load mode.</param>
        public VideoSettings(MediaLibrary.LoadMode loadMode)
            : base(loadMode)
        {
        }
        #endregion

        #region Static

        /// <summary>
        /// The default.
        /// </summary>
        static VideoSettings defaultSettings = new VideoSettings(MediaLibrary.LoadMode.FileSystem);
        /// <summary>
        /// Gets sensible defaults settings.
        /// </summary>
        /// <value>The default.</value>
        public static VideoSettings Default
        {
            get
            {
                // Every caller gets the same instance, so UpdateLoadMode on it is seen by all
                // holders.
                return defaultSettings;
            }
        }
        #endregion
    }
}
