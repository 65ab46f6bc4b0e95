using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The editor's status line: what the running edit expects next, or what is selected.
/// </summary>
public class UIPanoramaEditorStatus : MonoBehaviour
{
    [SerializeField]
    private Text label;

    public string Text
    {
        get { return label.text; }
        set { label.text = value; }
    }
}
