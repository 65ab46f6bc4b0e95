/*
 * Hides its GameObject at Start on mobile platforms, so it stays visible only on other platforms.
 */
using UnityEngine;

public class UIOnlyWebGameObject : MonoBehaviour
{
    private void Start()
    {
        if (Controller<AppLogic>.GetInstance().IsMobilePlatform)
        {
            gameObject.SetActive(false);
        }
    }
}
