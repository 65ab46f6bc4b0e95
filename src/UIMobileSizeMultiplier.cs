/*
 * On mobile platforms, multiplies the attached LayoutElement's preferred width and height once at
 * start, by 3 unless set otherwise. For example, a preferred width of 100 becomes 300.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class UIMobileSizeMultiplier : MonoBehaviour {

    private LayoutElement layoutElement;

    [SerializeField]
    private float multiplyFactor = 3f;

    // Use this for initialization
    void Start()
    {
        layoutElement = GetComponent<LayoutElement>();
        if (AppLogic.GetInstance().IsMobilePlatform)
        {
            layoutElement.preferredWidth *= multiplyFactor;
            layoutElement.preferredHeight *= multiplyFactor;
        }
    }

}
