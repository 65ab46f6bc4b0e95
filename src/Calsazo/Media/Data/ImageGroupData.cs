namespace Calsazo.Media.Data
{
    using System;
    using System.Linq;
    using Newtonsoft.Json;

    /// <summary>
    /// The versions of one picture, told apart by their tag (see <see cref="ImageData.Tag"/>).
    /// </summary>
    [Serializable]
    public class ImageGroupData
    {
        #region Accessors
        [JsonProperty(PropertyName = "images")]
        public ImageData[] Images { get; set; }
        #endregion

        #region Public
        /// <summary>
        /// Returns the first image with the tag, or null if none has it.
        /// </summary>
        /// <param name="tag">Tag.</param>
        public ImageData Find(string tag)
        {
            return Images.FirstOrDefault(i => i.Tag == tag);
        }
        #endregion
    }
}
