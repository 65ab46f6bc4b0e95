/*
 * Scales the window's target uniformly, From on every axis when hidden and To when shown; by
 * default a show grows it from 0 to 1.
 */
using DG.Tweening;
using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// Scales the window from From (hidden) to To (shown), both as a uniform scale.
    /// </summary>
    public class UIWindowScaleEffect : UIWindowEffect
    {
        [SerializeField]
        private float from = 0f;
        public float From { get { return from; } set { from = value; } }

        [SerializeField]
        private float to = 1f;
        public float To { get { return to; } set { to = value; } }

        /// <summary>
        /// Nothing is captured, so a target scaled 2 at Init shows at To, 1 by default.
        /// </summary>
        protected override void Capture()
        {
        }

        protected override void Apply(bool visible)
        {
            Window.Target.Transform.localScale = Vector3.one * (visible ? To : From);
        }

        protected override Tweener Animate(bool visible, float duration)
        {
            return Window.Target.Transform.DOScale(Vector3.one * (visible ? To : From), duration);
        }
    }
}
