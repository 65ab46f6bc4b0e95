using System.Xml.Serialization;

/// <summary>
/// One translation: its locale ("es", or a culture name such as "es-ES") and its text.
/// </summary>
public class TextItemData
{

    #region Constructors

    public TextItemData()
    {
    }

    public TextItemData(string locale, string text)
    {
        Locale = locale;
        Text = text;
    }

    #endregion

    #region Properties

    [XmlAttribute("locale")]
    public string Locale { get; set; }

    [XmlText]
    public string Text { get; set; }

    #endregion

}
