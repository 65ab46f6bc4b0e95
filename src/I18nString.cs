/// <summary>
/// A text of the texts file. As a string it is the translation for its LocaleManager's current
/// culture.
/// </summary>
public class I18nString : I18nBaseString
{

    #region Properties

    public LocaleManager Context { get; set; }

    #endregion

    #region Operators

    public static implicit operator string(I18nString text)
    {
        return text != null ? text[text.Context.CurrentCulture] : null;
    }

    #endregion

}
