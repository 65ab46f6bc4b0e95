using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A text in several locales. A culture finds the translation of its own name ("es-ES") or,
/// failing that, of its two-letter language ("es"); null when there is none.
/// </summary>
public class I18nBaseString
{

    #region Fields

    private readonly List<TextItemData> translatedStrings = new List<TextItemData>();

    #endregion

    #region Properties

    public List<TextItemData> TranslatedStrings
    {
        get { return translatedStrings; }
    }

    #endregion

    #region Indexers

    public string this[string locale]
    {
        get
        {
            var item = translatedStrings.FirstOrDefault(t => t.Locale == locale);
            return item != null ? item.Text : null;
        }
    }

    public string this[CultureInfo culture]
    {
        get { return this[culture.Name] ?? this[culture.TwoLetterISOLanguageName]; }
    }

    #endregion

}
