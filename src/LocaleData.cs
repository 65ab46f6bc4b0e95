using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// The texts file: its cultures, the default one, and the texts by group.
/// </summary>
[XmlRoot("locale")]
public class LocaleData
{

    #region Properties

    [XmlElement("default")]
    public CultureData DefaultCulture { get; set; }

    [XmlArray("cultures"), XmlArrayItem("culture")]
    public List<CultureData> AvailableCultures { get; set; }

    [XmlArray("groups"), XmlArrayItem("group")]
    public List<TextGroupData> TextGroups { get; set; }

    /// <summary>
    /// Runtime state, set on every load.
    /// </summary>
    [XmlIgnore]
    public CultureData CurrentCulture { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Returns null when no group has the id.
    /// </summary>
    public TextGroupData GetGroup(string id)
    {
        return TextGroups.FirstOrDefault(g => g.Id == id);
    }

    #endregion

}
