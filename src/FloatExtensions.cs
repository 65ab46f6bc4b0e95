public static class FloatExtensions
{
    /// <summary>
    /// The value rounded to a byte (0..255) as two hex digits, e.g. 255 gives "FF".
    /// </summary>
    public static string ToHex(this float value)
    {
        int b = (int)System.Math.Round(value);
        return (b < 0 ? 0 : b > 255 ? 255 : b).ToString("X2");
    }
}
