/// <summary>
/// Casts for values held as object.
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// The value as T, or null when it is not one.
    /// </summary>
    public static T As<T>(this object value) where T : class
    {
        return value as T;
    }
}
