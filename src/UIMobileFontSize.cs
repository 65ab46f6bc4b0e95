/*
 * On mobile platforms, scales the attached Text's font size once at start and rounds it to an
 * integer, so 14 × 2.0 gives 28.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIMobileFontSize : MonoBehaviour {

    [SerializeField]
    private float fontMultiplier = 2.0f;

	// Use this for initialization
	void Start () {
        if (AppLogic.GetInstance().IsMobilePlatform)
        {
            var text = GetComponent<Text>();
            text.fontSize = Mathf.RoundToInt(text.fontSize * fontMultiplier);
        }
	}
}
