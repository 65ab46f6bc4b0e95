/*
 * Makes its LayoutElement's preferred width follow the content's width on every frame, so the
 * surrounding layout sizes itself to the content.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class UIScrollHorizontalFit : MonoBehaviour
{
    [SerializeField]
    private RectTransform contentRectTransform;
    private LayoutElement layoutElement;

    private void Start()
    {
        // RequireComponent makes sure the LayoutElement exists.
        layoutElement = GetComponent<LayoutElement>();
    }

    private void Update()
    {
        layoutElement.preferredWidth = contentRectTransform.sizeDelta.x;
    }
}
