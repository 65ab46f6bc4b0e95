/*
 * Abstract base for screens driven by the UIAnimatedWindow on the same object. Awake caches the
 * window and connects its lifecycle events to the protected virtual hooks, which are empty here,
 * so subclasses react by overriding them. The Show, Hide and Toggle overloads forward to the
 * window. An override of Awake must call base.Awake; otherwise no hook fires and window stays
 * null.
 */
using UnityEngine;

[RequireComponent(typeof(UIAnimatedWindow))]
public abstract class UIBaseScreen : MonoBehaviour
{
    #region Attributes
    /// <summary>
    /// Serialized identifier, exposed read-only through Id.
    /// </summary>
    [SerializeField]
    private string id;

    private UIAnimatedWindow window;
    #endregion

    #region Properties
    public string Id
    {
        get
        {
            return id;
        }
    }

    public UIAnimatedWindow Window
    {
        get
        {
            return window;
        }
    }
    #endregion

    #region Public Methods
    protected virtual void Awake()
    {
        window = GetComponent<UIAnimatedWindow>();
        window.OnInit += Init;
        window.OnShowStarted += ShowStarted;
        window.OnShow += ShowCompleted;
        window.OnHideStarted += HideStarted;
        window.OnHide += HideCompleted;
    }

    protected virtual void Start()
    {
    }

    public void Show()
    {
        window.Show();
    }

    public void Show(float animTime)
    {
        window.Show(animTime);
    }

    public void Show(float animTime, float delay)
    {
        window.Show(animTime, delay);
    }

    public void Hide()
    {
        window.Hide();
    }

    /// <summary>
    /// The one-time-argument Hide and Toggle pass an explicit delay of 0, while Show(animTime)
    /// calls the window's own one-argument overload.
    /// </summary>
    public void Hide(float animTime)
    {
        window.Hide(animTime, 0);
    }

    public void Hide(float animTime, float delay)
    {
        window.Hide(animTime, delay);
    }

    public void Toggle(bool visible)
    {
        window.Toggle(visible);
    }

    public void Toggle(bool visible, float animTime)
    {
        window.Toggle(visible, animTime, 0);
    }

    public void Toggle(bool visible, float animTime, float delay)
    {
        window.Toggle(visible, animTime, delay);
    }
    #endregion

    protected virtual void Init(UIWindow sender)
    {
    }

    protected virtual void ShowStarted(UIWindow sender)
    {
    }

    protected virtual void ShowCompleted(UIWindow sender)
    {
    }

    protected virtual void HideStarted(UIWindow sender)
    {
    }

    protected virtual void HideCompleted(UIWindow sender)
    {
    }
}
