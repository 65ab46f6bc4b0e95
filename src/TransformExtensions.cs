using System.Linq;
using UnityEngine;

/// <summary>
/// Hierarchy and placement helpers for Transform and RectTransform.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Back to the local origin, no rotation and unit scale.
    /// </summary>
    public static void Reset(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The direct children, in sibling order.
    /// </summary>
    public static Transform[] GetChildren(this Transform transform)
    {
        return transform.Cast<Transform>().ToArray();
    }

    public static bool IsFirstSibling(this Transform transform)
    {
        return transform.GetSiblingIndex() == 0;
    }

    public static bool IsLastSibling(this Transform transform)
    {
        return transform.parent == null || transform.GetSiblingIndex() == transform.parent.childCount - 1;
    }

    public static void SetLocalRotationZ(this Transform transform, float z)
    {
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y, z);
    }

    public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
    {
        rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
    }

    public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }

    public static void SetOffsetMinY(this RectTransform rectTransform, float y)
    {
        rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, y);
    }

    /// <summary>
    /// Whether the other rectangle lies wholly inside this one (both in world space).
    /// </summary>
    public static bool Contains(this RectTransform rectTransform, Canvas canvas, RectTransform other)
    {
        Vector3[] area = Corners(rectTransform);
        return Corners(other).All(c => Inside(c, area[0], area[2]));
    }

    /// <summary>
    /// Whether the rectangle lies wholly on screen. An overlay canvas's world space is the
    /// screen's; under a camera the corners are projected through it.
    /// </summary>
    public static bool IsInsideScreen(this RectTransform rectTransform, Canvas canvas)
    {
        return Corners(rectTransform)
            .Select(c => canvas.renderMode == RenderMode.ScreenSpaceOverlay || !canvas.worldCamera ? c : canvas.worldCamera.WorldToScreenPoint(c))
            .All(c => Inside(c, Vector3.zero, new Vector3(Screen.width, Screen.height)));
    }

    static Vector3[] Corners(RectTransform rectTransform)
    {
        var corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        return corners;
    }

    static bool Inside(Vector3 point, Vector3 min, Vector3 max)
    {
        return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
    }
}
