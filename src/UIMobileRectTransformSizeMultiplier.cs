/*
 * On mobile platforms, multiplies this RectTransform's width and height by the factor once at
 * start. For example, a factor of 1.5 turns 100 × 40 into 150 × 60.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMobileRectTransformSizeMultiplier : MonoBehaviour {
    
    [SerializeField]
    private float multiplyFactor;

	// Use this for initialization
	void Start () {
        if (AppLogic.GetInstance().IsMobilePlatform)
        {
            var trans = this.gameObject.transform as RectTransform;
            trans.sizeDelta = new Vector2(trans.sizeDelta.x * multiplyFactor,trans.sizeDelta.y * multiplyFactor);
        }
	}
}
