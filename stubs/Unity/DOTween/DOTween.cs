// Stands in for DOTween (DG.Tweening): the tween engine, driven by the stand-in's frames (Host.OnFrame),
// with tweens, sequences, easing, delays, loops and Kill/IsTweening by target and id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only six ease types, while DOTween defines many more (sine, cubic, back, elastic,
    /// bounce and others), so those cannot be named here.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InExpo, OutExpo }

    /// <summary>
    /// Lacks DOTween's Incremental loop type, so only Restart and Yoyo loops can be asked for.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Host.OnFrame += Update;
            Host.OnReset += Clear;
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var t in active.ToArray())
            {
                if (!t.killed && Matches(t, targetOrId))
                {
                    if (complete) t.Complete();
                    t.Kill();
                    count++;
                }
            }
            return count;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var t in active)
            {
                if (!t.killed && Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.isPlaying)) return true;
            }
            return false;
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return targetOrId != null && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId));
        }

        internal static T Register<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in active.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object target && target == null)
                {
                    // The target was destroyed: the tween dies quietly.
                    t.Kill();
                    continue;
                }
                if (t.isPlaying && !t.isComplete) t.Step(dt);
                if (t.isComplete && t.autoKill && !t.killed) t.Kill();
            }
        }

        static void Clear()
        {
            foreach (var t in active) t.killed = true;
            active.Clear();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                default: return -t * (t - 2); // OutQuad, DOTween's default ease
            }
        }
    }

    public abstract class Tween
    {
        public object id;
        internal object target;
        internal float duration, delay, delayElapsed, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, isPlaying = true, isComplete, killed;
        internal TweenCallback onUpdate, onComplete;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal int LoopOf(float p)
        {
            if (duration <= 0) return 0;
            int loop = (int)(p / duration);
            return loops >= 0 && loop >= loops ? loops - 1 : loop;
        }

        // Position inside the current loop, mirrored on the way back of a yoyo.
        float LocalOf(float p, int loop)
        {
            float local = Math.Min(p - loop * duration, duration);
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local;
        }

        float LoopStart(int loop) { return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration : 0; }

        internal void Step(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            MoveTo(position + dt, true);
        }

        // Sends the tween to a position on its timeline (loops included, delay excluded). Only frame
        // updates fire the callbacks placed in sequences; reaching the end completes the tween.
        internal void MoveTo(float to, bool update)
        {
            to = Math.Clamp(to, 0, FullDuration);
            float from = position;
            int fromLoop = LoopOf(from), toLoop = LoopOf(to);
            position = to;
            if (update && toLoop > fromLoop)
            {
                Apply(LocalOf(from, fromLoop), LocalOf((fromLoop + 1) * duration, fromLoop), true, from <= 0);
                for (int loop = fromLoop + 1; loop < toLoop && !killed; loop++)
                    Apply(LoopStart(loop), LocalOf((loop + 1) * duration, loop), true, true);
                if (!killed) Apply(LoopStart(toLoop), LocalOf(to, toLoop), true, true);
            }
            else
            {
                Apply(LocalOf(from, fromLoop), LocalOf(to, toLoop), update, update && from <= 0);
            }
            if (killed) return;
            if (onUpdate != null) onUpdate();
            if (to >= FullDuration)
            {
                if (!isComplete)
                {
                    isComplete = true;
                    isPlaying = false;
                    if (onComplete != null) onComplete();
                }
            }
            else isComplete = false;
        }

        // Moves the values of one loop from one local position to another.
        internal abstract void Apply(float from, float to, bool update, bool fresh);

        internal void Complete()
        {
            if (!killed && loops >= 0) MoveTo(FullDuration, false);
        }

        internal void Kill()
        {
            killed = true;
            isPlaying = false;
            DOTween.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        Action begin;
        Action<float> set;
        bool started;
        internal Ease ease = Ease.OutQuad;

        // A tween from the value the getter gives when it starts to the end value.
        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var t = new Tweener { target = target, duration = duration };
            t.begin = () => start = getter();
            t.set = e => setter(lerp(start, end, e));
            return DOTween.Register(t);
        }

        internal override void Apply(float from, float to, bool update, bool fresh)
        {
            if (this.target is UnityEngine.Object target && target == null) return;
            if (!started)
            {
                if (!update && position <= 0) return;
                started = true;
                begin();
            }
            set(DOTween.Evaluate(ease, duration > 0 ? to / duration : 1));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Item> items = new List<Item>();

        struct Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                duration = Math.Max(duration, at + tween.FullDuration);
            }
            else duration = Math.Max(duration, at);
            items.Add(new Item { at = at, tween = tween, callback = callback });
            return this;
        }

        internal override void Apply(float from, float to, bool update, bool fresh)
        {
            bool forward = to >= from;
            float lo = Math.Min(from, to), hi = Math.Max(from, to);
            for (int i = 0; i < items.Count && !killed; i++)
            {
                var item = items[forward ? i : items.Count - 1 - i];
                if (item.tween != null)
                {
                    if (item.at <= hi && item.at + item.tween.FullDuration >= lo) item.tween.MoveTo(to - item.at, update);
                }
                else if (update && forward && (item.at > from || fresh && item.at == from) && item.at <= to)
                {
                    item.callback();
                }
            }
        }
    }
}
