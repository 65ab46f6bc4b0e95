/*
 * Lets a UI Image accept a raycast only where the sprite texel under the pointer has alpha above
 * zero, so clicks pass through transparent areas. The screen point becomes a rect position
 * measured from the bottom-left corner, which is then mapped to a texel inside the sprite's
 * texture rect and sampled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(RectTransform))]
[RequireComponent (typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
	private RectTransform rectTransform;
	private Image image;

	private void Awake ()
	{
		rectTransform = GetComponent<RectTransform> ();
		image = GetComponent<Image> ();
	}

	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
	{
		var sprite = image.sprite;
		// Without a sprite the image is a plain rect of its colour, opaque all over.
		if (sprite == null)
			return true;
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (rectTransform, sp, eventCamera, out localPoint);
		// Local points are relative to the pivot, so adding pivot times size moves the origin to
		// the bottom-left. Example: pivot 0.5, width 200, local x -100 gives 0.
		var pivotedPoint = new Vector2 {
			x = localPoint.x + rectTransform.pivot.x * rectTransform.rect.width,
			y = localPoint.y + rectTransform.pivot.y * rectTransform.rect.height
		};
		var textureRect = sprite.textureRect;
		var rect = rectTransform.rect;
		int x = 0, y = 0;
		switch (image.type) {
		// Borders keep texture scale and only the centre stretches. Example: borders 10 and 10,
		// rect width 200, texture width 50; x 105 maps to textureRect.x + 10 + 95/180*30, floored
		// to +25.
		case Image.Type.Sliced:
			var border = sprite.border;
			if (pivotedPoint.x < border.x) {
				x = Mathf.FloorToInt (textureRect.x + pivotedPoint.x);
			} else if (pivotedPoint.x > rect.width - border.z) {
				x = Mathf.FloorToInt (textureRect.x + textureRect.width - (rect.width - pivotedPoint.x));
			} else {
				x = Mathf.FloorToInt (textureRect.x + border.x + ((pivotedPoint.x - border.x) / (rect.width - border.x - border.z) * (textureRect.width - border.x - border.z)));
			}
			if (pivotedPoint.y < border.y) {
				y = Mathf.FloorToInt (textureRect.y + pivotedPoint.y);
			} else if (pivotedPoint.y > rect.height - border.w) {
				y = Mathf.FloorToInt (textureRect.y + textureRect.height - (rect.height - pivotedPoint.y));
			} else {
				y = Mathf.FloorToInt (textureRect.y + border.y + ((pivotedPoint.y - border.y) / (rect.height - border.y - border.w) * (textureRect.height - border.y - border.w)));
			}
			break;
		// Other image types stretch the whole texture rect linearly across the rect.
		default:
			x = Mathf.FloorToInt (textureRect.x + textureRect.width * pivotedPoint.x / rect.width);
			y = Mathf.FloorToInt (textureRect.y + textureRect.height * pivotedPoint.y / rect.height);
			break;
		}
		// GetPixel throws on a texture that is not readable, and the point then counts as a miss.
		try {
			var color = sprite.texture.GetPixel (x, y);
			return color.a > 0f;
		} catch (UnityException) {
			Debug.LogError ("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			return false;
		}
	}
}
