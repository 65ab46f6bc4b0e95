/*
 * Maps group navigation onto vertical flips: Previous flips around a bottom pivot and Next around
 * a top pivot, using the group eases.
 */
using UnityEngine;

public class FlipVerticalTransitionGroup : TransitionBaseGroup
{
	protected override void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.FlipBottom(destination, sourceEase, destinationEase);
	}

	protected override void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.FlipTop(destination, sourceEase, destinationEase);
	}
}
