/*
 * Fades the window's target through its CanvasGroup's alpha, From when hidden and To when shown,
 * adding the group at Init if missing.
 */
using DG.Tweening;
using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// Fades the window's canvas group from alpha From (hidden) to To (shown).
    /// </summary>
    public class UIWindowFadeEffect : UIWindowEffect
    {
        [SerializeField]
        private float from = 0f;
        public float From { get { return from; } set { from = value; } }

        [SerializeField]
        private float to = 1f;
        public float To { get { return to; } set { to = value; } }

        private CanvasGroup canvasGroup;

        /// <summary>
        /// Runs from Init, so Apply and Animate need Init first; until then canvasGroup is null.
        /// </summary>
        protected override void Capture()
        {
            canvasGroup = Window.Target.GameObject.GetComponent<CanvasGroup>();
            if (!canvasGroup)
                canvasGroup = Window.Target.GameObject.AddComponent<CanvasGroup>();
        }

        protected override void Apply(bool visible)
        {
            canvasGroup.alpha = visible ? To : From;
        }

        /// <summary>
        /// Starts at the current alpha: a hide begun at 0.4 fades from 0.4 to From.
        /// </summary>
        protected override Tweener Animate(bool visible, float duration)
        {
            return canvasGroup.DOFade(visible ? To : From, duration);
        }
    }
}
