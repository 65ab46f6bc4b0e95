/*
 * On click, or on Return when that option is enabled, hides windowToHide and then shows
 * windowToShow; either one may be unset. With immediate set, both use an animation time of 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UINavigateAction : MonoBehaviour, IPointerClickHandler
{
    #region Attributes
    [SerializeField]
    private UIAnimatedWindow windowToShow;

    [SerializeField]
    private UIAnimatedWindow windowToHide;

    [SerializeField]
    private bool immediate;

    [SerializeField]
    private bool returnKeyEnabled;
    #endregion

    #region Properties
    public UIAnimatedWindow WindowToShow
    {
        get
        {
            return windowToShow;
        }
        set
        {
            windowToShow = value;
        }
    }

    public UIAnimatedWindow WindowToHide
    {
        get
        {
            return windowToHide;
        }
        set
        {
            windowToHide = value;
        }
    }

    public bool Immediate
    {
        get
        {
            return immediate;
        }
        set
        {
            immediate = value;
        }
    }

    public bool ReturnKeyEnabled
    {
        get
        {
            return returnKeyEnabled;
        }
        set
        {
            returnKeyEnabled = value;
        }
    }
    #endregion

    private void Update()
    {
        if (returnKeyEnabled && Input.GetKeyUp(KeyCode.Return))
        {
            // Return acts only when each assigned window is Visible. With both windows unset it
            // still fires but does nothing.
            if (!windowToShow || windowToShow.Status == UIWindow.State.Visible)
            {
                if (!windowToHide || windowToHide.Status == UIWindow.State.Visible)
                {
                    // Passes null as event data, which OnPointerClick never reads.
                    OnPointerClick(null);
                }
            }
        }
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // A busy window is skipped rather than interrupted, so one half of the switch can run
        // without the other.
        if (windowToHide && !windowToHide.IsBusy)
        {
            if (immediate)
            {
                windowToHide.Hide(0);
            }
            else
            {
                windowToHide.Hide();
            }
        }

        if (windowToShow && !windowToShow.IsBusy)
        {
            if (immediate)
            {
                windowToShow.Show(0);
            }
            else
            {
                windowToShow.Show();
            }
        }
    }
}
