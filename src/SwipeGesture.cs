using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises a horizontal swipe over its object once the drag ends. The direction names the side
/// the wanted page lies on: dragging to the right brings in the page on the Left.
/// </summary>
public class SwipeGesture : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public enum Direction
    {
        Left, Right
    }

    public delegate void GestureHandler(SwipeGesture sender, Direction direction);

    public event GestureHandler OnGesturePerformed;

    /// <summary>
    /// Shorter drags, or mostly vertical ones, are no swipe.
    /// </summary>
    [SerializeField]
    private float minDistance = 50f;

    private Vector2 start;

    public void OnBeginDrag(PointerEventData eventData)
    {
        start = eventData.pressPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - start;
        if (Mathf.Abs(delta.x) < minDistance || Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            return;

        if (OnGesturePerformed != null)
            OnGesturePerformed(this, delta.x > 0 ? Direction.Left : Direction.Right);
    }
}
