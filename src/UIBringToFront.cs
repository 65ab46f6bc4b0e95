/*
 * On each enable, reparents this object under root when a root is set and then makes it the last
 * sibling, so it draws above its siblings.
 */
using UnityEngine;

public class UIBringToFront : MonoBehaviour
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
    }

    private void OnEnable()
    {
		if (root != transform && transform.parent != root) {
			transform.SetParent (root, false);
		}
		transform.SetAsLastSibling ();
    }
    #endregion
}
