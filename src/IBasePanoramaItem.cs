using UnityEngine;

/// <summary>
/// An item placed on the panorama: hotspots and navigation arrows.
/// </summary>
public interface IBasePanoramaItem
{
    uint Id { get; set; }

    /// <summary>
    /// Direction on the view sphere where the item is drawn.
    /// </summary>
    Vector3 Position { get; set; }

    int Size { get; set; }
}
