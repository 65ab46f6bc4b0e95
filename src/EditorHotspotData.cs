/*
 * Editor-side hotspot that stores its whole node under "node" and adds an "index", unlike
 * HotspotData, which keeps only a target id. Id has no storage of its own: it reads and writes
 * Data.Id, so Data must be assigned before Id is used.
 */
using UnityEngine;
using Newtonsoft.Json;

public class EditorHotspotData : IPanoramaItem<NodeData>, IEditorHotspot
{
    [JsonProperty(PropertyName = "index")]
    public uint Index { get; set; }

    [JsonIgnore]
    public uint Id
    {
        get
        {
            return Data.Id;
        }

        set
        {
            Data.Id = value;
        }
    }

    [JsonProperty(PropertyName = "initialPosition")]
    public Vector3 Position { get; set; }

    [JsonProperty(PropertyName = "endPosition")]
    public Vector3 EndPosition { get; set; }

    [JsonProperty(PropertyName = "size")]
    public int Size { get; set; }

    [JsonProperty(PropertyName = "node")]
    public NodeData Data { get; set; }
}
