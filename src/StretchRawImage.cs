/*
 * Sizes a RawImage's RectTransform from its texture size, like StretchImage. It adds a crop mode
 * that keeps the rect size but narrows uvRect to the texture's aspect around a chosen pivot,
 * shifted by uvOffset. It reruns when the base class sees a change or when the texture is swapped
 * for another non-null one.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

[ExecuteInEditMode]
[RequireComponent(typeof(RawImage))]
public class StretchRawImage : Stretch
{
	#region Public Enums
	public enum CropPivots
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}
	#endregion Public Enums

	#region Private Variables
	[SerializeField]
	private ScaleMode scale = ScaleMode.ScaleToFit;
	[SerializeField]
	private CropPivots cropPivot = CropPivots.Center;
	[SerializeField]
	private Vector2 uvOffset;

	private RawImage rawImage;
	private Texture previousTexture;
	private RectTransform rawImageRect;
	#endregion Private Variables

	#region Public Properties
	public ScaleMode Scale
	{
		get { return scale; }
		set
		{
			scale = value;
			DoStretch();
		}
	}

	public CropPivots CropPivot
	{
		get { return cropPivot; }
		set
		{
			cropPivot = value;
			DoStretch();
		}
	}

    public Vector2 UvOffset
    {
        get { return uvOffset; }
        set { uvOffset = value; DoStretch(); }
    }

	protected override float targetWidth
	{
		get { return rawImage.texture.width; }
	}

	protected override float targetHeight
	{
		get { return rawImage.texture.height; }
	}
	#endregion Public Properties
	
	#region Protected Methods (Engine)
	protected override void Awake()
	{
		base.Awake();
		rawImage = GetComponent<RawImage>();
		rawImageRect = rawImage.GetComponent<RectTransform>();
	}

	protected override void Start()
	{
		base.Start();
		DoStretch();
		previousTexture = rawImage.texture;
	}

	protected override void Update()
    {
        base.Update();
        if (rawImage)
            previousTexture = rawImage.texture;
    }
	#endregion Protected Methods (Engine)

	#region Public Methods
	protected override bool CanStretch()
	{
		return rawImage.texture;
	}

	protected override bool HasChanged()
	{
		// Returns false while no RawImage is cached, so Update then skips stretching.
		return rawImage && (base.HasChanged() || rawImage.texture && rawImage.texture != previousTexture);
	}

	public override void DoStretch()
	{
		if (!CanStretch())
			return;

		Vector3 r;
		float width;
		float height;
		GetData(out r, out width, out height);

		switch (this.scale)
		{
			case ScaleMode.ScaleAndCrop:
				// Get other dimension in relation
				float left, top, w, h;

				// When height exceeds width, the full width is kept and a band of height
				// width/height is taken. For example, width 100 and height 200 give h 0.5, and the
				// Center pivot puts top at 0.25, so the middle half is shown.
				if (height > width)
				{
					w = 1;
					h = width/height;

					if (cropPivot == CropPivots.Center || cropPivot == CropPivots.Left || cropPivot == CropPivots.Right)
					{
						left = 0f;
						top = (1f - width/height)/2f;
					}
					else if (cropPivot == CropPivots.Top || cropPivot == CropPivots.TopLeft || cropPivot == CropPivots.TopRight)
					{
						// UV y grows upward, so the Top pivots take the upper band with y at 1
						// minus the band height, and the Bottom pivots take y 0.
						left = 0f; 
						top = 1f - width/height;
					}
					else
					{
						left = 0f;
						top = 0f;
					}
				}
				else
				{
					// Otherwise the full height is kept and a band of width height/width is taken.
					// Width 200 and height 100 give w 0.5, with x 0.25 for the centered pivots and
					// 0.5 for the right ones.
					w = height / width;
					h = 1;
					if (cropPivot == CropPivots.Center || cropPivot == CropPivots.Top || cropPivot == CropPivots.Bottom)
					{
						left = (1f - height / width) / 2f;
						top = 0f;
					}
					else if (cropPivot == CropPivots.Left || cropPivot == CropPivots.TopLeft || cropPivot == CropPivots.BottomLeft)
					{
						left = 0f; 
						top = 0f;
					}
					else
					{
						left = 1f - height / width;
						top = 0f;
					}
				}
				rawImage.uvRect = new Rect(left + uvOffset.x, top + uvOffset.y, w, h);
				break;
			case ScaleMode.ScaleToFit:
				if (height > width)
					r.x *= (width/height);
				else
					r.y *= (height/width);
				break;
			case ScaleMode.StretchToFill:
				//Nothing to do
				break;
		}

		// Other modes reset the UV rect to the full texture, so no crop from an earlier
		// ScaleAndCrop remains.
		if (scale != ScaleMode.ScaleAndCrop)
		{
			rawImage.uvRect = new Rect(0f, 0f, 1f, 1f);
		}

		rawImageRect.anchorMin = Vector2.one*0.5f;
		rawImageRect.anchorMax = Vector2.one*0.5f;
		rawImageRect.sizeDelta = new Vector2(Mathf.RoundToInt(r.x), Mathf.RoundToInt(r.y));
	}
	#endregion Public Methods
}
