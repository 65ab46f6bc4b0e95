/*
 * Runs horizontal slide transitions that also scale and fade. sourceScale and sourceAlpha (0.5 by
 * default) set where both windows' scale and fade start, and the group eases go unused.
 */
using UnityEngine;

public class SlideHorizontalTransitionGroup : TransitionBaseGroup
{
	[SerializeField]
	float sourceScale = .5f;

	[SerializeField]
	float sourceAlpha = .5f;

	protected override void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.SlideToLeftFromRight(destination, sourceScale, sourceAlpha);
	}

	protected override void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.SlideToRightFromLeft(destination, sourceScale, sourceAlpha);
	}
}
