using System;
using UnityEngine;

using Newtonsoft.Json;

/// <summary>
/// A place on the panorama's view sphere and the size of what is drawn there.
/// </summary>
[Serializable]
public class PositionData
{
    [JsonProperty(PropertyName = "position")]
    public Vector3 Position { get; set; }

    [JsonProperty(PropertyName = "size")]
    public int Size { get; set; }
}
