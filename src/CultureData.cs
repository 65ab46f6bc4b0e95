/*
 * Holds a culture name, serialized by Unity and as the XML name attribute, and gives its
 * CultureInfo on demand.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A culture by name, e.g. "es-ES".
/// </summary>
[Serializable]
public class CultureData
{

    #region Fields

    [SerializeField]
    private string name;

    #endregion

    #region Properties

    [XmlAttribute("name")]
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    [XmlIgnore]
    public CultureInfo CultureInfo
    {
        // A null or unknown name throws an ArgumentException here.
        get { return CultureInfo.GetCultureInfo(name); }
    }

    #endregion

}
