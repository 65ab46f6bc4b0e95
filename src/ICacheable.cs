/// <summary>
/// An item the CacheManager can store: at RelativePath under its folder, with its Timestamp.
/// </summary>
public interface ICacheable
{
    /// <summary>
    /// Gets the path of the item below the cache folder, e.g. "images/42.jpg".
    /// </summary>
    string RelativePath { get; }

    /// <summary>
    /// Gets the timestamp of the item; a newer one than the stored one makes the cache fetch it again.
    /// </summary>
    ulong Timestamp { get; }
}
