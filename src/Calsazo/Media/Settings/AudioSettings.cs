namespace Calsazo.Media.Settings
{
    using UnityEngine;

    /// <summary>
    /// Settings implementation for Audio contexts.
    /// </summary>
    public class AudioSettings : BaseSettings
    {
        #region Fields

        /// <summary>
        /// The audio type.
        /// </summary>
        AudioType audioType = BestAudioType;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loadMode">Load mode.</param>
        /// <param name="compressed">Enable Compressed mode.</param>
        /// <param name="stream">Enable Stream mode.</param>
        /// <param name="audioType">Audio type.</param>
        public AudioSettings(MediaLibrary.LoadMode loadMode, bool compressed, bool stream, AudioType audioType)
            : base(loadMode)
        {
            this.Compressed = compressed;
            this.Stream = stream;
            // The constructor always overwrites the audioType field initializer, so the argument
            // is the only source of AudioType.
            this.AudioType = audioType;
        }
        #endregion

        #region Static

        /// <summary>
        /// The default.
        /// </summary>
        static AudioSettings defaultSettings = new AudioSettings(MediaLibrary.LoadMode.FileSystem, false, false, BestAudioType);
        /// <summary>
        /// Gets sensible defaults settings.
        /// </summary>
        /// <value>The default.</value>
        public static AudioSettings Default
        {
            get
            {
                // Every caller gets this one instance. BestAudioType was read once, when the class
                // first initialized. UpdateLoadMode on it affects every element that fell back to
                // it.
                return defaultSettings;
            }
        }

        /// <summary>
        /// Run-time performance indicates that default should be this.
        /// </summary>
        /// <value>The type of the best audio.</value>
        public static AudioType BestAudioType
        {
            get
            {
                // MPEG is used only on mobile players outside the editor. Inside the editor the
                // result is always OGGVORBIS.
                return Application.isEditor == false && Application.isMobilePlatform == true ? AudioType.MPEG : AudioType.OGGVORBIS;
            }
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:Calsazo.Media.Settings.AudioSettings"/> is compressed.
        /// </summary>
        /// <value><c>true</c> if compressed; otherwise, <c>false</c>.</value>
        public bool Compressed { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:Calsazo.Media.Settings.AudioSettings"/> is stream.
        /// </summary>
        /// <value><c>true</c> if stream; otherwise, <c>false</c>.</value>
        public bool Stream { get; private set; }

        /// <summary>
        /// Gets the type of the audio.
        /// </summary>
        /// <value>The type of the audio.</value>
        public AudioType AudioType
        {
            get
            {
                return audioType;
            }
            private set
            {
                audioType = value;
            }
        }
        #endregion

        #region Overrides
        public override bool Equals(object obj)
        {
            var settings = obj as AudioSettings;
            // Subclass fields are compared first, then base.Equals adds LoadMode. An object that
            // is not an AudioSettings is never equal.
            return settings == null ? false :
                this.AudioType.Equals(settings.AudioType) && this.Compressed.Equals(settings.Compressed) && this.Stream.Equals(settings.Stream) && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // LoadMode is part of this hash, so calling UpdateLoadMode changes the hash of an
            // instance already stored in a set or dictionary.
            return this.AudioType.GetHashCode() ^ this.Compressed.GetHashCode() ^ this.Stream.GetHashCode() ^ base.GetHashCode();
        }
        #endregion
    }
}
