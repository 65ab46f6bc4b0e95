/*
 * Renders a zoom camera into a RenderTexture shown on a RawImage. Each frame it moves this object
 * from an Inertia3D value, whose target is derived from the viewport's world corners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Glass : MonoBehaviour
{
	#region Private Variables
	private RenderTexture renderTexture;

	[SerializeField]
	private int width;
	[SerializeField]
	private int height;
	[SerializeField]
	private int depth = 24;
	[SerializeField]
	private float zoom = 2;

	[SerializeField]
	private Camera zoomCamera;

	[SerializeField]
	private RawImage rawImage;

	private RectTransform viewport;
	[SerializeField]
	protected Inertia3D inertia;
	#endregion Private Variables
	
	#region Public Properties
	public Camera ZoomCamera
	{
		get { return zoomCamera; }
		set { zoomCamera = value;
			zoomCamera.targetTexture = renderTexture;
			// Orthographic size is half the view height in world units, so zoom 2 gives 0.5.
			zoomCamera.orthographicSize = 1f / zoom;
			zoomCamera.enabled = true;
		}
	}

	public RawImage RawImage
	{
		get { return rawImage; }
		set { rawImage = value; rawImage.texture = renderTexture; }
	}
	#endregion Public Properties

	#region Private Methods
	private void Awake()
	{
		// A width or height of 0 or less falls back to the screen size; depth is the depth buffer
		// bit count.
		renderTexture = new RenderTexture((width > 0 ? width : Screen.width), (height > 0 ? height : Screen.height), depth);
		ZoomCamera = zoomCamera;
		RawImage = rawImage;
		viewport = GetComponent<RectTransform>();
	}

	private void OnDestroy()
	{
		Destroy(renderTexture);
	}

	private void Update()
    {
		inertia.Update();
		Vector3[] corners = new Vector3[4];
		viewport.GetWorldCorners(corners);

		// GetWorldCorners fills corners bottom-left, top-left, top-right, bottom-right, so indexes
		// 0 to 3 span the x range and 0 to 2 the y range.
		Range horizontal = new Range();
		horizontal.Min = corners[0].x;
		horizontal.Max = corners[3].x;
		Range vertical = new Range();
		vertical.Min = corners[0].y;
		vertical.Max = corners[2].y;

		Vector3 result = Vector3.zero;
		result.x = horizontal.Limit(result.x);
		result.y = vertical.Limit(result.y);

		// The position is read before the new Target is assigned, so the target set this frame
		// takes effect only through later inertia updates.
		transform.position = inertia;
		inertia.Target = result;
    }
	#endregion Private Methods
}
