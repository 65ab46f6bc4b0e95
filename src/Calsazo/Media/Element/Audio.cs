/*
 * Builds a Unity AudioClip from a finished download and destroys it on disposal. It sits on the
 * generic File element, which decides whether to fetch remotely, read the cache or skip. That
 * element's completion handler calls ProcessDownloadComplete only in Memory or Both load mode, so
 * in FileSystem mode AudioClip stays null and only the cached file exists.
 */
namespace Calsazo.Media.Element
{
    using System;

    using UnityEngine;

    using Download;

    using Media.Data;
    using Media.Settings;

    using AudioSettings = Media.Settings.AudioSettings;

    /// <summary>
    /// Audio element implementation.
    /// </summary>
    public class Audio : File<AudioData, AudioSettings>
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="data">Data.</param>
        /// <param name="settings">Settings.</param>
        public Audio(MediaLibrary context, AudioData data, AudioSettings settings)
            : base(context, data, settings)
        {
            // A null settings argument falls back to the shared AudioSettings.Default, so Settings
            // is never null after construction.
            this.Settings = this.Settings ?? AudioSettings.Default;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets the audioclip.
        /// </summary>
        /// <value>The audioclip.</value>
        public AudioClip AudioClip { get; private set; }

        #endregion

        #region Overrides
        protected override void ProcessDownloadComplete(DownloadRequest download)
        {
            base.ProcessDownloadComplete(download);

            switch (this.Settings.LoadMode)
            {
                case MediaLibrary.LoadMode.Memory:
                case MediaLibrary.LoadMode.Both:
                    // Compressed selects the compressed decoder. Both calls pass false and the
                    // AudioType from settings.
                    if (this.Settings.Compressed) {
                        AudioClip = download.GetAudioClipCompressed(false, Settings.AudioType);
                    }
                    else {
                        AudioClip = download.GetAudioClip(false, Settings.AudioType);
                    }
                    break;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unity's object truth test is false for a destroyed clip, so a second Dispose skips
            // Destroy.
            if (AudioClip)
            {
                UnityEngine.Object.Destroy(AudioClip);
                AudioClip = null;
            }

        }
        #endregion
    }
}
