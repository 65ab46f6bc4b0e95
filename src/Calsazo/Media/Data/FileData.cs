namespace Calsazo.Media.Data
{
    using System;

    using Newtonsoft.Json;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// A representation of File data used for the library.
    /// Identifies the information required for the download and retrieval of the provided media.
    /// </summary>
    public abstract class FileData : ICacheable
    {
        #region Fields
        /// <summary>
        /// The URI instance.
        /// </summary>
        [JsonIgnore]
        Uri uri;
        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless serialization constructor.
        /// </summary>
        protected FileData()
        {
        }
        #endregion

        #region Accessors
        public virtual string InternalId
        {
            get
            {
                // This is the identity key for Equals and GetHashCode. A subclass that overrides
                // it changes what counts as the same data.
                return Id.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// Used by internally by the library to manage the data.
        /// See contracts MediaLibrary.Load.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty(PropertyName = "id")]
        [XmlElement("id")]
        public uint Id { get; set; }

        /// <summary>
        /// Gets or sets the URI.
        /// Source to the remote asset that will be downloaded.
        /// </summary>
        /// <value>The URI.</value>
        [JsonProperty(PropertyName = "uri")]
        [XmlElement("uri")]
        public string UriString { get; set; }

        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
        [JsonIgnore]
        public Uri Uri
        {
            get
            {
                // Parsed on first access and then cached. UriString changes made after that are
                // not seen. A null or malformed UriString throws here.
                if (this.uri == null)
                {
                    this.uri = new Uri(this.UriString);
                }
                return this.uri;
            }
        }

        /// <summary>
        /// Gets or sets the timestamp used by the cache to evaluate if something changed remotely.
        /// </summary>
        /// <value>The timestamp.</value>
        [JsonProperty(PropertyName = "timestamp")]
        [XmlElement("timestamp")]
        public ulong Timestamp { get; set; }

        /// <summary>
        /// Gets the relative path where this file will be stored.
        /// </summary>
        /// <value>The relative path.</value>
        [JsonIgnore]
        [XmlIgnore]
        public string RelativePath
        {
            get
            {
                // The file name comes from Id and only the extension is kept from the remote name.
                // For example, AudioData with Id 42 and a URI ending in "/clip.ogg" gives
                // "audios/42.ogg". A last segment with no extension makes Substring(1) throw.
                var lastSegment = Uri.Segments[Uri.Segments.Length - 1];
                var ext = Path.GetExtension(lastSegment).Substring(1);
                return string.Format("{0}/{1}.{2}", Folder, Filename, ext);
            }
        }

        /// <summary>
        /// Gets the filename.
        /// </summary>
        /// <value>The filename.</value>
        protected virtual string Filename
        {
            get
            {
                return Id.ToString();
            }
        }

        /// <summary>
        /// Gets the folder where the files will be downloaded and processed for / e.g. /audios.
        /// </summary>
        /// <value>The folder.</value>
        protected abstract string Folder { get; }
        #endregion

        #region Overrides
        public override string ToString()
        {
            // This reads Uri, so a malformed UriString makes ToString throw as well.
            return string.Format("[{0}] Id: {1} - Uri: {2}", base.ToString(), Id, Uri);
        }

        public override bool Equals(object obj)
        {
            var data = obj as FileData;
            // Only InternalId is compared. Uri, Timestamp and the concrete subclass are ignored,
            // so data of two media types with the same Id are equal.
            return data == null ? false:
                this.InternalId.Equals(data.InternalId);
        }

        public override int GetHashCode()
        {
            return this.InternalId.GetHashCode();
        }
        #endregion
    }
}
