using System;

using Newtonsoft.Json;

/// <summary>
/// A navigation arrow of a panorama: its position, size and its turn on screen in degrees.
/// </summary>
[Serializable]
public class NavigationPositionData : PositionData, IBasePanoramaItem, ICloneable<NavigationPositionData>
{
    [JsonProperty(PropertyName = "rotation")]
    public float Rotation { get; set; }

    /// <summary>
    /// Not in the JSON: an arrow is known by its place (start or end), not by an id.
    /// </summary>
    [JsonIgnore]
    public uint Id { get; set; }

    public NavigationPositionData Clone()
    {
        return (NavigationPositionData)MemberwiseClone();
    }

    object ICloneable.Clone()
    {
        return Clone();
    }
}
