using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a list item in the UI.
/// </summary>
[RequireComponent(typeof(VerticalLayoutGroup))]
public class UIListItem : MonoBehaviour
{
    /*----------*
     * Inspector
     *----------*/
    [SerializeField]
    private Graphic line;

    /**
     * Properties
     */
    public bool IsLast
    {
        set
        {
            // The last item hides its separator line.
            line.rectTransform.gameObject.SetActive(!value);
        }
    }
}
