/*
 * A panorama as a flat entry: the target node id, a column number and its images, all set only by
 * the deserializer.
 */
using UnityEngine;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class PanoramaPlainData : NodeData
{
    [JsonProperty(PropertyName = "targetNid")]
    public uint TargetId { get; private set; }

    [JsonProperty(PropertyName = "column")]
    public int Column { get; private set; }
    
    [JsonProperty(PropertyName = "images")]
    public ImageData[] Images { get; private set; }
}
