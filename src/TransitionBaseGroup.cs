/*
 * Cycles through a list of windows. Previous or Next is ignored while any window is busy;
 * otherwise it steps a shared index with wraparound and hands the old and new windows to the
 * subclass's DoPrevious or DoNext to animate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public abstract class TransitionBaseGroup : MonoBehaviour
{
	[SerializeField]
	protected List<UIAnimatedWindow> windows;
	public List<UIAnimatedWindow> Windows { get { return windows; } }

	[SerializeField]
	protected Ease sourceEase = Ease.OutQuad;
	public Ease SourceEase { set { sourceEase = value; } }

	[SerializeField]
	protected Ease destinationEase = Ease.InQuad;
	public Ease DestinationEase { set { destinationEase = value; } }

	int currentIndex = 0;
	public int Index { set { currentIndex = value; } }


	/// <summary>
	/// True while at least one window reports IsBusy, so both navigation calls are refused until
	/// every running transition finishes.
	/// </summary>
	protected bool isBusy { get { return windows.Any<UIAnimatedWindow>(w => w.IsBusy); } }

	void Awake()
	{
		// Activate all windows in group
		windows.ForEach(w => w.gameObject.SetActive(true));
	}

	public void Previous()
	{
		if (isBusy)
			return;

		int sourceIndex, destinationIndex;
		GetIndexes(out sourceIndex, out destinationIndex, false);

		UIAnimatedWindow source = windows[sourceIndex];
		UIAnimatedWindow destination = windows[destinationIndex];
		DoPrevious(source, destination);
	}

	public void Next()
	{
		if (isBusy)
			return;

		int sourceIndex, destinationIndex;
		GetIndexes(out sourceIndex, out destinationIndex, true);

		UIAnimatedWindow source = windows[sourceIndex];
		UIAnimatedWindow destination = windows[destinationIndex];
		DoNext(source, destination);
	}

	/// <summary>
	/// Returns the current index as the source, then moves the stored index one step with
	/// wraparound, so the index is updated as soon as the transition starts. For example, with 3
	/// windows at index 2, a forward step gives 2→0 and stores 0, and a backward step from 0 gives
	/// 0→2.
	/// </summary>
	protected void GetIndexes(out int sourceIndex, out int destinationIndex, bool forward)
	{
		sourceIndex = currentIndex;

		if (!forward)
		{
			currentIndex--;
			if (currentIndex < 0)
				currentIndex = windows.Count - 1;
		}
		else
		{
			currentIndex++;
			if (currentIndex >= windows.Count)
				currentIndex = 0;
		}

		destinationIndex = currentIndex;
	}

	protected abstract void DoPrevious(UIAnimatedWindow source, UIAnimatedWindow destination);
	protected abstract void DoNext(UIAnimatedWindow source, UIAnimatedWindow destination);
}
