/*
 * Screen that shows one panorama with its hotspots and two navigation items. Show stores the data,
 * direction and file callback, opens the screen and takes items from the pools. When the show
 * starts, data that is already loaded completes at once; otherwise a download queue fetches the
 * callback's files and reports progress. Completion enables input, resets the view by direction,
 * puts the images on the camera and raises OnCompleted. Hiding disables input, hides the camera
 * and disposes the items and the data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Calsazo.Media.Element;

public class UIPanorama : UIBaseScreen, IDisposable
{
    // Delegates

    public delegate void ProgressHandler(UIPanorama sender, float progress);
    public delegate void CompleteHandler(UIPanorama sender);

    public delegate void SelectHandler(UIPanorama sender, uint hotspotId);
    public delegate void VisibilityHandler(UIPanorama sender, bool visible);

    public delegate void NavigationHandler(UIPanorama sender,PanoramaBaseData panorama, NavigationDirection direction);

    // Events

    public event ProgressHandler OnProgress;
    public event CompleteHandler OnCompleted;

    public event SelectHandler OnHotspotSelected;
    public event VisibilityHandler OnHotspotVisibilityChanged;
    
    public event NavigationHandler OnNavigationChanged;

    // Enumerators

    public enum HandlerType
    {
        Start,
        End
    }

    public enum NavigationDirection
    {
        Backward,
        Forward
    }

    // Variables

    [SerializeField]
    private PooleableBehaviour hotspotPool;
    [SerializeField]
    private PooleableBehaviour navigationPool;
    [SerializeField]
    private PanoramaInputController inputController;

    [SerializeField]
    private float resizeFactor = 1f;

    private PanoramaBaseData current;
    private NavigationDirection currentDirection;
    /// <summary>
    /// Gives the files to download for a panorama id; the two-argument Show supplies an empty list.
    /// </summary>
    private Func<uint, IEnumerable<FileBase>> currentCallback;
    /// <summary>
    /// Kept so Dispose can detach from a queue that is still running.
    /// </summary>
    private Calsazo.Download.DownloadQueue queue;

    // Properties

    public float ResizeFactor
    {
        get { return resizeFactor; }
        set { resizeFactor = value; }
    }

    public PooleableBehaviour HotspotPool
    {
        get { return hotspotPool; }
        set { hotspotPool = value; }
    }
    
    public PooleableBehaviour NavigationPool
    {
        get { return navigationPool; }
        set { navigationPool = value; }
    }
    
    public PanoramaInputController InputController
    {
        get { return inputController; }
        set { inputController = value; }
    }
    
    /// <summary>
    /// Every item currently taken from the hotspot pool.
    /// </summary>
    private List<UIBasePanoramaItem> Hotspots
    {
        get { return hotspotPool.GetUsedItems<UIBasePanoramaItem>(); }
    }

    private bool hotspotsVisible = true;

    public bool HotspotsVisible
    {
        get { return hotspotsVisible;}
        // Applies the value to each hotspot already placed and sets its images' raycast targets to
        // match, so hidden hotspots stop catching clicks; listeners are told afterwards.
        set
        {
            hotspotsVisible = value;
            Hotspots.ForEach(i =>
            {
                i.Toggle(hotspotsVisible);

                // Get hotspot images and set raycast accordingly

                var images = new List<UnityEngine.UI.Image>(i.GetComponentsInChildren<UnityEngine.UI.Image>());

                if (images.Count > 0)
                {
                    images.ForEach(image => image.raycastTarget = hotspotsVisible);
                }
            });
            
            if (OnHotspotVisibilityChanged != null)
            {
                OnHotspotVisibilityChanged(this, hotspotsVisible);
            }
        }
    }

    private bool isLoading;

    public bool IsLoading
    {
        get { return isLoading; }
    }

    private bool loaded;

    public bool Loaded
    {
        get { return loaded; }
    }

    // Methods

    protected override void Awake()
    {
        base.Awake();

        // The input controller reports a scale through this callback, and every hotspot in use is
        // resized to it.
        inputController.HotspotScaleCallback = s =>
        {
            Hotspots.ForEach(i =>
            {
                i.UpdateSize(s);
            });
        };
    }

    public void Show<T>(PanoramaData<T> data, NavigationDirection direction) where T : class, IBasePanoramaItem, IHotspot
    {
        Show(data, direction, id => new List<FileBase>());
    }

    public void Show<T>(PanoramaData<T> data, NavigationDirection direction, Func<uint, IEnumerable<FileBase>> filesCallback) where T : class, IBasePanoramaItem, IHotspot
    {
        // Stored before Show so that ShowStarted can read the data, direction and callback.
        current = data;
        currentDirection = direction;
        currentCallback = filesCallback;

        Show();

        LoadHotspots(data.Hotspots);

        // The backward item sits at the start position and the forward item at the end position;
        // each carries its direction for OnNavigationClicked.
        var backward = navigationPool.Get<UIPanoramaNavigationItem>();
        backward.ResizeFactor = resizeFactor;
        backward.SetData(data.StartPosition);
        backward.Direction = NavigationDirection.Backward;
        backward.OnClicked += OnNavigationClicked;

        var forward = navigationPool.Get<UIPanoramaNavigationItem>();
        forward.ResizeFactor = resizeFactor;
        forward.SetData(data.EndPosition);
        forward.Direction = NavigationDirection.Forward;
        forward.OnClicked += OnNavigationClicked;
    }
    
    public void LoadHotspots<T>(IEnumerable<T> hotspots) where T : class, IBasePanoramaItem, IHotspot
    {
        foreach (var i in hotspots)
        {
            var hotspot = hotspotPool.Get<UIHotspot<T>>();
            hotspot.ResizeFactor = resizeFactor;
            hotspot.SetData(i);
            // New hotspots take the current visibility, so a hidden state carries over to newly
            // loaded hotspots.
            hotspot.Toggle(HotspotsVisible, true);
            hotspot.OnClicked += OnHotspotClicked;
        }
    }

    private void OnNavigationClicked(UIBasePanoramaItem sender)
    {
        if (OnNavigationChanged != null)
        {
            // The cast holds because this handler is attached only to navigation items.
            OnNavigationChanged(this, current, ((UIPanoramaNavigationItem)sender).Direction);
        }
    }

    private void OnHotspotClicked(UIBasePanoramaItem sender)
    {
        if (OnHotspotSelected != null)
        {
            OnHotspotSelected(this, sender.Id);
        }
    }

    private void OnDataProgress(Calsazo.Download.DownloadQueue sender, Calsazo.Download.DownloadRequest download, float progress)
    {
        if (OnProgress != null)
        {
            OnProgress(this, progress);
        }
    }

    private void OnDataLoaded(Calsazo.Download.DownloadQueue sender)
    {
        // Detaches from the queue before completing, so it cannot call back into this screen
        // again.
        sender.OnQueueProgress -= OnDataProgress;
        sender.OnQueueCompleted -= OnDataLoaded;
        
        // Hotspots show unless the hotspot toggle hid them

        if (OnHotspotVisibilityChanged != null)
        {
            OnHotspotVisibilityChanged(this, HotspotsVisible);
        }
        
        TriggerLoaded();
    }

    protected override void ShowStarted(UIWindow sender)
    {
        base.ShowStarted(sender);
        
        isLoading = true;
        
        // Already-loaded data skips the download: progress jumps to 1 and completion runs inside
        // ShowStarted.
        if (current.Loaded)
        {
            // Set progress to complete
            
            if (OnProgress != null)
            {
                OnProgress(this, 1);    
            }
        
            TriggerLoaded();
        }
        else
        {
            queue = current.Load(currentCallback(current.Id));
            queue.OnQueueProgress += OnDataProgress;
            queue.OnQueueCompleted += OnDataLoaded;
            queue.Start();
        }
    }

    protected override void HideCompleted(UIWindow sender)
    {
        base.HideCompleted(sender);

        inputController.IsEnabled = false;
        inputController.Camera.Hide();

        // The current data is disposed and cleared, so each Show must supply its data again.
        Dispose();
    }

    private void TriggerLoaded()
    {
        isLoading = false;
        loaded = true;
        
        inputController.IsEnabled = true;

        // Forward starts at the panorama's start rotation and Backward at its end rotation, so
        // navigating back into a panorama faces its end view.
        switch (currentDirection)
        {
            case NavigationDirection.Backward:   
                inputController.DoReset(current.EndRotation);
                break;
            case NavigationDirection.Forward:
                inputController.DoReset(current.StartRotation);
                break;
        }

        inputController.Camera.Show(current);
        
        if (OnCompleted != null)
        {
            OnCompleted(this);
        }
    }

    // Helpers

    public void DisposeHotspots()
    {
        hotspotPool.GetUsedItems<UIBasePanoramaItem>().ForEach(h => { h.OnClicked -= OnHotspotClicked; });
        // Click handlers are removed before Clear so returned items keep no link to this screen.
        hotspotPool.Clear();
    }
    
    public void DisposeNavigationItems()
    {
        navigationPool.GetUsedItems<UIPanoramaNavigationItem>().ForEach(n => { n.OnClicked -= OnNavigationClicked; });
        navigationPool.Clear();
    }

    public void Dispose()
    {
        isLoading = false;
        loaded = false;

        DisposeHotspots();
        DisposeNavigationItems();

        // A queue still running when the screen hides no longer calls back into it.
        if (queue != null)
        {
            queue.OnQueueProgress -= OnDataProgress;
            queue.OnQueueCompleted -= OnDataLoaded;
            queue = null;
        }

        // On a second call current is already null, so only the flags and pools are reset.
        if (current != null)
        {
            current.Dispose();
            current = null;
        }
    }
}
