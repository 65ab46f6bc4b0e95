using UnityEngine;

/// <summary>
/// A panorama item with a marker at Position and its end at EndPosition.
/// </summary>
public interface IHotspot : IBasePanoramaItem
{
    Vector3 EndPosition { get; set; }
}
