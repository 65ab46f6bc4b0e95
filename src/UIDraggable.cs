/*
 * Drags a RectTransform with the pointer and flings it on release, remembering the last position
 * that ValidPosition accepted. Validity is checked against the container, or against the screen
 * when no container is set. If the target is dropped or flung outside, a tween returns it to that
 * position and OnInvalidPositionDropped fires. OnInvalidPosition fires on each invalid drag or
 * fling step. tweenId tracks the running tween, so a new drag or CancelTween can kill it. While
 * IsCanceled is set, drag input is ignored until the next drag begins.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Events
    public delegate void InvalidPositionHandler(UIDraggable sender);
    #endregion

    /// <summary>
    /// Assigned in Start, so ValidPosition and the drag handlers depend on Start having run.
    /// </summary>
    private Canvas canvas;

    public event InvalidPositionHandler OnInvalidPosition;
    public event InvalidPositionHandler OnInvalidPositionDropped;

    #region Attributes
    [SerializeField]
    private RectTransform target;

    [SerializeField]
    private RectTransform container;

    [SerializeField]
    private float swipeFactor = 0.2f;
    [SerializeField]
    private float flingDuration = 1f;
    [SerializeField]
    private float repositionDuration = 1f;

    private Vector2 lastValidPosition;

    private object tweenId;
    #endregion

    #region Properties
    public RectTransform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public RectTransform Container
    {
        get
        {
            return container;
        }
        set
        {
            container = value;
        }
    }

    public bool IsCanceled
    {
        get;
        set;
    }
    #endregion

    #region Public Methods
    protected virtual void Awake()
    {
        if (!target)
        {
            target = GetComponent<RectTransform>();
        }
    }

    protected virtual void Start()
    {
        canvas = GetComponentInParent<Canvas>();
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        CancelTween();

        lastValidPosition = target.anchoredPosition;
        IsCanceled = false;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (IsCanceled)
        {
            return;
        }

        // Dividing by the canvas scale factor turns screen pixels into anchored units, so at scale
        // 2 a 10-pixel move shifts the target by 5.
        Vector2 delta = eventData.delta / canvas.scaleFactor;

        target.anchoredPosition += delta;

        if (ValidPosition())
        {
            lastValidPosition = target.anchoredPosition;
        }
        else if (OnInvalidPosition != null)
        {
            OnInvalidPosition(this);
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (IsCanceled)
        {
            return;
        }

        Tweener tweener = null;

        if (!ValidPosition())
        {
            // Each tween gets a fresh GUID string as its id, so killing by id affects only this
            // object's tween.
            tweener = target.DOAnchorPos(lastValidPosition, repositionDuration, false).SetId(Guid.NewGuid().ToString());
            tweenId = tweener.id;

            if (OnInvalidPositionDropped != null)
            {
                OnInvalidPositionDropped(this);
            }
        }
        else
        {
            Vector2 delta = eventData.delta / canvas.scaleFactor;
            // The fling scales the last frame's delta by screen DPI and swipeFactor. For example,
            // a delta of 4 at 160 dpi with factor 0.2 aims 128 units further.
            Vector2 targetPos = target.anchoredPosition + delta * Screen.dpi * swipeFactor;

            tweener = target.DOAnchorPos(targetPos, flingDuration, false).SetId(Guid.NewGuid().ToString()).OnUpdate(() =>
            {
                if (ValidPosition())
                {
                    lastValidPosition = target.anchoredPosition;
                }
                else
                {
                    if (OnInvalidPosition != null)
                    {
                        OnInvalidPosition(this);
                    }
                }
            }).OnComplete(() =>
            {
                // If the fling stops outside, a second tween returns the target to the last valid
                // position and replaces tweenId.
                if (!ValidPosition())
                {
                    tweener = target.DOAnchorPos(lastValidPosition, repositionDuration).SetId(Guid.NewGuid().ToString());
                    tweenId = tweener.id;

                    if (OnInvalidPositionDropped != null)
                    {
                        OnInvalidPositionDropped(this);
                    }
                }
            });
            tweenId = tweener.id;
        }
    }

    public void CancelTween()
    {
        // Only a tween that is still running is killed; a finished one leaves tweenId unchanged.
        if (tweenId != null && DOTween.IsTweening(tweenId))
        {
            DOTween.Kill(tweenId);
            tweenId = null;
        }
    }

    public bool ValidPosition()
    {
        return container ? container.Contains(canvas, target) : target.IsInsideScreen(canvas);
    }
    #endregion
}
