/*
 * Turns drag, pinch and scroll-wheel input into camera rotation and field of view for a panorama.
 * Input only moves the targets of three Inertia values; Update advances them each frame, writes
 * them to the camera and optionally reports a hotspot scale derived from the zoom. Limits reach
 * the Inertia objects through the property setters and UpdateRanges, so Start replays the
 * serialized values through those setters, and DoReset snaps all three values and applies them at
 * once.
 */
using System;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

[RequireComponent(typeof(PanoramaCamera))]
[RequireComponent(typeof(ScreenTransformGesture))]
public class PanoramaInputController : MonoBehaviour
{
	private PanoramaCamera targetCamera;

	[SerializeField]
	private bool limitHorizontalAxis;
	[SerializeField]
	private Range horizontalRange;
	[SerializeField]
	private bool invertHorizontalAxis;
	[SerializeField]
	private bool limitVerticalAxis;
	[SerializeField]
	private Range verticalRange;
	[SerializeField]
	private bool invertVerticalAxis;

	/// <summary>
	/// Called each frame with a scale mapped from the current zoom, when updateHotspotsScale is on.
	/// </summary>
	private Action<float> hotspotScaleCallback;

	private ScreenTransformGesture screenTransformGesture;

	/// <summary>
	/// When set, the camera is rolled 180 degrees about its view axis.
	/// </summary>
	[SerializeField]
	private bool rotated;

	/// <summary>
	/// Pitch, moved by vertical drags and limited by the vertical range.
	/// </summary>
	private readonly Inertia rotationX = new Inertia();
	/// <summary>
	/// Yaw, moved by horizontal drags and limited by the horizontal range.
	/// </summary>
	private readonly Inertia rotationY = new Inertia();
	[SerializeField]
	private float rotationSpeed = 1;
	[SerializeField]
	private float rotationAnimTime = 1;

	/// <summary>
	/// Camera field of view in degrees, animated toward its target.
	/// </summary>
	private readonly Inertia zoom = new Inertia();
	[SerializeField]
	private float zoomSpeed = 10;
	[SerializeField]
	private float zoomAnimTime = 1;
	[SerializeField]
	private bool limitZoom = true;
	[SerializeField]
	private Range zoomRange = new Range(60, 90);

	[SerializeField]
	private bool updateHotspotsScale = true;
	[SerializeField]
	private Range hotspotScaleRange = new Range(1f, 1f);

	[SerializeField]
	private bool isEnabled = true;

	#region Parameters
	public PanoramaCamera Camera
	{
		get { return this.targetCamera; }
		set { this.targetCamera = value; }
	}

	public float RotationTargetX
	{
		get { return this.rotationX.Target; }
		set { this.rotationX.Target = value; }
	}

	/// <summary>
	/// Current animated value, read through Inertia's implicit float conversion, as opposed to
	/// RotationTargetX.
	/// </summary>
	public float RotationX
	{
		get { return this.rotationX; }
	}

	public float RotationTargetY
	{
		get { return this.rotationY.Target; }
		set { this.rotationY.Target = value; }
	}

	public float RotationY
	{
		get { return this.rotationY; }
	}

	public float RotationSpeed
	{
		get { return this.rotationSpeed; }
		set { this.rotationSpeed = value; }
	}

	public float RotationAnimTime
	{
		get { return this.rotationAnimTime; }
		set
		{
			this.rotationAnimTime = value;

			this.rotationX.Time = this.rotationAnimTime;
			this.rotationY.Time = this.rotationAnimTime;
		}
	}

	public bool LimitHorizontalAxis
	{
		get { return this.limitHorizontalAxis; }
		set
		{
			this.limitHorizontalAxis = value;

			this.UpdateRanges();
		}
	}

	public Range HorizontalRange
	{
		get { return this.horizontalRange; }
		set
		{
			this.horizontalRange = value;

			this.UpdateRanges();
		}
	}

	/// <summary>
	/// Only read when the next drag is applied, so no range update is needed.
	/// </summary>
	public bool InvertHorizontalAxis
	{
		get { return this.invertHorizontalAxis; }
		set
		{
			this.invertHorizontalAxis = value;
		}
	}
	public bool LimitVerticalAxis
	{
		get { return this.limitVerticalAxis; }
		set
		{
			this.limitVerticalAxis = value;

			this.UpdateRanges();
		}
	}

	public Range VerticalRange
	{
		get { return this.verticalRange; }
		set
		{
			this.verticalRange = value;

			this.UpdateRanges();
		}
	}

	public bool InvertVerticalAxis
	{
		get { return this.invertVerticalAxis; }
		set
		{
			this.invertVerticalAxis = value;
		}
	}

	public float ZoomTarget
	{
		get { return this.zoom.Target; }
		set { this.zoom.Target = value; }
	}

	public float Zoom
	{
		get { return this.zoom; }
	}

	public float ZoomSpeed
	{
		get { return this.zoomSpeed; }
		set { this.zoomSpeed = value; }
	}

	public float ZoomAnimTime
	{
		get { return this.zoomAnimTime; }
		set
		{
			this.zoomAnimTime = value;

			this.zoom.Time = this.zoomAnimTime;
		}
	}

	public bool LimitZoom
	{
		get { return this.limitZoom; }
		set
		{
			this.limitZoom = value;

			// A null range leaves zoom unlimited.
			this.zoom.Range = this.limitZoom ? this.zoomRange : null;
		}
	}

	public Range ZoomRange
	{
		get { return this.zoomRange; }
		set
		{
			this.zoomRange = value;

			this.zoom.Range = this.zoomRange;
		}
	}

	public bool UpdateHotspotsScale
	{
		get { return this.updateHotspotsScale; }
		set { this.updateHotspotsScale = value; }
	}

	public Range HotspotScaleRange
	{
		get { return this.hotspotScaleRange; }
		set { this.hotspotScaleRange = value; }
	}

	public Action<float> HotspotScaleCallback
	{
		get { return this.hotspotScaleCallback; }
		set { this.hotspotScaleCallback = value; }
	}

	public bool IsEnabled
	{
		get { return this.isEnabled; }
		set { this.isEnabled = value; }
	}

	public bool Rotated
	{
		get { return this.rotated; }
		set { this.rotated = value; }
	}
	#endregion

	private void Awake()
	{
		this.targetCamera = this.GetComponent<PanoramaCamera>();

		this.screenTransformGesture = this.GetComponent<ScreenTransformGesture>();
		this.screenTransformGesture.Transformed += this.ScreenTransformGesture_Transformed;
	}

	private void Start()
	{
		// Self-assignments run the setters so values set in the Inspector reach the Inertia
		// objects.
		this.LimitHorizontalAxis = this.limitHorizontalAxis;
		this.LimitVerticalAxis = this.limitVerticalAxis;
		this.LimitZoom = this.limitZoom;

		this.UpdateRanges();

		this.RotationAnimTime = this.rotationAnimTime;
		this.ZoomAnimTime = this.zoomAnimTime;

		this.DoReset();
	}

	private void UpdateRanges()
	{
		// The X angle is pitch, so it takes the vertical limits and the Y angle the horizontal
		// ones.
		this.rotationX.Range = this.limitVerticalAxis ? this.verticalRange : null;
		this.rotationY.Range = this.limitHorizontalAxis ? this.horizontalRange : null;

		this.zoom.Range = this.limitZoom ? this.zoomRange : null;
	}

	private void Update()
	{
		// Rotation animates every frame even while input is disabled.
		this.rotationX.Update();
		this.rotationY.Update();

		this.targetCamera.Camera.transform.rotation = Quaternion.Euler(this.rotationX, this.rotationY, this.rotated ? 180 : 0);

		if (this.isEnabled)
		{
			// Scrolling up gives a positive axis and lowers the field of view, which zooms in.
			this.zoom.Target += -Input.GetAxis("Mouse ScrollWheel") * this.zoomSpeed;
		}

		this.zoom.Update();

		this.targetCamera.Camera.fieldOfView = this.zoom;

		if (this.updateHotspotsScale && this.hotspotScaleCallback != null)
		{
			// The zoom's place within zoomRange, from Range.InverseLerp, is passed through
			// hotspotScaleRange.Lerp to get the scale.
			this.hotspotScaleCallback(this.hotspotScaleRange.Lerp(this.zoomRange.InverseLerp(this.zoom.Value)));
		}
	}

	public void DoReset()
	{
		// Resets to zero pitch and yaw and the zoom range's minimum field of view.
		this.DoReset(0, 0, this.zoomRange.Min);
	}

	public void DoReset(RotationData data)
	{
		this.DoReset(data.Rotation.x, data.Rotation.y, data.Zoom);
	}

	public void DoReset(float rotationX, float rotationY, float zoom)
	{
		this.rotationX.Init(rotationX);
		this.rotationY.Init(rotationY);
		this.zoom.Init(zoom);

		// Running Update now applies the reset to the camera in this frame rather than the next.
		this.Update();
	}

	private void ScreenTransformGesture_Transformed(object sender, EventArgs e)
	{
		if (!this.isEnabled)
		{
			return;
		}

		// A spreading pinch has DeltaScale above 1 and zooms in: at 1.1 with zoomSpeed 10 the
		// target drops by 1 degree.
		this.zoom.Target += (1 - this.screenTransformGesture.DeltaScale) * this.zoomSpeed;

		// With more than one touch the gesture is a pinch, so it zooms without also rotating.
		if (this.screenTransformGesture.ActiveTouches.Count > 1)
		{
			return;
		}

		// Drag distance is scaled by zoom over zoomRange.Max, so turning slows as the view
		// narrows: a 100 pixel vertical drag on a 1000 pixel high screen with speed 1 and Max 90
		// moves pitch by -0.1 degrees at zoom 90 and about -0.067 at zoom 60.
		this.rotationX.Target += (-1f * (this.invertVerticalAxis ? -1 : 1) * this.screenTransformGesture.DeltaPosition.y * this.rotationSpeed * this.zoom.Value) / (Screen.height * this.zoomRange.Max);
		this.rotationY.Target += (1f * (this.invertHorizontalAxis ? -1 : 1) * this.screenTransformGesture.DeltaPosition.x * this.rotationSpeed * this.zoom.Value) / (Screen.height * this.zoomRange.Max);
	}
}
