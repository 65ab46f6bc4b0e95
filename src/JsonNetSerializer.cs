using Newtonsoft.Json;

/// <summary>
/// Json net serializer.
/// </summary>
public class JsonNetSerializer : IJsonSerializer
{
  /// <summary>
  /// Newtonsoft.Json.JsonConvert.DeserializeObject method.
  /// </summary>
  public T FromJson<T>(string json)
  {
    // Uses Json.NET default settings. Unlike DefaultJsonSerializer, it handles dictionaries and
    // top-level arrays.
    return JsonConvert.DeserializeObject<T>(json);
  }

  /// <summary>
  /// Newtonsoft.Json.JsonConvert.SerializeObject method.
  /// </summary>
  public string ToJson(object obj)
  {
    return JsonConvert.SerializeObject(obj);
  }
}
