using DG.Tweening;
using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// Slides the window in from one of its own widths (or heights) away, right or above of its place.
    /// </summary>
    public class UIWindowSlideEffect : UIWindowEffect
    {
        public enum OrientationType
        {
            Horizontal, Vertical
        }

        [SerializeField]
        private OrientationType orientation = OrientationType.Horizontal;
        public OrientationType Orientation { get { return orientation; } set { orientation = value; } }

        private Vector2 shownPosition;

        protected RectTransform Target { get { return Window.Target.RectTransform; } }

        /// <summary>
        /// How far the hidden state lies from the shown one, along the orientation.
        /// </summary>
        protected virtual float Offset
        {
            get { return Orientation == OrientationType.Horizontal ? Target.rect.width : Target.rect.height; }
        }

        Vector2 HiddenPosition
        {
            get { return shownPosition + (Orientation == OrientationType.Horizontal ? new Vector2(Offset, 0) : new Vector2(0, Offset)); }
        }

        protected override void Capture()
        {
            shownPosition = Target.anchoredPosition;
        }

        protected override void Apply(bool visible)
        {
            Target.anchoredPosition = visible ? shownPosition : HiddenPosition;
        }

        protected override Tweener Animate(bool visible, float duration)
        {
            return Target.DOAnchorPos(visible ? shownPosition : HiddenPosition, duration);
        }
    }
}
