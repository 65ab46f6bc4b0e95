/*
 * Maps group navigation onto vertical moves: Previous calls MoveToBottomFromTop and Next calls
 * MoveToTopFromBottom, passing the group's source and destination eases.
 */
using UnityEngine;

public class MoveVerticalTransitionGroup : TransitionBaseGroup
{
	protected override void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.MoveToBottomFromTop(destination, sourceEase, destinationEase);
	}

	protected override void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.MoveToTopFromBottom(destination, sourceEase, destinationEase);
	}
}
