using UnityEngine;

public abstract partial class Stretch
{
	#region Protected Methods
	/// <summary>
	/// box is the area to fill: the bounds' size, else Width by Height, else the target's own size
	/// in canvas units. width and height are the target's sides over the box's, so the larger one
	/// is the side that limits a fit: a 200x100 texture in a 100x100 box gives 2 and 1.
	/// </summary>
	protected void GetData(out Vector3 box, out float width, out float height)
	{
		box = bounds ? (Vector3)bounds.rect.size : new Vector3(this.width, this.height);
		if (box.x <= 0 || box.y <= 0)
			box = new Vector3(targetWidth, targetHeight) * ScaleFactor;

		width = targetWidth / box.x;
		height = targetHeight / box.y;
	}
	#endregion Protected Methods
}
