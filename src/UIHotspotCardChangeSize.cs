/*
 * Sizes the card content either stretched over its parent with a 15-unit margin on each side
 * (sizeDelta -30) on phones, or centered at defaultSize. The two-argument overload first enables
 * the ContentSizeFitter only for non-phone layouts that have text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHotspotCardChangeSize : MonoBehaviour {

    [SerializeField]
    private RectTransform contentRectTransform;
    [SerializeField]
    private ContentSizeFitter contentSizeFitter;

    [SerializeField]
    private Vector2 defaultSize;

    public void SetContentSize(bool phoneSize)
    {
        if (phoneSize)
        {
            contentRectTransform.anchorMin = Vector2.zero;
            contentRectTransform.anchorMax = Vector2.one;
            contentRectTransform.sizeDelta = new Vector2(-30, -30);
        }
        else
        {
            contentRectTransform.anchorMin = new Vector2(0.5f,0.5f);
            contentRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            contentRectTransform.sizeDelta = defaultSize;
        }
    }
    public void SetContentSize(bool phoneSize,bool hasText)
    {
        if (!phoneSize && hasText)
            contentSizeFitter.enabled = true;
        else
            contentSizeFitter.enabled = false;

        SetContentSize(phoneSize);
    }
}
