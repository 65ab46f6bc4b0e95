using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for the items drawn over the panorama. Position is a direction seen from the panorama
/// camera: every frame the item moves to where the camera shows that direction on screen, and it
/// shrinks to nothing while the direction lies behind the camera (or is unset, zero).
/// </summary>
public abstract class UIBasePanoramaItem : MonoBehaviour
{
    // Delegates

    public delegate void ClickHandler(UIBasePanoramaItem sender);

    // Events

    public event ClickHandler OnClicked;

    // Variables

    [SerializeField]
    protected Graphic target;

    private readonly List<Graphic> toggleableGraphics = new List<Graphic>();

    private float scale = 1f;

    // Properties

    public abstract uint Id { get; set; }

    public abstract Vector3 Position { get; set; }

    /// <summary>
    /// The graphic that UpdateSize scales.
    /// </summary>
    protected abstract Graphic ResizableTarget { get; }

    /// <summary>
    /// The item's own size factor, worked out by Recalculate; UpdateSize multiplies it by the zoom
    /// scale.
    /// </summary>
    protected float ResizableTargetSize { get; set; } = 1f;

    protected virtual bool IsVisible
    {
        get { return true; }
    }

    private Camera ViewCamera
    {
        get { return InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController.Camera.Camera; }
    }

    // Methods

    protected virtual void Awake()
    {
        AddToggleableGraphic(target);
    }

    private void LateUpdate()
    {
        // The input controller turns the camera in Update, so the items follow it here.
        Recalculate();
        UpdateSize(scale);
    }

    protected virtual void Recalculate()
    {
        Vector3 point = ToScreenPoint(Position);
        bool inFront = point.z > 0;

        transform.localScale = inFront ? Vector3.one : Vector3.zero;

        if (inFront)
        {
            transform.position = new Vector3(point.x, point.y, transform.position.z);
        }
    }

    /// <summary>
    /// Screen point of a direction from the camera; z is its depth, not above 0 when it lies behind.
    /// </summary>
    protected Vector3 ToScreenPoint(Vector3 direction)
    {
        Camera camera = ViewCamera;
        return camera.WorldToScreenPoint(camera.transform.position + direction);
    }

    public void UpdateSize(float scale)
    {
        this.scale = scale;
        ResizableTarget.rectTransform.localScale = Vector3.one * (scale * ResizableTargetSize);
    }

    public void Toggle(bool visible)
    {
        Toggle(visible, false);
    }

    /// <summary>
    /// Shows or hides every toggleable graphic; an item that is not IsVisible stays hidden.
    /// </summary>
    public void Toggle(bool visible, bool fast)
    {
        toggleableGraphics.ForEach(g => DoToggle(g, visible && IsVisible, fast));
    }

    protected virtual void DoToggle(Graphic graphic, bool visible, bool fast)
    {
        graphic.ChangeAlpha(visible ? 1 : 0);
        graphic.raycastTarget = visible;
    }

    protected void AddToggleableGraphic(Graphic graphic)
    {
        toggleableGraphics.Add(graphic);
    }

    protected void RemoveToggleableGraphic(Graphic graphic)
    {
        toggleableGraphics.Remove(graphic);
    }

    protected void CallClickHandler()
    {
        if (OnClicked != null)
        {
            OnClicked(this);
        }
    }
}
