/*
 * Fades a CanvasGroup in and out with DOTween. The object is activated before a fade-in and
 * deactivated after a fade-out. The group becomes interactive only once fully shown and loses
 * interactivity as soon as a fade-out starts. FadeInOut plays one pulse: fullAnim makes the
 * fade-in completion start a fade-out, and the fade-out completion clears the flag.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class UIFadeInOut : MonoBehaviour
{
    #region Events
    public delegate void FadeInHandler();

    public delegate void FadeOutHandler();

    public event FadeInHandler OnFadeIn;
    public event FadeOutHandler OnFadeOut;
    #endregion

    #region Attributes
    [SerializeField]
    private float animTime = 1f;

    private CanvasGroup canvasGroup;

    private bool fullAnim;
    #endregion

    #region Public Methods
    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // Starts transparent and non-interactive, whether or not the object begins active.
        canvasGroup.interactable = false;
        canvasGroup.alpha = 0;
    }

    public virtual void FadeInOut()
    {
        fullAnim = true;
        FadeIn();
    }

    public virtual void FadeIn()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // A fade-out still running stops, so its completion can't deactivate what now shows.
        DOTween.Kill(canvasGroup);
        canvasGroup.DOFade(1, animTime).OnComplete(OnFadeInComplete);
    }

    public virtual void FadeOut()
    {
        canvasGroup.interactable = false;
        canvasGroup.DOFade(0, animTime).OnComplete(OnFadeOutComplete);
    }

    public virtual void Stop()
    {
        // Kill skips the completion callbacks, so the object stays active; a pulse ends with it.
        DOTween.Kill(canvasGroup);
        fullAnim = false;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// OnFadeIn fires before a pulse's follow-up fade-out starts.
    /// </summary>
    protected virtual void OnFadeInComplete()
    {
        canvasGroup.interactable = true;

        CallFadeInHandler();

        if (fullAnim)
        {
            FadeOut();
        }
    }

    protected virtual void OnFadeOutComplete()
    {
        CallFadeOutHandler();

        fullAnim = false;

        // Deactivation comes after the event, so handlers still see the object active.
        gameObject.SetActive(false);
    }
    #endregion

    protected void CallFadeInHandler()
    {
        if (OnFadeIn != null)
        {
            OnFadeIn();
        }
    }

    protected void CallFadeOutHandler()
    {
        if (OnFadeOut != null)
        {
            OnFadeOut();
        }
    }
}
