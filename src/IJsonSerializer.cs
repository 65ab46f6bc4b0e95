/// <summary>
/// Json serializer interface, so the JSON library can be swapped (see RestAPI.JsonSerializer).
/// </summary>
public interface IJsonSerializer
{
  T FromJson<T>(string json);

  string ToJson(object obj);
}
