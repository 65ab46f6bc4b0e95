namespace Calsazo.Media.Data
{
    /// <summary>
    /// A <see cref="VideoData"/> per language.
    /// </summary>
    public class LocalizableVideoData : LocalizableData<VideoData>
    {
    }
}
