namespace Calsazo.Media.Data
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// A video and the images that stand for it before it plays.
    /// </summary>
    [Serializable]
    public class VideoThumbnailData
    {
        #region Accessors
        [JsonProperty(PropertyName = "video")]
        public VideoData Video { get; set; }

        [JsonProperty(PropertyName = "image_group")]
        public ImageGroupData ImageGroup { get; set; }
        #endregion
    }
}
