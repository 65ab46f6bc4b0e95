/// <summary>
/// A hotspot as the editor's host page lists it: Index is its place in that list.
/// </summary>
public interface IEditorHotspot : IHotspot
{
    uint Index { get; }
}
