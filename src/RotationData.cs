using System;
using UnityEngine;

using Newtonsoft.Json;

/// <summary>
/// A view of the panorama: x is the pitch and y the yaw in degrees, Zoom the camera's field of view.
/// </summary>
[Serializable]
public class RotationData
{
    [JsonProperty(PropertyName = "rotation")]
    public Vector3 Rotation { get; set; }

    [JsonProperty(PropertyName = "zoom")]
    public float Zoom { get; set; }
}
