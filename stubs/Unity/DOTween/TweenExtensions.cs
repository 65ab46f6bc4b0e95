// Stands in for DOTween (DG.Tweening): the settings, sequence building and control extensions.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            var tweener = t as Tweener;
            // A Sequence keeps no ease here, so the call does nothing to it. DOTween applies the
            // ease to the sequence's own timeline.
            if (tweener != null) tweener.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween
        {
            t.autoKill = autoKill;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Add(s.duration, t, null);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.Add(s.duration, null, callback);
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            return s.Add(atPosition, null, callback);
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t.killed) return;
            t.MoveTo(0, false);
            t.isPlaying = false;
            if (includeDelay) t.delayElapsed = 0;
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t.killed) return;
            t.MoveTo(to, false);
            t.isPlaying = andPlay && !t.isComplete;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.isPlaying && !t.killed;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (includeLoops && t.loops >= 0)
                return t.FullDuration > 0 ? t.position / t.FullDuration : (t.isComplete ? 1 : 0);
            if (t.duration <= 0) return t.isComplete ? 1 : 0;
            return (t.position - t.LoopOf(t.position) * t.duration) / t.duration;
        }
    }
}
