// Stand-in for DOTween's core (DG.Tweening): Tween, its options, the eases and the DOTween manager, advanced by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    // The eased families follow Linear in groups of In, Out, InOut (EaseValue relies on this order).
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash
    }

    public abstract class Tween
    {
        public object id, target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, speedBased, from, autoKill = true, active = true, playing = true, started, backwards, complete;
        internal double elapsed, delayLeft;
        internal TweenCallback onComplete;

        protected Tween(float duration)
        {
            this.duration = duration;
            DOTween.tweens.Add(this);
        }

        // Reads the start value, makes relative/speed-based settings concrete.
        internal abstract void Startup();
        // Sets the target to the eased position (loop index + eased fraction for Incremental).
        internal abstract void SetPosition(float p);

        double Total => loops < 0 ? double.MaxValue : loops * (double)duration;

        internal void Apply()
        {
            int n = loops < 0 ? 0 : loops - 1;
            float f = 1;
            if (duration > 0 && elapsed < Total)
            {
                n = (int)(elapsed / duration);
                f = (float)(elapsed / duration - n);
            }
            float e = EaseValue(ease, loopType == LoopType.Yoyo && n % 2 == 1 ? 1 - f : f);
            SetPosition(loopType == LoopType.Incremental ? n + e : e);
        }

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                Kill();
                return;
            }
            if (!playing)
                return;
            if (!backwards && delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0)
                    return;
                dt = (float)-delayLeft;
                delayLeft = 0;
            }
            Startup();
            elapsed = backwards ? Math.Max(0, elapsed - dt) : Math.Min(Total, elapsed + dt);
            Apply();
            if (backwards ? elapsed <= 0 : elapsed >= Total)
            {
                playing = false;
                if (!backwards && !complete)
                    Finish();
            }
        }

        void Finish()
        {
            complete = true;
            onComplete?.Invoke();
            if (autoKill)
                Kill();
        }

        public bool IsActive() { return active; }
        public void Pause() { playing = false; }
        public void Play() { playing = active; }
        public void PlayBackwards() { backwards = true; complete = false; playing = active; }

        public void Restart() { Reset(true); }
        public void Rewind() { Reset(false); }

        // Back to the start, playing again or not.
        void Reset(bool play)
        {
            if (!active)
                return;
            Startup();
            elapsed = 0;
            delayLeft = delay;
            backwards = complete = false;
            playing = play;
            Apply();
        }

        public void Complete()
        {
            if (!active || complete || loops < 0)
                return;
            Startup();
            elapsed = Total;
            playing = false;
            Apply();
            Finish();
        }

        public void Kill(bool complete = false)
        {
            if (complete)
                Complete();
            if (!active)
                return;
            active = playing = false;
            DOTween.tweens.Remove(this);
        }

        // Waits in a coroutine until the tween completes or is killed.
        public CustomYieldInstruction WaitForCompletion() { return new WaitTween(this); }

        sealed class WaitTween : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitTween(Tween t) { this.t = t; }
            public override bool keepWaiting => t.active && !t.complete;
        }

        internal static float EaseValue(Ease e, float t)
        {
            if (e == Ease.Unset)
                e = Ease.OutQuad;
            // Flash is eased as Linear in this stub, whereas DOTween's Flash ease makes the value
            // flash back and forth while it runs.
            if (e == Ease.Linear || e == Ease.Flash || t <= 0 || t >= 1)
                return t;
            int family = (e - Ease.InSine) / 3, kind = (e - Ease.InSine) % 3;
            if (kind == 0)
                return In(family, t);
            if (kind == 1)
                return 1 - In(family, 1 - t);
            return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
        }

        // The "In" curve of each family: Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce.
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 5: return (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1 - (float)Math.Sqrt(1 - t * t);
                case 7: return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                case 9:
                    float u = 1 - t;
                    float b = u < 1 / 2.75f ? 7.5625f * u * u
                        : u < 2 / 2.75f ? 7.5625f * (u -= 1.5f / 2.75f) * u + 0.75f
                        : u < 2.5f / 2.75f ? 7.5625f * (u -= 2.25f / 2.75f) * u + 0.9375f
                        : 7.5625f * (u -= 2.625f / 2.75f) * u + 0.984375f;
                    return 1 - b;
                default: return (float)Math.Pow(t, family + 1);
            }
        }
    }

    // A tween of one value between a start read from its getter and an end value.
    internal sealed class ValueTween<T> : Tween
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly Func<T, T, float> distance;
        internal Func<T, T, T> shortest;
        internal T start, end;

        internal ValueTween(DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance) : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.lerp = lerp;
            this.add = add;
            this.distance = distance;
        }

        internal override void Startup()
        {
            if (started)
                return;
            started = true;
            start = getter();
            if (relative)
                end = add(start, end);
            else if (shortest != null)
                end = shortest(start, end);
            if (speedBased && distance != null)
                duration = duration > 0 ? distance(start, end) / duration : 0;
            if (from)
            {
                (start, end) = (end, start);
                setter(start);
            }
        }

        internal override void SetPosition(float p) { setter(lerp(start, end, p)); }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only the plain SetEase exists in this stub, so Back and Elastic keep the fixed curves in
        /// In; DOTween also has overloads that take an overshoot, or an amplitude and period, for
        /// those eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; t.delayLeft = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // Starts from the end value (set at once) and goes back to the current one. Settings made after From are not read.
        public static T From<T>(this T t) where T : Tween
        {
            t.from = true;
            t.Startup();
            return t;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            Host.AfterUpdate += () =>
            {
                // As the engine's tween loop does: a getter, setter or callback that throws is
                // logged, its tween dropped, and the frame goes on.
                foreach (var t in tweens.ToArray())
                    if (t.active)
                    {
                        try { t.Step(Time.deltaTime); }
                        catch (Exception e) { Host.Report(e); t.Kill(); }
                    }
            };
            Host.OnReset += () =>
            {
                foreach (var t in tweens)
                    t.active = t.playing = false;
                tweens.Clear();
            };
        }

        internal static ValueTween<float> Float(DOGetter<float> g, DOSetter<float> s, float end, float d)
        {
            return new ValueTween<float>(g, s, end, d, (a, b, p) => a + (b - a) * p, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        internal static ValueTween<Vector3> Vector(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d)
        {
            return new ValueTween<Vector3>(g, s, end, d, (a, b, p) => a + (b - a) * p, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(getter, setter, endValue, duration);
        }

        public static Tween To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTween<Color>(getter, setter, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a), null);
        }

        // Kills the tweens whose id or target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            return n;
        }

        // The active tweens with this id, or null when there are none.
        public static List<Tween> TweensById(object id)
        {
            var list = tweens.FindAll(t => t.active && Equals(t.id, id));
            return list.Count > 0 ? list : null;
        }
    }
}
