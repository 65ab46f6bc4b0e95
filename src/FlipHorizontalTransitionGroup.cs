/*
 * Maps group navigation onto flips: Previous flips the source into the destination around a left
 * pivot, Next around a right pivot.
 */
using UnityEngine;

public class FlipHorizontalTransitionGroup : TransitionBaseGroup
{
	protected override void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.FlipLeft(destination, sourceEase, destinationEase);
	}

	protected override void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.FlipRight(destination, sourceEase, destinationEase);
	}
}
