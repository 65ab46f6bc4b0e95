using UnityEngine.UI;

public static class GraphicExtensions
{
    /// <summary>
    /// Sets the colour's alpha, keeping its red, green and blue.
    /// </summary>
    public static void ChangeAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
