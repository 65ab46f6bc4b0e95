/*
 * Screen holding the previous and next panorama buttons. Its properties read and write the
 * buttons' interactable flags, and its methods ask the current course to move from the current
 * panorama backward or forward.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanoNavigator : UIToggleScreen
{
    [SerializeField]
    private Button previousButton = null;
    [SerializeField]
    private Button nextButton = null;

    public bool IsPreviousButtonEnabled
    {
        get
        {
            return previousButton.interactable;
        }
        set
        {
            previousButton.interactable = value;
        }
    }

    public bool IsNextButtonEnabled
    {
        get
        {
            return nextButton.interactable;
        }
        set
        {
            nextButton.interactable = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Previous starts disabled. Nothing in this class re-enables it; that is left to code that
        // sets IsPreviousButtonEnabled.
        IsPreviousButtonEnabled = false;
    }

    public void Previous()
    {
        Controller<AppLogic>.GetInstance().CurrentCourse.Move(Controller<AppLogic>.GetInstance().CurrentPanorama, UIPanorama.NavigationDirection.Backward);
    }

    public void Next()
    {
        Controller<AppLogic>.GetInstance().CurrentCourse.Move(Controller<AppLogic>.GetInstance().CurrentPanorama, UIPanorama.NavigationDirection.Forward);
    }
}
