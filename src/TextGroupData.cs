using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// A group of texts; each text's key is "groupId_textId".
/// </summary>
public class TextGroupData
{

    #region Properties

    [XmlAttribute("id")]
    public string Id { get; set; }

    [XmlElement("text")]
    public List<TextData> Texts { get; set; }

    #endregion

    #region Indexers

    /// <summary>
    /// Returns null when no text has the id.
    /// </summary>
    public TextData this[string textId]
    {
        get { return Texts.FirstOrDefault(t => t.Id == textId); }
    }

    #endregion

}
