/*
 * Editor-side viewer of one panorama. The page passes panorama JSON to Load, which deserializes it
 * into X and shows it on the UIPanorama screen. Hotspot JSON goes to LoadHotspots, which rebuilds
 * the hotspot items and hands each one to ProcessHotspot. The start and end position and rotation
 * properties read and write straight into the loaded data, so Load(string) must run first. The
 * overridden Load subscribes to the screen's selection, progress and completion events and then
 * tells the page it is ready.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;

public interface IPanoramaEditorViewer : IPointerClickHandler
{
    IPanoramaHotspotEditor HotspotEditor { get; set; }
    IPanoramaEditorCommunication Communication { get; set; }

    PanoramaInputController InputController { get; }

    Vector3 CurrentRotation { get; }
    PositionData StartPositionData { get; }
    Vector3 StartPosition { get; set; }
    int StartPositionSize { get; set; }
    PositionData EndPositionData { get; }
    Vector3 EndPosition { get; set; }
    int EndPositionSize { get; set; }
    RotationData StartRotationData { get; }
    Vector3 StartRotation { get; set; }
    float StartRotationZoom { get; set; }
    RotationData EndRotationData { get; }
    Vector3 EndRotation { get; set; }
    float EndRotationZoom { get; set; }

    void Load(string json);
    void LoadHotspots(string json);
    void SetRotation(Vector3 rotation, float zoom);
}

/// <summary>
/// U is the hotspot data, V the UI hotspot item built for U, W the type argument U passes to
/// IPanoramaItem, and X the panorama data holding U hotspots.
/// </summary>
public abstract class PanoramaEditorViewer<T, U, V, W, X> : Controller<T>, IPanoramaEditorViewer
    where T : Loader
    where U : class, IPanoramaItem<W>, IHotspot
    where V : UIHotspot<U>
    where W : class
    where X : PanoramaData<U>
{
    // Variables

    private bool running;

    private X data;

    private List<U> hotspots = new List<U>();

    // Properties

    public IPanoramaHotspotEditor HotspotEditor { get; set; }

    public IPanoramaEditorCommunication Communication { get; set; }

    public PanoramaInputController InputController
    {
        get { return InterfaceManager.GetInstance().GetScreen<UIPanorama>().InputController; }
    }

    public PanoramaCamera PanoramaCamera
    {
        get { return InputController.Camera; }
    }
    
    public Vector3 CurrentRotation
    {
        // Z is always 0; only the input controller's X and Y rotations are kept.
        get { return new Vector3(InputController.RotationX, InputController.RotationY, 0); }
    }

    public float CurrentZoom
    {
        get { return InputController.Zoom; }
    }

    public bool Running
    {
        get { return running; }
    }

    public X Data
    {
        get { return data; }
    }

    // Position

    public PositionData StartPositionData
    {
        get { return data.StartPosition; }
    }

    public Vector3 StartPosition
    {
        get { return StartPositionData.Position; }
        // The position setters write into the loaded data object itself, so the change is carried
        // in data and in anything serialized from it.
        set { StartPositionData.Position = value; }
    }

    public int StartPositionSize
    {
        get { return StartPositionData.Size; }
        set { StartPositionData.Size = value; }
    }

    public PositionData EndPositionData
    {
        get { return data.EndPosition; }
    }

    public Vector3 EndPosition
    {
        get { return EndPositionData.Position; }
        set { EndPositionData.Position = value; }
    }

    public int EndPositionSize
    {
        get { return EndPositionData.Size; }
        set { EndPositionData.Size = value; }
    }

    // Rotation

    public RotationData StartRotationData
    {
        get { return data.StartRotation; }
    }

    public Vector3 StartRotation
    {
        get { return StartRotationData.Rotation; }
        set
        { 
            StartRotationData.Rotation = value;
            // Setting a rotation also stores the current zoom, so the saved view comes back at the
            // zoom it was taken at.
            StartRotationZoom = CurrentZoom;
        }
    }

    public float StartRotationZoom
    {
        get { return StartRotationData.Zoom; }
        set { StartRotationData.Zoom = value; }
    }

    public RotationData EndRotationData
    {
        get { return data.EndRotation; }
    }

    public Vector3 EndRotation
    {
        get { return EndRotationData.Rotation; }
        set
        {
            EndRotationData.Rotation = value;
            // Same as StartRotation: the end view also records the zoom in use when it is set.
            EndRotationZoom = CurrentZoom;
        }
    }

    public float EndRotationZoom
    {
        get { return EndRotationData.Zoom; }
        set { EndRotationData.Zoom = value; }
    }

    // Hotspots

    public List<U> Hotspots
    {
        get { return hotspots; }
    }

    // Methods

    public override void Init()
    {
        InitCompleted();
    }

    public override void Load()
    {
        base.Load();

        // These subscriptions are added on every call to Load.
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().OnHotspotSelected += (sender, hotspotId) => OnHotspotSelected(hotspotId);
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().OnProgress += (sender, progress) => OnProgress(progress);
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().OnCompleted += sender =>
        {
            // Running turns true when the screen completes a load and is never reset here.
            running = true;

            OnCompleted();
        };

        LoadCompleted();

        // Runs last, after LoadCompleted and the subscriptions, so the page hears about the viewer
        // only once it is listening to the screen.
        Communication.NotifyInit();
    }

    protected virtual void OnHotspotSelected(uint hotspotId)
    {
    }

    protected virtual void OnProgress(float progress)
    {
    }

    protected virtual void OnCompleted()
    {
    }

    protected abstract void ProcessHotspot(V hotspot);

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click on the empty panorama clears the hotspot selection, except while any editor is
        // editing.
        if (!Controller<EditorAppLogic>.GetInstance().IsAnyEditing)
        {
            HotspotEditor.Unselect();
        }
    }

    public void Load(string json)
    {
        data = JsonConvert.DeserializeObject<X>(json);
        
        // The panorama shown before is hidden first, which disposes it, so the new one loads.
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().Hide();
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().Show(data, UIPanorama.NavigationDirection.Forward);
    }

    public void LoadHotspots(string json)
    {
        // The list is replaced, not merged, so the JSON must carry the full set of hotspots.
        var list = JsonConvert.DeserializeObject<List<U>>(json);

        hotspots.Clear();
        hotspots.AddRange(list);

        // Old items go back to the pool first, so the used items passed to ProcessHotspot below
        // are the ones just built.
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().DisposeHotspots();
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().LoadHotspots(Hotspots);
        
        InterfaceManager.GetInstance().GetScreen<UIPanorama>().HotspotPool.GetUsedItems<V>().ForEach(h => ProcessHotspot(h));
    }

    public void SetRotation(Vector3 rotation, float zoom)
    {
        // Only targets are set; the current rotation and zoom are left to the input controller to
        // move.
        InputController.RotationTargetX = rotation.x;
        InputController.RotationTargetY = rotation.y;
        InputController.ZoomTarget = zoom;
    }
}
