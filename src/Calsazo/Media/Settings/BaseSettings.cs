namespace Calsazo.Media.Settings
{
    using System;

    /// <summary>
    /// Base settings implementation.
    /// </summary>
    public abstract class BaseSettings
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loadMode">Load mode.</param>
        protected BaseSettings(MediaLibrary.LoadMode loadMode)
        {
            this.LoadMode = loadMode;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets the load mode.
        /// </summary>
        /// <value>The load mode.</value>
        public MediaLibrary.LoadMode LoadMode { get; private set; }
        #endregion

        #region Public

        /// <summary>
        /// Forces a settings update.
        /// </summary>
        /// <param name="loadMode">Load mode.</param>
        public void UpdateLoadMode(MediaLibrary.LoadMode loadMode)
        {
            // This changes the settings object in place. LoadMode takes part in Equals and
            // GetHashCode, and a shared Default instance passes the change to every holder.
            this.LoadMode = loadMode;
        }
        #endregion

        #region Overrides
        public override bool Equals(object obj)
        {
            var settings = obj as BaseSettings;
            // Compares load mode only. Subclasses add their own fields on top.
            return settings == null ? false
                : this.LoadMode.Equals(settings.LoadMode);
        }

        public override int GetHashCode()
        {
            // Derived hashes XOR their fields with this value.
            return this.LoadMode.GetHashCode();
        }
        #endregion
    }
}
