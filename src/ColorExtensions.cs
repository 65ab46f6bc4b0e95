using UnityEngine;

public static class ColorExtensions
{
    /// <summary>
    /// Converts an RGB color to an HEX representation...
    /// By default no alpha value is returned
    /// </summary>
    /// <param name="color">Unity color</param>
    /// <returns>HEX color</returns>
    public static string ColorToHex(this Color color)
    {
        return ColorToHex(color, false);
    }
    /// <summary>
    /// Converts an RGBA color to an HEX representation...
    /// </summary>
    /// <param name="color">Unity color</param>
    /// <param name="alpha">Use the alpha for the HEX</param>
    /// <returns>HEX color</returns>
    public static string ColorToHex(this Color color, bool alpha)
    {
        string hex = "#";
        // Channels in 0..1 are scaled to 0..255 in RGB order before hex conversion, e.g. red 1
        // becomes 255.
        hex += (color.r * 255).ToHex() +
               (color.g * 255).ToHex() +
               (color.b * 255).ToHex();

        if (alpha)
        {
            // Alpha goes last, giving #RRGGBBAA.
            hex += (color.a * 255).ToHex();
        }

        return hex;
    }

    /// <summary>
    /// Returns a new colour and leaves the original unchanged, since Color is a value type.
    /// </summary>
    public static Color WithAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }
}
