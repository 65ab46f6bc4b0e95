/*
 * Turns the window's target about one local axis, From degrees when hidden and To when shown.
 */
using DG.Tweening;
using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// Turns the window about one axis from From degrees (hidden) to To (shown).
    /// </summary>
    public class UIWindowRotateEffect : UIWindowEffect
    {
        public enum AxisType
        {
            X, Y, Z
        }

        [SerializeField]
        private AxisType axis = AxisType.Y;
        public AxisType Axis { get { return axis; } set { axis = value; } }

        [SerializeField]
        private float from = 90f;
        public float From { get { return from; } set { from = value; } }

        [SerializeField]
        private float to = 0f;
        public float To { get { return to; } set { to = value; } }

        /// <summary>
        /// The chosen axis gets the angle and the other two get 0; with Y and From 90, hidden is
        /// (0, 90, 0).
        /// </summary>
        Vector3 Angles(bool visible)
        {
            float angle = visible ? To : From;
            return Axis == AxisType.X ? new Vector3(angle, 0, 0) : Axis == AxisType.Y ? new Vector3(0, angle, 0) : new Vector3(0, 0, angle);
        }

        /// <summary>
        /// Nothing to capture: the shown rotation is To, not the target's rotation at Init.
        /// </summary>
        protected override void Capture()
        {
        }

        /// <summary>
        /// Any tilt on the other two axes is overwritten with 0.
        /// </summary>
        protected override void Apply(bool visible)
        {
            Window.Target.Transform.localEulerAngles = Angles(visible);
        }

        protected override Tweener Animate(bool visible, float duration)
        {
            return Window.Target.Transform.DOLocalRotate(Angles(visible), duration);
        }
    }
}
