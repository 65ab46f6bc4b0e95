/*
 * Sizes an Image's RectTransform from its sprite's rect, either stretching or keeping the aspect
 * ratio, and also runs in edit mode. It reruns the sizing when the base class sees a change or
 * when the sprite is swapped for another non-null one.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class StretchImage : Stretch
{
	#region Public Enums
	public enum ScaleMode
	{
		StretchToFill,
		ScaleToFit
	}
	#endregion Public Enums
	#region Private Variables
	private Image image;
	private Sprite previousSprite;
	private RectTransform imageRect;

	[SerializeField]
	private ScaleMode scale = ScaleMode.ScaleToFit;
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

	protected override float targetWidth
	{
		get { return image.sprite.rect.width; }
	}

	protected override float targetHeight
	{
		get { return image.sprite.rect.height; }
	}
	#endregion Public Properties
	
	#region Protected Methods (Engine)
	protected override void Awake()
	{
		base.Awake();
		image = GetComponent<Image>();
		imageRect = image.GetComponent<RectTransform>();
	}

	protected override void Start()
	{
		base.Start();
		DoStretch();
		previousSprite = image.sprite;
	}

	protected override void Update()
    {
        base.Update();
        // Recorded after base.Update, so the sprite swap check compares against the previous
        // frame's sprite.
        previousSprite = image.sprite;
    }
	#endregion Protected Methods (Engine)

	#region Public Methods
	protected override bool CanStretch()
	{
		return image.sprite;
	}

	protected override bool HasChanged()
	{
		return base.HasChanged() || image.sprite && image.sprite != previousSprite;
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
			case ScaleMode.ScaleToFit:
				// The shorter side is scaled down by the aspect ratio: width 200 and height 100
				// halve r.y, while width 100 and height 200 halve r.x.
				if (height > width)
					r.x *= (width/height);
				else
					r.y *= (height/width);
				break;
			case ScaleMode.StretchToFill:
				//Nothing to do
				break;
		}

		// Anchors are collapsed to the center so sizeDelta is the absolute size, rounded to whole
		// units.
		imageRect.anchorMin = Vector2.one*0.5f;
		imageRect.anchorMax = Vector2.one*0.5f;
		imageRect.sizeDelta = new Vector2(Mathf.RoundToInt(r.x), Mathf.RoundToInt(r.y));
	}
	#endregion Public Methods
}
