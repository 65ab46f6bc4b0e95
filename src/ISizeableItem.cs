using UnityEngine;

/// <summary>
/// A list item that knows the size its view takes.
/// </summary>
public interface ISizeableItem
{
    Vector2 Size { get; }
}
