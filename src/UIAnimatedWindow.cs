/*
 * Drives a window's show and hide through the UIWindowEffect components on the same object, moving
 * Status through Showing, Visible, Hiding and Hidden. Awake collects the effects and subscribes to
 * their completion. Show and Hide play the enabled effects forward or in reverse.
 * OnEffectCompleted counts finishes until every enabled effect is done, then sets the final state
 * and raises the handlers; with no enabled effects the window switches at once. Start chooses the
 * initial state, waiting for child windows to initialize before hiding.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIAnimatedWindow : UIWindow
{
	public enum StartType
	{
		Fast, Animated
	}

	[SerializeField]
	StartType startMode = StartType.Fast;
	public StartType StartMode { get { return startMode; } set { startMode = value; } }

	#region Animation
	[Header("Animation")]
	[Space]
	[SerializeField]
	float delay = 0.0f;
	public float Delay { get { return delay; } set { delay = value; } }

	[SerializeField]
	float animTime = 0.5f;
	public float AnimTime { get { return animTime; } set { animTime = value; } }

	[SerializeField]
	Ease showEase = Ease.InExpo;
	public Ease ShowEase { get { return showEase; } set { showEase = value; } }

	[SerializeField]
	Ease hideEase = Ease.OutExpo;
	public Ease HideEase { get { return hideEase; } set { hideEase = value; } }

    [SerializeField]
    bool realTime = false;
    public bool RealTime { get { return realTime; } set { realTime = value; } }

    private List<UIWindowEffect> effects;
	private int FinishedEffects { get; set; }
	#endregion

	#region Busy
	public override bool IsBusy
	{
		get
		{
			// Also busy during a show or hide animation, so transition groups refuse new steps
			// until the effects finish.
			return Status == State.Showing || Status == State.Hiding || base.IsBusy;
		}

		set
		{
			base.IsBusy = value;
		}
	}
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Load effects
		effects = new List<UIWindowEffect>(GetComponents<UIWindowEffect>());
		effects.ForEach(e =>
		{
            // Every effect reports completion here, enabled or not. OnEffectCompleted compares the
            // count only against the enabled ones.
            e.OnComplete += OnEffectCompleted;
			e.Init();
		});
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		// If the window is visible
		if (StartsVisible)
		{
			// Setup start mode
			switch (StartMode)
			{
				// For an animated start, the window is first snapped hidden with zero time, so the
				// following Show plays the whole animation from hidden.
				case StartType.Fast:        Show(0);                   break;
				case StartType.Animated:    Hide(0);     Show();    break;
			}

			// Initialized window
			CallInitHandler();
		}
		else
		{
			// Wait for children (if any) to be initialized
			UIWindow[] childWindows =
				GetComponentsInChildren<UIWindow>(true)
				.Where(w => w != this)
				.ToArray();

			if (childWindows.Length > 0)
			{
				// Hiding is deferred until every child window reports Initialized, which is polled
				// once per frame.
				StartCoroutine(WaitChildWindows(childWindows));
			}
			else
			{
				Hide(0);
				CallInitHandler();
			}
		}
	}

	IEnumerator WaitChildWindows(UIWindow[] childWindows)
	{
		while( !childWindows.All(w => w.Initialized) )
			yield return null;

		Hide(0);
		CallInitHandler();
	}
	#endregion

	#region Animation methods
	/// <summary>
	/// Stops every effect, enabled or not, so a hide can interrupt a show and vice versa.
	/// </summary>
	void Cancel()
	{
		effects.ForEach(e => e.Stop());
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public override void Show()
	{
		if (Status == State.Showing || Status == State.Visible)
			return;

		if (Status == State.Hiding)
			Cancel();
		
		// Status is set and the target activated before the started handler runs, so the handler
		// sees an active window in the Showing state.
		Status = State.Showing;
		Target.GameObject.SetActive(true);

		CallShowStartedHandler();
		// A show-started handler may have hidden the window already.
		if (Status != State.Showing)
			return;

		// With no enabled effects, the show finishes at once and raises the show handler directly.
		if (!effects.Any<UIWindowEffect>(e => e.enabled))
		{
			Status = State.Visible;
			Target.ToggleCanvasGroup(true);
			
			CallShowHandler();
			return;
		}	
		
		// Each enabled effect adds one to this counter when it completes, so it must be zeroed
		// before any effect starts. A zero AnimTime plays the effects immediately instead of
		// animating.
		FinishedEffects = 0;

		effects.Where<UIWindowEffect>(e => e.enabled)
			.ForEach(e => {
				if (Mathf.Approximately(AnimTime, 0f))
					e.PlayImmediate();
				else
					e.Play();
			} );
	}

	public virtual void Show(float animTime)
	{
		Show(animTime, 0);
	}

	public virtual void Show(float animTime, float delay)
	{
		// AnimTime and Delay are overridden only for the duration of the Show call and restored
		// afterwards. For example, Show(0) plays immediately while the configured 0.5 time is
		// kept.
		float animTimeTemp = AnimTime;
		float delayTemp = Delay;

		AnimTime = animTime;
		Delay = delay;
		Show();

		AnimTime = animTimeTemp;
		Delay = delayTemp;
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public override void Hide()
	{
		if (Status == State.Hiding || Status == State.Hidden)
		{
			// Ensure it is disabled
			if (Status == State.Hidden)
			{
				if (DisableOnHidden && Target.GameObject.activeSelf)
					Target.GameObject.SetActive(false);
			}
			return;
		}

		if (Status == State.Showing)
			Cancel();
		
		// The canvas group stays on while the hide plays. When effects run, it is switched off in
		// OnEffectCompleted once they all finish.
		Target.ToggleCanvasGroup(true);

		// base.Hide handles the case where no effect is enabled.
		if (!effects.Any<UIWindowEffect>(e => e.enabled))
		{
			base.Hide();
			return;
		}

		Status = State.Hiding;
		CallHideStartedHandler();

		FinishedEffects = 0;

		effects.Where<UIWindowEffect>(e => e.enabled)
			.ForEach(e => {
				if (Mathf.Approximately(AnimTime, 0f))
					e.PlayReverseImmediate();
				else
	                e.PlayReverse();
			});
	}

	public virtual void Hide(float animTime)
	{
		Hide(animTime, 0);
	}

	public virtual void Hide(float animTime, float delay)
	{
		float animTimeTemp = AnimTime;
		float delayTemp = Delay;

		AnimTime = animTime;
		Delay = delay;
		Hide();

		AnimTime = animTimeTemp;
		Delay = delayTemp;
	}

	public virtual void Toggle(bool visible)
	{
		if (visible)
			Show();
		else
			Hide();
	}

	public virtual void Toggle(bool visible, float animTime)
	{
		Toggle(visible, animTime, 0);
	}

	public virtual void Toggle(bool visible, float animTime, float delay)
	{
		if (visible)
			Show(animTime, delay);
		else
			Hide(animTime, delay);
	}

    void OnEffectCompleted(UIWindowEffect sender, bool reverse)
    {
        // The target is the number of effects enabled at the moment of completion; with three
        // enabled effects, only the third completion gets past this check. The reverse flag
        // selects the hidden or the visible outcome.
        if (++FinishedEffects != effects.Count(e => e.enabled))
            return;

        if (!reverse)
        {
            Status = State.Visible;
            Target.ToggleCanvasGroup(true);
            CallShowHandler();
        }
        else
        {
            Status = State.Hidden;
            Target.ToggleCanvasGroup(false);

			if (DisableOnHidden)
				Target.GameObject.SetActive(false);
			
            CallHideHandler();
        }
    }
    #endregion

    #region Getters for extensions
    /// <summary>
    /// Returns the list field itself, so the extension methods that toggle and reset effects act on
    /// this window's own list.
    /// </summary>
    public List<UIWindowEffect> GetEffects()
	{
		return effects;
	}

	public T GetEffect<T>() where T : UIWindowEffect
	{
		// Returns the first effect of type T, or null if the window has none.
		return effects.OfType<T>().FirstOrDefault();
	}
	#endregion
}
