/*
 * Each frame, this object's active state is set to match another object's own active flag.
 */
using UnityEngine;

public class UIDisableWithGameObject : MonoBehaviour
{
    [SerializeField]
    private GameObject otherGameObject;

    private void Update()
    {
        gameObject.SetActive(otherGameObject.activeSelf);
    }

}
