// Stands in for UnityEngine.WWWForm: keeps the fields and binary parts the app adds (the Facebook stand-in reads them).
using System.Collections.Generic;

namespace UnityEngine
{
  public class WWWForm
  {
    internal readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, object>(fieldName, value));

    public void AddBinaryData(string fieldName, byte[] contents) => fields.Add(new KeyValuePair<string, object>(fieldName, contents));
  }
}
