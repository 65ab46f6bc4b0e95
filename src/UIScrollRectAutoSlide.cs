using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIScrollRectAutoSlide : MonoBehaviour
{
    #region Fields
    [SerializeField] private RectTransform contentRectTransform;

    private ScrollRect scrollRect;
    private float lastSize;
    private bool firstUpdate = true;
    #endregion

    #region Messages
    private void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    private void Update()
    {
        // First time, get the size updated
        if (firstUpdate)
        {
            // The first frame only records a baseline, so the content's starting size never causes
            // a jump.
            lastSize = contentRectTransform.sizeDelta.y;
            firstUpdate = false;
            return;
        }

        // Now compare old and new sizes and change position
        float size = contentRectTransform.sizeDelta.y;
        if (lastSize != size)
        {
            // Negative when the content grew. For example, 1000 to 1200 gives -200.
            float diff = lastSize - size;
            // Shift by the change as a fraction of the new size to keep the visible content in
            // place: -200 / 1200 moves the position down by about 0.167. Empty content has no
            // place to keep.
            if (size != 0)
                scrollRect.verticalNormalizedPosition = scrollRect.verticalNormalizedPosition + (diff / size);
            lastSize = size;
        }
    }
    #endregion
}
