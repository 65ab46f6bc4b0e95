namespace Calsazo.Media.Data
{
    /// <summary>
    /// A <see cref="AudioData"/> per language.
    /// </summary>
    public class LocalizableAudioData : LocalizableData<AudioData>
    {
    }
}
