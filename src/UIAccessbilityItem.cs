/*
 * One font-size option in an accessibility tab strip. Clicking it stores its index as the
 * font-size increment. At Start, the item whose index matches the stored increment selects its own
 * tab one frame later.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UITab))]
public class UIAccessbilityItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private int index;

    void Start()
    {
        if(Controller<AccessibilityController>.GetInstance().FontSizeUnitsIncrement == index)
        {
            this.InvokeAfterFrames(() => { this.GetComponent<UITab>().Select(); }, 1);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Controller<AccessibilityController>.GetInstance().FontSizeUnitsIncrement = index;
    }
}
