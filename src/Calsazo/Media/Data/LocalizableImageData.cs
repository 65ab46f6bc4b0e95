namespace Calsazo.Media.Data
{
    /// <summary>
    /// A <see cref="ImageData"/> per language.
    /// </summary>
    public class LocalizableImageData : LocalizableData<ImageData>
    {
    }
}
