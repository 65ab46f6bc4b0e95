/// <summary>
/// A hotspot that carries the data it points to.
/// </summary>
public interface IPanoramaItem<T> : IHotspot
{
    T Data { get; set; }
}
