/*
 * Escape hides this object's UIAnimatedWindow when it is Visible and not busy. It then shows
 * windowToShow if one is set, instantly when immediate is on.
 */
using UnityEngine;

[RequireComponent(typeof(UIAnimatedWindow))]
public class UIReturnAction : MonoBehaviour
{
    #region Attributes
    private UIAnimatedWindow window;

    [SerializeField]
    private UIAnimatedWindow windowToShow;

    [SerializeField]
    private bool immediate;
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
    #endregion

    #region Public Methods

    private void Awake()
    {
        window = GetComponent<UIAnimatedWindow>();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && window.Status == UIWindow.State.Visible && !window.IsBusy)
        {
            DoHide();
        }
    }

    /// <summary>
    /// Unlike the Escape path, a direct call hides without checking Status or IsBusy, and still
    /// shows windowToShow.
    /// </summary>
    public virtual void DoHide()
    {
        window.Hide();

        if (windowToShow)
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
    #endregion
}
