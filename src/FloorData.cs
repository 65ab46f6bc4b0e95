/*
 * A floor node with its "code" and rooms. Number is skipped by the serializer and stays zero until
 * code sets it.
 */
using Newtonsoft.Json;

public class FloorData : NodeData
{
    [JsonProperty(PropertyName = "code")]
    public string Code { get; private set; }

    [JsonIgnore]
    public int Number { get; set; }

    [JsonProperty(PropertyName = "rooms")]
    public RoomData[] Rooms { get; private set; }
}
