/*
 * Wraps a string that Unity serializes through the private field and that XmlSerializer writes as
 * a CDATA section, with implicit conversions so it can be used in place of a plain string.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System;
using UnityEngine;

[Serializable]
public class CDataString : IXmlSerializable
{
    [SerializeField]
    private string value;

    #region Constructors

    public CDataString()
        : this(string.Empty)
    {

    }

    public CDataString(string value)
    {
        this.value = value;
    }

    #endregion Constructors

    #region Operators

    public static implicit operator CDataString(string value)
    {
        return new CDataString(value);
    }

    public static implicit operator string(CDataString cdata)
    {
        return cdata.value;
    }
    #endregion Operators
    public override string ToString()
    {
        return value;
    }

    #region IXmlSerializable Methods

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // ReadElementString returns the element's text with the CDATA markers removed and moves
        // the reader past the end tag.
        value = reader.ReadElementString();
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteCData(value);
    }

    #endregion IXmlSerializable Methods
}
