/*
 * Mirrors the UIWindow on this object onto lists of animated windows and game objects. When it
 * starts showing, each listed window is shown and each inactive object is activated; when it
 * starts hiding, the reverse happens. Start subscribes only after the first frame ends, OnEnable
 * subscribes again on later enables, and OnDisable unsubscribes. Null list entries are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIWindow))]
public class UIWindowListener : MonoBehaviour
{
    #region Attributes
    [SerializeField]
    private List<UIAnimatedWindow> toggleWindows = new List<UIAnimatedWindow>();

    [SerializeField]
    private List<GameObject> toggleGameObjects = new List<GameObject>();

    private UIWindow window;

    private bool initialized;
    #endregion

    #region Public Methods
    private void Awake()
    {
        window = GetComponent<UIWindow>();
    }

    /// <summary>
    /// The first enable is skipped because Start subscribes after the first frame. Later re-enables
    /// subscribe here, matching the unsubscribe in OnDisable, also when a deactivation during the
    /// first frame stopped Start before it subscribed.
    /// </summary>
    private void OnEnable()
    {
        if (!initialized)
        {
            return;
        }

        window.OnShowStarted += window_OnShowStarted;
        window.OnHideStarted += window_OnHideStarted;
    }

    private void OnDisable()
    {
        window.OnShowStarted -= window_OnShowStarted;
        window.OnHideStarted -= window_OnHideStarted;
    }

    private IEnumerator Start()
    {
        initialized = true;

        // Because of this wait, show or hide events fired during the first frame do not reach the
        // lists.
        yield return new WaitForEndOfFrame();

        window.OnShowStarted += window_OnShowStarted;
        window.OnHideStarted += window_OnHideStarted;
    }

    private void window_OnShowStarted(UIWindow sender)
    {
        // Calls Show on each listed window without checking its current state.
        toggleWindows.ForEach(w =>
        {
            if (w)
            {
                w.Show();
            }
        });

        toggleGameObjects.ForEach(g =>
        {
            if (g && !g.activeSelf)
            {
                g.gameObject.SetActive(true);
            }
        });
    }

    private void window_OnHideStarted(UIWindow sender)
    {
        toggleWindows.ForEach(w =>
        {
            if (w)
            {
                w.Hide();
            }
        });

        toggleGameObjects.ForEach(g =>
        {
            if (g && g.activeSelf)
            {
                g.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// The lists can change at any time, and a change applies from the next show or hide start.
    /// Duplicates are allowed, and Remove drops only the first match.
    /// </summary>
    public void Add(UIAnimatedWindow window)
    {
        toggleWindows.Add(window);
    }

    public void Remove(UIAnimatedWindow window)
    {
        toggleWindows.Remove(window);
    }

    public void Add(GameObject gameObject)
    {
        toggleGameObjects.Add(gameObject);
    }

    public void Remove(GameObject gameObject)
    {
        toggleGameObjects.Remove(gameObject);
    }
    #endregion
}
