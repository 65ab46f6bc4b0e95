namespace Calsazo.Media.Data
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// An implementation of <see cref="FileData"/> for videos. Players stream them from UriString.
    /// </summary>
    [Serializable]
    [XmlRoot("video")]
    public class VideoData : FileData
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public VideoData() : base()
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the folder where the files will be downloaded and processed for / e.g. /videos.
        /// </summary>
        /// <value>The folder.</value>
        protected override string Folder
        {
            get
            {
                return "videos";
            }
        }
        #endregion
    }
}
