/// <summary>
/// A panorama with its hotspots and its backward (start) and forward (end) arrows.
/// </summary>
public abstract class PanoramaData<T> : PanoramaBaseData where T : class, IBasePanoramaItem, IHotspot
{
    public abstract T[] Hotspots { get; set; }

    public abstract NavigationPositionData StartPosition { get; set; }

    public abstract NavigationPositionData EndPosition { get; set; }
}
