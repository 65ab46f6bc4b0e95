using UnityEngine;

/// <summary>
/// Default json serializer Unity serializer.
/// </summary>
public class DefaultJsonSerializer : IJsonSerializer
{
  /// <summary>
  /// UnityEngine.JsonUtility.FromJson method.
  /// </summary>
  public T FromJson<T>(string json)
  {
    // JsonUtility handles only plain serializable types and fields; top-level arrays and
    // dictionaries are not supported.
    return JsonUtility.FromJson<T>(json);
  }

  /// <summary>
  /// UnityEngine.JsonUtility.ToJson
  /// </summary>
  public string ToJson(object obj)
  {
    return JsonUtility.ToJson(obj);
  }
}
