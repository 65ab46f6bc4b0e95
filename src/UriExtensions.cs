using System;
using System.Globalization;

public static class UriExtensions
{
    /// <summary>
    /// Reads a query parameter as T ("?panorama=12" gives 12 for uint?). A missing parameter, or a
    /// value that isn't a T, gives defaultValue.
    /// </summary>
    public static T GetParameter<T>(this Uri uri, string name, T defaultValue = default(T))
    {
        foreach (string pair in uri.Query.TrimStart('?').Split('&'))
        {
            string[] parts = pair.Split(new[] { '=' }, 2);
            if (Uri.UnescapeDataString(parts[0]) != name)
            {
                continue;
            }

            string value = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
            try
            {
                return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return defaultValue;
            }
        }
        return defaultValue;
    }
}
