/// <summary>
/// Previous and Next both run the same center-pivot horizontal flip from the source window to the
/// destination.
/// </summary>
public class FlipTransitionGroup : TransitionBaseGroup
{
	protected override void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.Flip(destination, sourceEase, destinationEase);
	}

	protected override void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination)
	{
		source.Flip(destination, sourceEase, destinationEase);
	}
}
