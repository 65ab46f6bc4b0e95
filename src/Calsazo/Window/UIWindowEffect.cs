using DG.Tweening;
using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// One part of an animated window's transition. Play runs it from its hidden state to its shown
    /// state and PlayReverse back, over Length of the window's AnimTime after Delay of it (both
    /// fractions), with the window's eases. Every run, immediate ones too, ends in OnComplete
    /// unless Stop cancels it.
    /// </summary>
    public abstract class UIWindowEffect : MonoBehaviour
    {
        public enum Pivot
        {
            Center, Left, Right, Top, Bottom
        }

        public delegate void Handler(UIWindowEffect sender, bool reverse);

        public event Handler OnComplete;

        #region Attributes
        [SerializeField]
        private float delay = 0f;

        [SerializeField]
        private float length = 1f;
        #endregion

        #region Properties
        public float Delay { get { return delay; } set { delay = value; } }

        public float Length { get { return length; } set { length = value; } }

        protected UIAnimatedWindow Window { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Takes the target's current state as its shown state.
        /// </summary>
        public void Init()
        {
            Window = GetComponent<UIAnimatedWindow>();
            Capture();
        }

        public void Play()
        {
            Run(false);
        }

        public void PlayReverse()
        {
            Run(true);
        }

        public void PlayImmediate()
        {
            Stop();
            DoReset(true);
            CallComplete(false);
        }

        public void PlayReverseImmediate()
        {
            Stop();
            DoReset(false);
            CallComplete(true);
        }

        /// <summary>
        /// Cancels the running animation where it is, without completing it.
        /// </summary>
        public void Stop()
        {
            DOTween.Kill(this);
        }

        /// <summary>
        /// Sets the shown state (true) or the hidden state (false) at once.
        /// </summary>
        public void DoReset(bool visible)
        {
            Apply(visible);
        }
        #endregion

        void Run(bool reverse)
        {
            Stop();
            // A show always enters from the hidden state; a hide leaves from wherever it is.
            if (!reverse)
                Apply(false);

            Animate(!reverse, Length * Window.AnimTime)
                .SetDelay(Window.Delay + Delay * Window.AnimTime)
                .SetEase(reverse ? Window.HideEase : Window.ShowEase)
                .SetId(this)
                .OnComplete(() => CallComplete(reverse));
        }

        void CallComplete(bool reverse)
        {
            if (OnComplete != null)
                OnComplete(this, reverse);
        }

        protected abstract void Capture();

        protected abstract void Apply(bool visible);

        /// <summary>
        /// A tween from the current state to the shown or hidden state.
        /// </summary>
        protected abstract Tweener Animate(bool visible, float duration);
    }
}
