/*
 * Declares an empty MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputQuoteFix : MonoBehaviour {
}
