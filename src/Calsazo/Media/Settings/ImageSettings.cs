/*
 * Holds the texture options an image element uses when it decodes a download: wrap mode, texture
 * format and mipmap flag, plus the load mode from the base settings. ImageBase passes Wrap, Format
 * and Mipmap straight to GetTexture once a Memory or Both download completes. BestCompressedFormat
 * checks the running platform for a supported compressed format and supplies both the field
 * default and the shared Default instance. Equality covers all four options, so two elements with
 * the same data but different settings compare unequal.
 */
namespace Calsazo.Media.Settings
{
    using UnityEngine;

    /// <summary>
    /// Settings implementation for Image contexts.
    /// </summary>
    public class ImageSettings : BaseSettings
    {
        #region Fields

        /// <summary>
        /// The wrap.
        /// </summary>
        TextureWrapMode wrap = TextureWrapMode.Clamp;

        /// <summary>
        /// The format.
        /// </summary>
        TextureFormat format = BestCompressedFormat;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loadMode">Load mode.</param>
        /// <param name="wrap">Wrap.</param>
        /// <param name="format">Format.</param>
        /// <param name="mipmap">Mipmap.</param>
        public ImageSettings(MediaLibrary.LoadMode loadMode, TextureWrapMode wrap, TextureFormat format, bool mipmap)
            : base(loadMode)
        {
            // The field initializers run before this body, so BestCompressedFormat is evaluated on
            // every construction even though the format argument then overwrites it.
            this.Wrap = wrap;
            this.Format = format;
            this.Mipmap = mipmap;
        }
        #endregion

        #region Static
        /// <summary>
        /// The default.
        /// </summary>
        static ImageSettings defaultSettings = new ImageSettings(MediaLibrary.LoadMode.FileSystem, TextureWrapMode.Clamp, BestCompressedFormat, false);
        /// <summary>
        /// Gets sensible defaults settings.
        /// </summary>
        /// <value>The default.</value>
        public static ImageSettings Default
        {
            get
            {
                // The same instance is returned on every call. Elements built with null settings
                // share it, so UpdateLoadMode on any one of them changes LoadMode for all of them.
                return defaultSettings;
            }
        }

        /// <summary>
        /// Run-time performance indicates that default should be this.
        /// </summary>
        /// <value>The best compressed format.</value>
        public static TextureFormat BestCompressedFormat
        {
            get
            {
                // Platforms not listed in the switch keep this empty array, skip the loop and fall
                // through to ARGB32.
                var formats = new TextureFormat[] { };

                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.LinuxPlayer:
                    case RuntimePlatform.LinuxEditor:
                        formats = new TextureFormat[] { TextureFormat.DXT5 };
                        break;
                    case RuntimePlatform.Android:
                        // The array is in order of preference. For example, an Android device
                        // without ETC2 support but with DXT5 gets DXT5 before PVRTC or ATC are
                        // tried.
                        formats = new TextureFormat[] { TextureFormat.ETC2_RGBA8
                            , TextureFormat.DXT5
                            , TextureFormat.PVRTC_RGBA4
                            , TextureFormat.ATC_RGBA8 };
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        formats = new TextureFormat[] { TextureFormat.PVRTC_RGBA4 };
                        break;
                    case RuntimePlatform.WebGLPlayer:
                        formats = new TextureFormat[] { TextureFormat.DXT5 };
                        break;
                }

                foreach (var format in formats)
                {
                    if (SystemInfo.SupportsTextureFormat(format))
                    {
                        return format;
                    }
                }

                // This uncompressed fallback is used when no candidate is supported, for example a
                // desktop GPU without DXT5.
                return TextureFormat.ARGB32;
            }
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets the wrap.
        /// </summary>
        /// <value>The wrap.</value>
        public TextureWrapMode Wrap
        {
            get
            {
                return wrap;
            }
            private set
            {
                wrap = value;
            }
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        /// <value>The format.</value>
        public TextureFormat Format
        {
            get
            {
                return format;
            }
            private set
            {
                format = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:Calsazo.Media.Settings.ImageSettings"/> mipmap.
        /// </summary>
        /// <value><c>true</c> if mipmap; otherwise, <c>false</c>.</value>
        public bool Mipmap { get; private set; }
        #endregion

        #region Overrides
        public override bool Equals(object obj)
        {
            var settings = obj as ImageSettings;
            // base.Equals adds the LoadMode comparison to the three texture options.
            return settings == null ? false :
                this.Format.Equals(settings.Format) && this.Mipmap.Equals(settings.Mipmap) && this.Wrap.Equals(settings.Wrap) && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // XORs the same fields that Equals compares, so equal settings give equal hashes.
            return this.Format.GetHashCode() ^ this.Mipmap.GetHashCode() ^ this.Wrap.GetHashCode() ^ base.GetHashCode();
        }
        #endregion
    }
}
