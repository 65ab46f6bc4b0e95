/*
 * On mobile platforms, moves this RectTransform's local x to xPosition once at start, keeping y
 * and z.
 */
using UnityEngine;

public class UIMobileLinePosition : MonoBehaviour {

    [SerializeField]
    private float xPosition = 41.5f;

	// Use this for initialization
	void Start () {
        if (AppLogic.GetInstance().IsMobilePlatform)
        {
            var tr = gameObject.transform as RectTransform;
            tr.localPosition = new Vector3(xPosition, tr.localPosition.y, tr.localPosition.z);
        }
	}
}
