/*
 * In Awake, activates every UIWindow object under root, including inactive ones, so their own
 * Awake methods run. root defaults to this transform.
 */
using UnityEngine;


public class UIWindowInitializer : MonoBehaviour
{
    #region Attributes
    [SerializeField]
    private Transform root;
    #endregion

    #region Public Methods
    private void Awake()
    {
        if (!root)
        {
            root = transform;
        }

        var controllables = root.GetComponentsInChildren<UIWindow>(true);

        controllables.ForEach(w => w.gameObject.SetActive(true));
    }
    #endregion
}
