/*
 * Shows a panorama as a skybox on the attached camera. Show assigns each image's texture to the
 * skybox material and switches the camera to clear with the skybox. Hide falls back to clearing
 * with a solid background colour, and Awake starts in that state.
 */
using UnityEngine;
using Calsazo.Media;

[RequireComponent(typeof(Camera))]
public class PanoramaCamera : MonoBehaviour
{
    // Variables

    private Camera targetCamera;
    private Skybox skybox;

    [SerializeField]
    private Color background = Color.white;
    
    // Properties

    public Camera Camera
    {
        get { return targetCamera; }
        set { targetCamera = value; }
    }

    // Methods

    private void Awake()
    {
        targetCamera = GetComponent<Camera>();
        // Only the Camera is required by the attribute; Show also relies on a Skybox component on
        // the same object.
        skybox = GetComponent<Skybox>();

        // Default hide

        Hide();
    }

    public void Show(PanoramaBaseData data)
    {
        foreach (var pi in data.Images)
        {
            var image = MediaLibrary.GetInstance().Resolve(pi);
            
            // SideId names the material texture property that receives this image.
            skybox.material.SetTexture(pi.SideId, image.Texture);   
        }
        
        targetCamera.clearFlags = CameraClearFlags.Skybox;
    }

    public void Hide()
    {
        targetCamera.clearFlags = CameraClearFlags.SolidColor;
        targetCamera.backgroundColor = background;
    }
}
