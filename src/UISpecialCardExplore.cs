/*
 * Shows a panorama's images as a grid that can be zoomed and panned with gestures or the mouse
 * wheel. Show sizes the grid from the first image and the column count and downloads the images
 * behind a loading overlay. On completion it fills the grid with one prefab per image and disables
 * the conflicts components; the close button undoes this and hides the screen. Gestures and Update
 * only move the Target of three Inertia values, which Update clamps, updates and turns into the
 * scale and pivot of the gesture's RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using System.Collections.Generic;
using System.Linq;
using Calsazo;
using Calsazo.Download;
using Calsazo.Media;
using Calsazo.Media.Data;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;
using Image = Calsazo.Media.Element.Image;

public class UISpecialCardExplore : UIBaseScreen
{
    #region Fields
    [SerializeField] private Button closeButton;

    [SerializeField] private GameObject itemPrefab;
    [SerializeField] private GridLayoutGroup grid;

    [SerializeField] private ScreenTransformGesture gesture;
    #endregion

    #region Fields
    [SerializeField] private float zoomSpeed = 1f;
    [SerializeField] private float positionSpeed = 1f;
    [SerializeField] private MonoBehaviour[] conflicts;

    private RectTransform gestureTransform;

    private List<GameObject> items = new List<GameObject>();

    /// <summary>
    /// Zoom holds the scale minus 1, so 0 means a scale of 1. The positions are offsets that Update
    /// turns into a pivot.
    /// </summary>
    private readonly Inertia zoom = new Inertia();
    private readonly Inertia positionX = new Inertia();
    private readonly Inertia positionY = new Inertia();

    private List<Image> currentImages = new List<Image>();
    #endregion

    #region Messages
    protected override void Awake()
    {
        base.Awake();

        zoom.Init(1f);
        zoom.Time = 0.2f;

        positionX.Init(0f);
        positionX.Time = 0.2f;

        positionY.Init(0f);
        positionY.Time = 0.2f;
        
        gestureTransform = gesture.GetComponent<RectTransform>();

        closeButton.onClick.AddListener(() =>
        {
            // Unloads the images fetched by Show and empties the list, so a later close has
            // nothing left to unload.
            currentImages.ForEach((Image i) => { i.Unload(); });
            currentImages.Clear();

            foreach (MonoBehaviour conflict in conflicts)
            {
                conflict.enabled = true;
            }

            foreach (GameObject item in items)
            {
                Destroy(item);
            }
            items.Clear();

            Hide();
        });

        gesture.Transformed += (object sender, System.EventArgs args) =>
        {
            // DeltaScale is a factor, so a value of 1.1 adds 0.1 times zoomSpeed to the zoom
            // target. Drags add their delta to the position targets.
            zoom.Target += (gesture.DeltaScale - 1f) * zoomSpeed;
            positionX.Target += (gesture.DeltaPosition.x * positionSpeed);
            positionY.Target += (gesture.DeltaPosition.y * positionSpeed);
        };
    } 

    public void Show(PanoramaPlainData data)
    {
        grid.constraintCount = data.Column;

        ImageData imageData = data.Images[0];

        // Every cell takes the first image's size. With 5 images of 100 by 50 in 2 columns, the
        // grid is 200 wide and 50 * ceil(2.5) = 150 high.
        grid.cellSize = new Vector2((float)imageData.Width, (float)imageData.Height);
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2((float)(imageData.Width * data.Column), (float)imageData.Height * Mathf.Ceil((float)data.Images.Length / (float)data.Column));

        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Overlay);

        ImageSettings settings = new ImageSettings(MediaLibrary.LoadMode.Memory, TextureWrapMode.Clamp, ImageSettings.BestCompressedFormat, false);
        currentImages = Controller<MediaLibrary>.GetInstance().GetElements(data.Images, settings).ToList();

        List<DownloadRequest> requests = new List<DownloadRequest>();

        requests.AddRange(Controller<MediaLibrary>.GetInstance().GetDownloads(currentImages));

        DownloadQueue queue = new DownloadQueue();
        queue.AddDownloadRange(requests);

        queue.OnQueueProgress += delegate (DownloadQueue sender, DownloadRequest download, float progress)
        {
            Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetProgress(progress);
        };

        queue.OnQueueCompleted += delegate (DownloadQueue sender)
        {
            foreach (ImageData i in data.Images)
            {
                // Cells are created only after the queue completes, in data order. Each texture
                // comes from Resolve with the same settings used for the downloads.
                GameObject item = Instantiate<GameObject>(itemPrefab);
                item.transform.SetParent(grid.transform, false);
                item.transform.Reset();

                RawImage image = item.GetComponent<RawImage>();

                Image img = Controller<MediaLibrary>.GetInstance().Resolve(i, settings);

                image.texture = img.Texture;
                items.Add(item);
            }

            Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();

            foreach (MonoBehaviour conflict in conflicts)
            {
                conflict.enabled = false;
            }
        };
        
        // The zoom is reset right after the downloads start, not when they finish. With 2 columns
        // it starts at 1/2 - 1 = -0.5, a scale of 0.5, which is also the lowest value Update
        // allows.
        queue.Start();

        // Init zoom steps
        zoom.Init((1f / grid.constraintCount) - 1f);

        // Show
        Show();
    }

    private void Update()
    {
        // Zoom
        zoom.Target += Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
        // Keeps the zoom target between 1/columns - 1 and 3, so the scale runs from 1/columns up
        // to 4.
        zoom.Target = Mathf.Clamp(zoom.Target, (1f / grid.constraintCount) - 1f, 3f);

        // Panning room grows as the zoom rises above its minimum. At the minimum the factor is 0
        // and no pan is allowed. With 2 columns and zoom 0.5 the factor is 1, so positionX may
        // reach half the width either way.
        float limitX = (1f + zoom.Value - (1f / grid.constraintCount)) * 0.5f * gestureTransform.sizeDelta.x;
        positionX.Target = Mathf.Clamp(positionX.Target, -limitX, limitX);

        float limitY = (1f + zoom.Value - (1f / grid.constraintCount)) * 0.5f * gestureTransform.sizeDelta.y;
        positionY.Target = Mathf.Clamp(positionY.Target, -limitY, limitY);

        zoom.Update();
        positionX.Update();
        positionY.Update();

        gestureTransform.localScale = Vector3.one * (1f + zoom.Value);
        // Panning moves the pivot, not the position. An offset of 0 keeps the pivot at 0.5, and an
        // offset of a quarter of the width moves it to 0.25.
        gestureTransform.pivot = new Vector2(((0.5f * gestureTransform.sizeDelta.x) - positionX.Value) / gestureTransform.sizeDelta.x, ((0.5f * gestureTransform.sizeDelta.y) - positionY.Value) / gestureTransform.sizeDelta.y);
    }
    #endregion
}
