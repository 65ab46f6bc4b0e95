/*
 * Binds the editor's panorama JSON onto PanoramaData with EditorHotspotData hotspots. It uses the
 * same keys as ManPanoramaData: "nid", "images", start and end position and rotation, and
 * "hotspots".
 */
using Newtonsoft.Json;

using Calsazo.Media.Data;

public class EditorManPanoramaData : PanoramaData<EditorHotspotData>
{
    [JsonProperty(PropertyName = "nid")]
    public override uint Id { get; set; }

    /// <summary>
    /// Parsed through JsonI18nBaseStringConverter rather than the default serializer, as NodeData
    /// does for its title.
    /// </summary>
    [JsonProperty(PropertyName = "title")]
    [JsonConverter(typeof(JsonI18nBaseStringConverter))]
    public I18nBaseString Title { get; set; }

    [JsonProperty(PropertyName = "timestamp")]
    public long Timestamp { get; set; }

    [JsonProperty(PropertyName = "images")]
    public override PanoramaImageData[] Images { get; set; }
    
    [JsonProperty(PropertyName = "startPosition")]
    public override NavigationPositionData StartPosition { get; set; }

    [JsonProperty(PropertyName = "endPosition")]
    public override NavigationPositionData EndPosition { get; set; }

    [JsonProperty(PropertyName = "startRotation")]
    public override RotationData StartRotation { get; set; }

    [JsonProperty(PropertyName = "endRotation")]
    public override RotationData EndRotation { get; set; }

    /// <summary>
    /// Each entry holds its full node object, so loading this panorama also loads every hotspot's
    /// node.
    /// </summary>
    [JsonProperty(PropertyName = "hotspots")]
    public override EditorHotspotData[] Hotspots { get; set; }
}
