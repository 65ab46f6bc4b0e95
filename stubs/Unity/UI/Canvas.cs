// Stands in for the UI module's part of UnityEngine: Canvas, CanvasGroup, RenderMode, ICanvasRaycastFilter and
// RectTransformUtility. Nothing is drawn: these hold the state the app sets and reads.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }
    }

    // Alpha is what the plain renderer honours (a group at 0 hides its objects); interactable false turns off the
    // Selectables below it and blocksRaycasts false keeps the pointer from reaching them.
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // Without layout, the rectangle's plane is the screen (overlay) or faces the camera: the local point is the
        // screen point less the rectangle's pivot on screen.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 pivot = cam == null ? rect.position : cam.WorldToScreenPoint(rect.position);
            localPoint = new Vector2(screenPoint.x - pivot.x, screenPoint.y - pivot.y);
            return true;
        }
    }
}
