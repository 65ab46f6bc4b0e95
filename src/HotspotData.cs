/*
 * Viewer hotspot in a panorama. The JSON gives only the target node id ("targetNid"), the
 * positions and the size. Data is not serialized and stays null until code assigns the POI.
 */
using UnityEngine;

using Newtonsoft.Json;

public class HotspotData : IPanoramaItem<PoiData>
{
    [JsonProperty(PropertyName = "targetNid")]
    public uint Id { get; set; }

    [JsonProperty(PropertyName = "initialPosition")]
    public Vector3 Position { get; set; }

    [JsonProperty(PropertyName = "endPosition")]
    public Vector3 EndPosition { get; set; }

    [JsonProperty(PropertyName = "size")]
    public int Size { get; set; }

    [JsonIgnore]
    public PoiData Data { get; set; }
}
