using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the arrow that the position editor is editing be dragged around the panorama. Other arrows,
/// and this one once the edit ends, ignore drags.
/// </summary>
public class UIPanoramaNavigationItemHandler : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public IPanoramaHotspotEditor Editor { get; set; }

    private bool IsEdited
    {
        get { return Controller<PanoramaPositionEditor>.GetInstance().SelectedArrow == GetComponent<UIPanoramaNavigationItem>(); }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (IsEdited)
        {
            Controller<PanoramaPositionEditor>.GetInstance().Status.Text = LocaleManager.GetInstance().GetText("editor_position_edit_position");
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsEdited)
        {
            // The arrow's Position writes through to its data and redraws it.
            GetComponent<UIPanoramaNavigationItem>().Position = Editor.GetPosition(eventData);
        }
    }
}
