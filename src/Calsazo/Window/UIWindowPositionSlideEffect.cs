using UnityEngine;

namespace Calsazo.Window
{
    /// <summary>
    /// A slide whose hidden state lies StartOffset away: in pixels, or in widths (heights) of the
    /// window's parent for Viewport.
    /// </summary>
    public class UIWindowPositionSlideEffect : UIWindowSlideEffect
    {
        public enum UnitType
        {
            Pixels, Viewport
        }

        [SerializeField]
        private UnitType units = UnitType.Pixels;
        public UnitType Units { get { return units; } set { units = value; } }

        [SerializeField]
        private float startOffset = 0f;
        public float StartOffset { get { return startOffset; } set { startOffset = value; } }

        protected override float Offset
        {
            get
            {
                if (Units == UnitType.Pixels)
                    return StartOffset;

                Rect viewport = ((RectTransform)Target.parent).rect;
                return StartOffset * (Orientation == OrientationType.Horizontal ? viewport.width : viewport.height);
            }
        }
    }
}
