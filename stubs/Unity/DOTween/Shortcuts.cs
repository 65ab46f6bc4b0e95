// Stands in for DOTween (DG.Tweening): the shortcut tweens on engine and UI components that the app calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    static class Lerp
    {
        internal static float Float(float a, float b, float t) { return a + (b - a) * t; }

        internal static Vector2 Vec(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Func<Vector2, Vector2, float, Vector2> Vec2(bool snapping)
        {
            if (!snapping) return Vec;
            return (a, b, t) => { var v = Vec(a, b, t); return new Vector2(MathF.Round(v.x), MathF.Round(v.y)); };
        }

        internal static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color Rgba(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp.Float);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vec3);
        }

        /// <summary>
        /// Lerps each Euler angle on its own, so a turn from 350 to 10 degrees sweeps back through
        /// 180. DOTween's default rotate mode takes the shortest way and also accepts a rotate mode
        /// argument, which this stub does not.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Lerp.Vec3);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; },
                endValue, duration, Lerp.Float);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweener.Make(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Rgba);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.fillAmount, v => target.fillAmount = v,
                Math.Clamp(endValue, 0, 1), duration, Lerp.Float);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, Lerp.Vec2(snapping));
        }

        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchorMin, v => target.anchorMin = v,
                endValue, duration, Lerp.Vec2(snapping));
        }

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => target.anchorMax, v => target.anchorMax = v,
                endValue, duration, Lerp.Vec2(snapping));
        }

        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweener.Make(target, () => new Vector2(target.preferredWidth, target.preferredHeight),
                v => { target.preferredWidth = v.x; target.preferredHeight = v.y; }, endValue, duration, Lerp.Vec2(snapping));
        }
    }
}
