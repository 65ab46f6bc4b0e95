using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selects its hotspot in the hotspot editor on click. Clicks are ignored while any editor is
/// editing, as the viewer ignores background clicks then.
/// </summary>
public class UIHotspotSelectable : MonoBehaviour, IPointerClickHandler
{
    public IPanoramaHotspotEditor HotspotEditor { get; set; }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!Controller<EditorAppLogic>.GetInstance().IsAnyEditing)
        {
            HotspotEditor.Select(GetComponent<UIBasePanoramaItem>());
        }
    }
}
