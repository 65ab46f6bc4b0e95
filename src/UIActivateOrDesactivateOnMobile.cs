/*
 * At Start, keeps the object active on non-mobile platforms. On mobile it stays active only when
 * activeOnMobile is set; otherwise it is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActivateOrDesactivateOnMobile : MonoBehaviour {

    [SerializeField]
    private bool activeOnMobile;

    void Start () {
        Debug.Log("gameObject name: " + gameObject.name);
        if (Controller<AppLogic>.GetInstance().IsMobilePlatform && activeOnMobile)
        {
            this.gameObject.SetActive(true);
        }
        else if(Controller<AppLogic>.GetInstance().IsMobilePlatform)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }
}
