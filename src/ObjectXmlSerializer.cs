/*
 * Turns XML text into a T and a T back into XML text, both through one serializer kept for the
 * type.
 */
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Reads and writes objects as XML text with System.Xml.Serialization.
/// </summary>
public static class ObjectXmlSerializer<T> where T : class
{
  private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

  public static T LoadString(string xml)
  {
    using (var reader = new StringReader(xml))
    {
      return (T)serializer.Deserialize(reader);
    }
  }

  public static void SaveString(T data, out string xml)
  {
    using (var writer = new StringWriter())
    {
      serializer.Serialize(writer, data);
      // The text is read before the using block disposes the writer.
      xml = writer.ToString();
    }
  }
}
