using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a layout element at its content's height, up to maxHeight; taller content scrolls inside
/// it. A caller may instead give the element a flexible height after Calculate starts, which it
/// then leaves alone.
/// </summary>
[RequireComponent(typeof(LayoutElement))]
public class LayoutSizeLimit : MonoBehaviour
{
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private float maxHeight = 400f;

    private LayoutElement layoutElement;

    public LayoutElement LayoutElement
    {
        get
        {
            if (!layoutElement)
                layoutElement = GetComponent<LayoutElement>();
            return layoutElement;
        }
    }

    /// <summary>
    /// Frees the element, waits a frame for the new content's layout, then limits it.
    /// </summary>
    public IEnumerator Calculate()
    {
        LayoutElement.preferredHeight = -1;
        LayoutElement.flexibleHeight = -1;

        yield return null;

        if (LayoutElement.flexibleHeight <= 0)
            LayoutElement.preferredHeight = Mathf.Min(content.rect.height, maxHeight);
    }
}
