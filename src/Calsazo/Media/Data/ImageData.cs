namespace Calsazo.Media.Data
{
    using System;
    using Newtonsoft.Json;
    using System.Xml.Serialization;

    /// <summary>
    /// An implementation of <see cref="FileData"/> for images.
    /// </summary>
    [Serializable]
    [XmlRoot("image")]
    public class ImageData : FileData
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageData() : base()
        {
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Gets or sets the width of the image in pixels.
        /// </summary>
        [JsonProperty(PropertyName = "width")]
        [XmlElement("width")]
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the image in pixels.
        /// </summary>
        [JsonProperty(PropertyName = "height")]
        [XmlElement("height")]
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the tag that tells the images of a group apart, e.g. "thumbnail" or "normal".
        /// </summary>
        [JsonProperty(PropertyName = "tag")]
        [XmlElement("tag")]
        public string Tag { get; set; }

        /// <summary>
        /// Gets or sets the caption, or null when it has none.
        /// </summary>
        [JsonProperty(PropertyName = "text")]
        [JsonConverter(typeof(JsonI18nBaseStringConverter))]
        [XmlIgnore]
        public I18nBaseString Text { get; set; }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the folder where the files will be downloaded and processed for / e.g. /images.
        /// </summary>
        /// <value>The folder.</value>
        protected override string Folder
        {
            get
            {
                return "images";
            }
        }
        #endregion
    }
}
