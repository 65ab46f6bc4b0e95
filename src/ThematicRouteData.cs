/*
 * A thematic route node: a colour string, a thumbnail image and the ids of the panoramas it
 * covers.
 */
using Newtonsoft.Json;

using Calsazo.Media.Data;

public class ThematicRouteData : NodeData
{
    [JsonProperty(PropertyName = "color")]
    public string Color { get; private set; }

    [JsonProperty(PropertyName = "thumbnail")]
    public ImageData Thumbnail { get; private set; }

    [JsonProperty(PropertyName = "panoramas")]
    public uint[] PanoramaIds { get; private set; }
}
