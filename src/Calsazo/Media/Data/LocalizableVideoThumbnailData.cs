namespace Calsazo.Media.Data
{
    /// <summary>
    /// A <see cref="VideoThumbnailData"/> per language.
    /// </summary>
    public class LocalizableVideoThumbnailData : LocalizableData<VideoThumbnailData>
    {
    }
}
