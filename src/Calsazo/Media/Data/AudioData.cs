namespace Calsazo.Media.Data
{
    using System;
    using Newtonsoft.Json;
    using System.Xml.Serialization;

    /// <summary>
    /// An implementation of <see cref="FileData"/> for Audio.
    /// </summary>
    [Serializable]
    [XmlRoot("audio")]
    public class AudioData : FileData
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public AudioData() : base()
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the folder where the files will be downloaded and processed for / e.g. /audios.
        /// </summary>
        /// <value>The folder.</value>
        protected override string Folder
        {
            get
            {
                // This becomes the first segment of RelativePath, for example "audios/42.ogg".
                return "audios";
            }
        }
        #endregion
    }
}
