/*
 * Viewer-side panorama model that binds the panorama JSON onto PanoramaData with HotspotData
 * entries, whose hotspots refer to POIs by id only. It uses the same keys as EditorManPanoramaData
 * and adds a lookup for whether any hotspot targets a given node.
 */
using System.Linq;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class ManPanoramaData : PanoramaData<HotspotData>
{
    [JsonProperty(PropertyName = "nid")]
    public override uint Id { get; set; }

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

    [JsonProperty(PropertyName = "hotspots")]
    public override HotspotData[] Hotspots { get; set; }

    /// <summary>
    /// Compares against each hotspot's "targetNid". It throws when Hotspots is null, which happens
    /// when the JSON has no "hotspots" key.
    /// </summary>
    public bool ContainsHotspot(uint id)
    {
        return Hotspots.Any(h => h.Id == id);
    }
}
