/*
 * Base for components that resize a UI element to a source size. Subclasses supply the source and
 * DoStretch, and Update reruns DoStretch whenever HasChanged reports a change in bounds or, in
 * overrides, in the source.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract partial class Stretch : MonoBehaviour
{
	#region Protected Variables
	protected CanvasScaler canvasScaler;
	#endregion Protected Variables

	#region Protected Properties
	protected abstract float targetWidth { get; }
	protected abstract float targetHeight { get; }
	#endregion Protected Properties

	#region Private Variables
	[SerializeField]
	private float width;
	[SerializeField]
	private float height;
	[SerializeField]
	private RectTransform bounds;
	
	private RectTransform previousBounds;
	#endregion Private Variables

	#region Public Properties

	protected float ScaleFactor
	{
		get
		{
			// Reference height over screen height, e.g. 1080 over 540 gives 2; it is 1 when no
			// CanvasScaler is found in the parents.
			return canvasScaler ? canvasScaler.referenceResolution.y/Screen.height : 1;
		}
	}

	public float Width
	{
		get { return width; }
		set { width = value; DoStretch(); }
	}

	public float Height
	{
		get { return height; }
		set { height = value; DoStretch(); }
	}

	public RectTransform Bounds
	{
		get { return bounds; }
		set { bounds = value; DoStretch(); }
	}
	#endregion Public Properties

	#region Public Methods
	protected abstract bool CanStretch();

	public abstract void DoStretch();
	#endregion Public Methods

	#region Protected Methods (Engine)
	protected virtual bool HasChanged()
	{
		// With no bounds assigned this is true every frame, so DoStretch runs on each Update.
		return !bounds || bounds != previousBounds || bounds.hasChanged;
	}

	protected virtual void Awake() { }

	protected virtual void Start()
	{
		canvasScaler = GetComponentInParent<CanvasScaler>();
		previousBounds = bounds;
	}

	protected virtual void Update()
	{
		if (HasChanged())
			DoStretch();

		// Recorded after the check, so a swap of bounds is seen once.
		previousBounds = bounds;
	}
	#endregion Protected Methods (Engine)
}
