/*
 * On Start, pins the RectTransform's anchors to the parent's top-right corner by setting both
 * anchorMin and anchorMax to (1, 1).
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TutorialLanguageAnchorFixer : MonoBehaviour {

    private RectTransform rectTransform;

    void Start () {
        rectTransform = GetComponent<RectTransform>();

        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.anchorMin = new Vector2(1, 1);
    }    
}
