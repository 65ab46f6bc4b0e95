/*
 * Base for the panorama editing tools. Each editor switches between an idle state, which shows its
 * own controls, and an editing state entered through StartEditing, which shows the common accept
 * and cancel controls instead. Accept, cancel and Escape all leave through EndEditing, which
 * clears the status and raises OnEndEdit. Clicks on the panorama reach OnClick only while a new
 * item is being edited. GetPosition turns a screen point into a unit direction from the viewer's
 * camera, so Viewer must be set before it is used.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public interface IPanoramaEditor : IPointerClickHandler
{
    event Action<IPanoramaEditor> OnStartEdit;
    event Action<IPanoramaEditor> OnEndEdit;

    bool ControlsVisible { set; }
    bool CommonControlsVisible { set; }

    bool IsNew { get; }
    bool IsEditing { get; }

    IPanoramaEditorViewer Viewer { get; set; }
}

public abstract class PanoramaEditor<T> : Controller<T>, IPanoramaEditor where T : Loader
{
    // Variables

    [SerializeField]
    protected UIPanoramaEditorStatus status;

    [SerializeField]
    private GameObject controlsContainer;

    [SerializeField]
    private GameObject commonControlsContainer;

    [SerializeField]
    private Button acceptButton;

    [SerializeField]
    private Button cancelButton;

    private bool isNew;
    private bool isEditing;

    private List<IPanoramaEditor> editors = new List<IPanoramaEditor>();

    // Properties

    public IPanoramaEditorViewer Viewer { get; set; }

    public UIPanoramaEditorStatus Status
    {
        get { return status; }
    }

    public bool ControlsVisible
    {
        set { controlsContainer.SetActive(value); }
    }

    public bool CommonControlsVisible
    {
        set { commonControlsContainer.SetActive(value); }
    }

    public bool IsNew
    {
        get { return isNew; }
    }

    public bool IsEditing
    {
        get { return isEditing; }
    }

    // Callbacks

    public event Action<IPanoramaEditor> OnStartEdit;
    public event Action<IPanoramaEditor> OnEndEdit;

    // Methods

    protected override void Awake()
    {
        base.Awake();

        editors.Add(this);

        // Set variables

        status.Text = string.Empty;

        // Register listeners

        acceptButton.onClick.AddListener(() =>
        {
            // Outside edit mode the buttons do nothing, so a click cannot end an edit that was
            // never started.
            if (IsEditing)
            {
                OnAccept();
            }
        });

        cancelButton.onClick.AddListener(() =>
        {
            if (IsEditing)
            {
                OnCancel();
            }
        });

        // Default

        ControlsVisible = true;
        CommonControlsVisible = false;
    }

    private void Update()
    {
        // Escape discards the edit, the same as the cancel button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (IsEditing)
            {
                EndEditing(false);
            }
        }
    }

    public override void Init()
    {
        InitCompleted();
    }

    public override void Load()
    {
        base.Load();

        LoadCompleted();
    }

    // Virtual

    protected void OnAccept()
    {
        EndEditing(true);
    }

    protected void OnCancel()
    {
        EndEditing(false);
    }

    /// <summary>
    /// The flags are set before OnStartEdit is raised, so handlers already see IsEditing as true;
    /// EditorAppLogic's handler then hides the controls of every editor.
    /// </summary>
    protected virtual void StartEditing(bool isNew)
    {
        isEditing = true;
        this.isNew = isNew;

        ControlsVisible = false;
        CommonControlsVisible = true;

        // Invoke callback

        if (OnStartEdit != null)
        {
            OnStartEdit(this);
        }
    }

    /// <summary>
    /// The base only resets state and leaves save to overrides, which choose between committing and
    /// discarding.
    /// </summary>
    protected virtual void EndEditing(bool save)
    {
        isEditing = false;

        status.Text = string.Empty;

        ControlsVisible = true;
        CommonControlsVisible = false;

        // Invoke callback

        if (OnEndEdit != null)
        {
            OnEndEdit(this);
        }
    }

    // Pointer click

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only clicks made while placing a new item are forwarded; while an existing item is being
        // edited, clicks are ignored.
        if (!IsEditing || !IsNew)
        {
            return;
        }

        OnClick(eventData);
    }

    protected virtual void OnClick(PointerEventData eventData)
    {
    }

    public Vector3 GetPosition(PointerEventData eventData)
    {
        return GetPosition(eventData.pointerCurrentRaycast.screenPosition);
    }

    /// <summary>
    /// Builds a rotation that looks along the camera ray through the point, then applies it to
    /// forward, which yields the ray direction as a unit vector; a point at the screen centre gives
    /// the camera's forward.
    /// </summary>
    public Vector3 GetPosition(Vector3 screenPosition)
    {
        // Forward * the rotation from the ray between mouse position and camera

        return Quaternion.LookRotation(Viewer.InputController.Camera.Camera.ScreenPointToRay(screenPosition).direction) * Vector3.forward;
    }
}
