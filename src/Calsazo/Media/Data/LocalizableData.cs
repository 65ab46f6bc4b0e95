namespace Calsazo.Media.Data
{
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// One item per language, keyed by the two-letter ISO code, e.g. {"es": {...}, "en": {...}}.
    /// </summary>
    public abstract class LocalizableData<T> : Dictionary<string, T> where T : class
    {
        #region Accessors
        /// <summary>
        /// Gets the item of the culture's language, or null if there is none.
        /// </summary>
        /// <param name="culture">Culture.</param>
        public T this[CultureInfo culture]
        {
            get
            {
                T value;
                return TryGetValue(culture.TwoLetterISOLanguageName, out value) ? value : null;
            }
        }
        #endregion
    }
}
