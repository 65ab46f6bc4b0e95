/*
 * Builds paired window transitions by reconfiguring the effect components on two
 * UIAnimatedWindows, then hiding the source and showing the destination in DoAnimate. Each family
 * disables and resets every effect on both windows, re-enables only the ones it needs and sets
 * their parameters. Move uses position slide effects offset in viewport units; Slide adds scale
 * and fade effects before reusing MoveAnimate; Flip uses rotate effects around a chosen pivot. A
 * missing required effect logs an error and stops that transition.
 */
using UnityEngine;
using DG.Tweening;

public static class UIAnimatedWindowExtensions
{

	#region Horizontal and vertical animations
	public static void MoveToLeftFromRight(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		// Overloads without eases pass OutQuad as the source (hide) ease and InQuad as the
		// destination (show) ease.
		MoveToLeftFromRight(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void MoveToLeftFromRight(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		// Passes forward false. MoveToRightFromLeft passes true, and the vertical pair splits the
		// same way: MoveToTopFromBottom false, MoveToBottomFromTop true.
		MoveAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Horizontal,
			false, sourceEase, destinationEase);


	}

	public static void MoveToRightFromLeft(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		MoveToRightFromLeft(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void MoveToRightFromLeft(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		MoveAnimate(source, destination,
			UIWindowSlideEffect.OrientationType.Horizontal,
			true, sourceEase, destinationEase);
	}

	public static void MoveToTopFromBottom(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		MoveToTopFromBottom(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void MoveToTopFromBottom(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		MoveAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Vertical,
			false, sourceEase, destinationEase);
	}

	public static void MoveToBottomFromTop(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		MoveToBottomFromTop(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void MoveToBottomFromTop(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		MoveAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Vertical,
			true, sourceEase, destinationEase);
	}

	/// <summary>
	/// disableEffects is false only when SlideAnimate calls in, so the scale and fade effects it
	/// has just configured stay enabled. The position slide effects are enabled here in either
	/// case.
	/// </summary>
	static void MoveAnimate(UIAnimatedWindow source, UIAnimatedWindow destination, UIWindowSlideEffect.OrientationType orientation, bool forward, 
		Ease sourceEase, Ease destinationEase, bool disableEffects = true)
	{
		if(disableEffects)
		{
			// Disabling and resetting every effect first means only the effects enabled below take
			// part, and state left by an earlier transition is cleared.
			source.GetEffects().ForEach(e => {
				e.enabled = false;
				e.DoReset(true);
			});
			destination.GetEffects().ForEach(e => {
				e.enabled = false;
				e.DoReset(true);
			});
		}


		// Copying the source duration gives both halves of the transition the same AnimTime.
		destination.AnimTime = source.AnimTime;
		UIWindowPositionSlideEffect sourceSlideEffect = source.GetEffect<UIWindowPositionSlideEffect>();
		UIWindowPositionSlideEffect destinationSlideEffect = destination.GetEffect<UIWindowPositionSlideEffect>();

		// Unity's bool conversion on components treats a missing (null) component as false, so
		// this catches a window without the effect.
		if (!sourceSlideEffect || !destinationSlideEffect)
		{
			Debug.LogError("Both source and destination must have a '" +
							typeof(UIWindowPositionSlideEffect) + "' attached");
			return;
		}

		sourceSlideEffect.enabled = true;
		destinationSlideEffect.enabled = true;

		sourceSlideEffect.Orientation = orientation;
		sourceSlideEffect.Units = UIWindowPositionSlideEffect.UnitType.Viewport;
		// The offsets have opposite signs: forward gives the source -1 and the destination 1,
		// backward the reverse, in viewport units.
		sourceSlideEffect.StartOffset = forward ? -1 : 1;

		destinationSlideEffect.Orientation = orientation;
		destinationSlideEffect.Units = UIWindowPositionSlideEffect.UnitType.Viewport;

		// Puts the destination back at its local origin, clearing any position left by an earlier
		// move.
		destination.Target.Transform.localPosition = Vector3.zero;
		destinationSlideEffect.StartOffset = forward ? 1 : -1;

		DoAnimate(source, destination, sourceEase, destinationEase);
	}
	#endregion

	#region Slide animations
	public static void SlideToLeftFromRight(this UIAnimatedWindow source, UIAnimatedWindow destination, float sourceScale, float sourceAlpha)
	{
		// Slide variants take no eases; SlideAnimate always moves both windows with Ease.Linear.
		SlideAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Horizontal,
			false, sourceScale, sourceAlpha);
	}

	public static void SlideToRightFromLeft(this UIAnimatedWindow source, UIAnimatedWindow destination, float sourceScale, float sourceAlpha)
	{
		SlideAnimate(source, destination,
			UIWindowSlideEffect.OrientationType.Horizontal,
			true, sourceScale, sourceAlpha);
	}

	public static void SlideToTopFromBottom(this UIAnimatedWindow source, UIAnimatedWindow destination, float sourceScale, float sourceAlpha)
	{
		SlideAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Vertical,
			false, sourceScale, sourceAlpha);
	}

	public static void SlideToBottomFromTop(this UIAnimatedWindow source, UIAnimatedWindow destination, float sourceScale, float sourceAlpha)
	{
		SlideAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Vertical,
			true, sourceScale, sourceAlpha);
	}




	static void SlideAnimate(UIAnimatedWindow source, UIAnimatedWindow destination, UIWindowSlideEffect.OrientationType orientation, bool forward, float sourceScale, float sourceAlpha)
	{
		source.GetEffects().ForEach(e => {
			e.enabled = false;
			e.DoReset(true);
		});
		destination.GetEffects().ForEach(e => {
			e.enabled = false;
			e.DoReset(true);
		});

		destination.AnimTime = source.AnimTime;
		UIWindowSlideEffect sourceSlideEffect = source.GetEffect<UIWindowSlideEffect>();
		UIWindowSlideEffect destinationSlideEffect = destination.GetEffect<UIWindowSlideEffect>();

		sourceSlideEffect.enabled = true;
		destinationSlideEffect.enabled = true;

		// Both slide effects use delay .25 and length 2/3. The scale and fade below use other
		// timings: the source's run at delay 0 for length .25, the destination's at delay .75 for
		// length 1.
		sourceSlideEffect.Delay = .25f;
		sourceSlideEffect.Length = 2f / 3f;

		destinationSlideEffect.Delay = .25f;
		destinationSlideEffect.Length = 2f / 3f;

		UIWindowScaleEffect sourceScaleEffect = source.GetEffect<UIWindowScaleEffect>();
		UIWindowScaleEffect destinationScaleEffect = destination.GetEffect<UIWindowScaleEffect>();

		if (!sourceScaleEffect || !destinationScaleEffect)
		{
			Debug.LogError("Both source and destination must have a '" +
							typeof(UIWindowScaleEffect) + "' attached");
			return;
		}

		sourceScaleEffect.enabled = true;
		destinationScaleEffect.enabled = true;

		sourceScaleEffect.Delay = 0;
		sourceScaleEffect.Length = .25f;
		// Both windows scale from sourceScale to 1; with the default 0.5 that is half size to full
		// size. The fade below does the same with sourceAlpha.
		sourceScaleEffect.From = sourceScale;
		sourceScaleEffect.To = 1;

		destinationScaleEffect.Delay = .75f;
		destinationScaleEffect.Length = 1;
		destinationScaleEffect.From = sourceScale;
		destinationScaleEffect.To = 1;

		UIWindowFadeEffect sourceFadeEffect = source.GetEffect<UIWindowFadeEffect>();
		UIWindowFadeEffect destinationFadeEffect = destination.GetEffect<UIWindowFadeEffect>();

		if (!sourceFadeEffect || !destinationFadeEffect)
		{
			Debug.LogError("Both source and destination must have a '" +
							typeof(UIWindowFadeEffect) + "' attached");
			return;
		}

		sourceFadeEffect.enabled = true;
		destinationFadeEffect.enabled = true;

		sourceFadeEffect.Delay = 0;
		sourceFadeEffect.Length = .25f;
		sourceFadeEffect.From = sourceAlpha;
		sourceFadeEffect.To = 1;

		destinationFadeEffect.Delay = .75f;
		destinationFadeEffect.Length = 1;
		destinationFadeEffect.From = sourceAlpha;
		destinationFadeEffect.To = 1;

		// Linear eases and disableEffects false let MoveAnimate add the position slide effects
		// without switching off the scale and fade effects configured here.
		MoveAnimate(source, destination, orientation, forward, 
			Ease.Linear, Ease.Linear, false);
	}
	#endregion

	#region Flip animations
	public static void Flip(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		Flip(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void Flip(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		// Flip uses the center pivot (0.5). FlipLeft and FlipRight differ only in pivot, while
		// FlipTop and FlipBottom also switch to the vertical orientation.
		FlipAnimate(source, destination,
			UIWindowSlideEffect.OrientationType.Horizontal,
			UIWindowEffect.Pivot.Center, sourceEase, destinationEase);
	}

	public static void FlipLeft(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		FlipLeft(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void FlipLeft(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		FlipAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Horizontal,
			UIWindowEffect.Pivot.Left, sourceEase, destinationEase);
	}

	public static void FlipRight(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		FlipRight(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void FlipRight(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		FlipAnimate(source, destination,
			UIWindowSlideEffect.OrientationType.Horizontal,
			UIWindowEffect.Pivot.Right, sourceEase, destinationEase);
	}

	public static void FlipTop(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		FlipTop(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void FlipTop(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		FlipAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Vertical,
			UIWindowEffect.Pivot.Top, sourceEase, destinationEase);
	}

	public static void FlipBottom(this UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		FlipBottom(source, destination, Ease.OutQuad, Ease.InQuad);
	}

	public static void FlipBottom(this UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		FlipAnimate(source, destination,
			 UIWindowSlideEffect.OrientationType.Vertical,
			UIWindowEffect.Pivot.Bottom, sourceEase, destinationEase);
	}

	static void FlipAnimate(UIAnimatedWindow source, UIAnimatedWindow destination, UIWindowSlideEffect.OrientationType orientation, 
		UIWindowEffect.Pivot pivot, Ease sourceEase, Ease destinationEase)
	{
		source.GetEffects().ForEach(e => {
			e.enabled = false;
			e.DoReset(true);
		});
		destination.GetEffects().ForEach(e => {
			e.enabled = false;
			e.DoReset(true);
		});

		UIWindowRotateEffect sourceRotateEffect = source.GetEffect<UIWindowRotateEffect>();
		UIWindowRotateEffect destinationRotateEffect = destination.GetEffect<UIWindowRotateEffect>();

		if (!sourceRotateEffect || !destinationRotateEffect)
		{
			Debug.LogError("Both source and destination must have a '" +
							typeof(UIWindowRotateEffect) + "' attached");
			return;
		}

		sourceRotateEffect.enabled = true;
		destinationRotateEffect.enabled = true;

		// Horizontal flips rotate about the Y axis and vertical ones about the X axis.
		sourceRotateEffect.Axis = orientation == UIWindowSlideEffect.OrientationType.Horizontal ? UIWindowRotateEffect.AxisType.Y : UIWindowRotateEffect.AxisType.X;
		sourceRotateEffect.Delay = 0;
		// The source rotation runs at delay 0 for length .5 and the destination's at delay .5 for
		// length 1, both From 90 To 0.
		sourceRotateEffect.Length = .5f;
		sourceRotateEffect.From = 90;
		sourceRotateEffect.To = 0;

		// Only the pivot coordinate along the flip orientation changes. For example, FlipLeft sets
		// pivot.x to 0 and keeps pivot.y.
		if (orientation == UIWindowSlideEffect.OrientationType.Horizontal)
			source.Target.RectTransform.pivot = new Vector2(GetPivot(pivot, orientation), source.Target.RectTransform.pivot.y);
		else
			source.Target.RectTransform.pivot = new Vector2( source.Target.RectTransform.pivot.x, GetPivot(pivot, orientation));

		destinationRotateEffect.Axis = orientation == UIWindowSlideEffect.OrientationType.Horizontal ? UIWindowRotateEffect.AxisType.Y : UIWindowRotateEffect.AxisType.X;
		destinationRotateEffect.Delay = .5f;
		destinationRotateEffect.Length = 1;
		destinationRotateEffect.From = 90;
		destinationRotateEffect.To = 0;

		if (orientation == UIWindowSlideEffect.OrientationType.Horizontal)
			destination.Target.RectTransform.pivot = new Vector2(GetPivot(pivot, orientation), destination.Target.RectTransform.pivot.y);
		else
			destination.Target.RectTransform.pivot = new Vector2( destination.Target.RectTransform.pivot.x, GetPivot(pivot, orientation));

		
		DoAnimate(source, destination, sourceEase, destinationEase);
	}

	/// <summary>
	/// Horizontal maps Left to 0 and Right to 1; vertical maps Top to 0 and Bottom to 1. Any other
	/// pivot, including one that does not match the orientation such as Top with Horizontal, gives
	/// 0.5.
	/// </summary>
	static float GetPivot(UIWindowEffect.Pivot pivot, UIWindowSlideEffect.OrientationType orientation)
	{
		if (orientation == UIWindowSlideEffect.OrientationType.Horizontal)
		{
			if (pivot == UIWindowEffect.Pivot.Left)
				return 0;

			if (pivot == UIWindowEffect.Pivot.Right)
				return 1;

			return 0.5f;
		}

		if (pivot == UIWindowEffect.Pivot.Top)
			return 0;

		if (pivot == UIWindowEffect.Pivot.Bottom)
			return 1;

		return 0.5f;
	}
	#endregion

	/// <summary>
	/// The eases are stored on the windows before the Hide and Show calls that start the effects,
	/// and the source's hide is started before the destination's show.
	/// </summary>
	static void DoAnimate(UIAnimatedWindow source, UIAnimatedWindow destination, Ease sourceEase, Ease destinationEase)
	{
		source.HideEase = sourceEase;
		source.Hide();

		destination.ShowEase = destinationEase;
		destination.Show();
	}
}
