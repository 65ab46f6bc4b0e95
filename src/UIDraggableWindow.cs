/*
 * Hides the window when its draggable becomes invalid, following hideMode as read once in Awake.
 * HideOnEndDrag waits for an invalid drop, HideOnInvalidPosition hides on the first invalid drag
 * step, and None connects nothing.
 */
using UnityEngine;

[RequireComponent(typeof(UIDraggable))]
[RequireComponent(typeof(UIWindow))]
public class UIDraggableWindow : MonoBehaviour
{
    public enum Mode
    {
        None = 0,
        HideOnEndDrag = 1,
        HideOnInvalidPosition = 2
    }

    #region Attributes
    [SerializeField]
    private Mode hideMode = Mode.HideOnEndDrag;
    #endregion

    private UIDraggable draggable;

    private UIWindow window;

    #region Public Methods
    private void Awake()
    {
        draggable = GetComponent<UIDraggable>();
        window = GetComponent<UIWindow>();

        switch (hideMode)
        {
            case Mode.HideOnEndDrag:
                draggable.OnInvalidPositionDropped += sender => Hide();
                break;

            case Mode.HideOnInvalidPosition:
                draggable.OnInvalidPosition += sender =>
                {
                    // Setting IsCanceled makes the draggable ignore the rest of this drag, so no
                    // return tween starts after hiding.
                    draggable.IsCanceled = true;
                    Hide();
                };
                break;
        }
    }
    #endregion

    private void Hide()
    {
        draggable.CancelTween();
        window.Hide();
    }
}
