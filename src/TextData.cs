using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One text of a group, with its translations: &lt;text id="exit"&gt;&lt;string
/// locale="es"&gt;Salir&lt;/string&gt;...&lt;/text&gt;.
/// </summary>
public class TextData
{

    #region Fields

    private readonly I18nString texts = new I18nString();

    #endregion

    #region Properties

    [XmlAttribute("id")]
    public string Id { get; set; }

    /// <summary>
    /// The translations as the file lists them; the serializer fills the list of Texts.
    /// </summary>
    [XmlElement("string")]
    public List<TextItemData> Strings
    {
        get { return texts.TranslatedStrings; }
    }

    [XmlIgnore]
    public I18nString Texts
    {
        get { return texts; }
    }

    #endregion

}
