/*
 * Maps group navigation onto horizontal moves: Previous calls MoveToLeftFromRight and Next calls
 * MoveToRightFromLeft, passing the group's source and destination eases.
 */
using UnityEngine;

public class MoveHorizontalTransitionGroup : TransitionBaseGroup
{
	protected override void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.MoveToLeftFromRight(destination, sourceEase, destinationEase);
	}

	protected override void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.MoveToRightFromLeft(destination, sourceEase, destinationEase);
	}
}
