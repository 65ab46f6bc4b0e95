/*
 * Stops the panorama from turning while the pointer is over this UI element or dragging it.
 * Entering or starting a drag disables the panorama input controller. Exiting, ending a drag,
 * clicking, releasing or disabling this component enables it again. Each event sets the flag
 * outright, so the last event decides the state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIBlockPanoTranslation : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerUpHandler
{
    [SerializeField]
    private PanoramaInputController panoramaInputController;

    public void OnBeginDrag(PointerEventData eventData)
    {
        panoramaInputController.IsEnabled = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        panoramaInputController.IsEnabled = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {                
        panoramaInputController.IsEnabled = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        panoramaInputController.IsEnabled = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {        
        panoramaInputController.IsEnabled = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        panoramaInputController.IsEnabled = true;
    }    

    void OnDisable()
    {
        panoramaInputController.IsEnabled = true;
    }
}
