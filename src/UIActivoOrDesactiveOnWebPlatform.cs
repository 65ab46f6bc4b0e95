/*
 * In Awake, keeps the object active only on a mobile platform with activeOnMobile unset. In every
 * other case, including every non-mobile platform, the object is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActivoOrDesactiveOnWebPlatform : MonoBehaviour {

    [SerializeField]
    private bool activeOnMobile;

    void Awake()
    {
        Debug.Log("gameObject name: " + gameObject.name);
        if (Controller<AppLogic>.GetInstance().IsMobilePlatform && !activeOnMobile)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
