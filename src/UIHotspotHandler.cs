using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag handle on a hotspot's target (Type Start) or end mark (Type End). While its hotspot is the
/// one being edited, dragging moves that point to the direction under the pointer.
/// </summary>
public abstract class UIHotspotHandler<V, U> : MonoBehaviour, IDragHandler where V : UIHotspot<U> where U : class, IBasePanoramaItem, IHotspot
{
    // Variables

    private V hotspot;

    // Properties

    public IPanoramaHotspotEditor HotspotEditor { get; set; }

    public UIPanorama.HandlerType Type { get; set; }

    // Methods

    private void Awake()
    {
        // The handle is one of the hotspot's graphics, so the hotspot is above it.
        hotspot = GetComponentInParent<V>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!HotspotEditor.IsEditing || !HotspotEditor.CompareSelection(hotspot))
        {
            return;
        }

        switch (Type)
        {
            case UIPanorama.HandlerType.Start:
                hotspot.Position = HotspotEditor.GetPosition(eventData);
                break;
            case UIPanorama.HandlerType.End:
                hotspot.EndPosition = HotspotEditor.GetPosition(eventData);
                break;
        }
    }
}
