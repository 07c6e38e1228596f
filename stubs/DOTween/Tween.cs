// Working replacement of the DOTween library: tweens, tweeners and sequences, moved over time with easing, delays, loops and From.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object target;
        public TweenCallback onComplete;

        internal bool active = true, isPlaying = true, autoKill, startupDone, isComplete;
        internal Ease easeType;
        internal AnimationCurve easeCurve;
        internal float delay, elapsedDelay, position, duration;
        internal int loops = 1, loopIndex;
        internal LoopType loopType;
        internal bool isRelative, isSpeedBased, isIndependentUpdate;
        internal Sequence sequenceParent;

        internal virtual void ApplyDefaults()
        {
            autoKill = DOTween.defaultAutoKill;
            easeType = DOTween.defaultEaseType;
        }

        /// <summary>Total length after the delay; infinite with loops -1.</summary>
        internal float FullDuration => duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);

        internal virtual void Startup() { }
        /// <summary>Puts the tween at time t (0..duration, already mirrored for yoyo) of the given loop.</summary>
        internal abstract void ApplyLoopTime(float t, int loop, bool callbacks);
        internal virtual void OnLoopStarted(int loop) { }

        internal bool TargetDestroyed() => target is UnityEngine.Object o && o == null;

        /// <summary>Advances a root tween by dt seconds: delay first, then the timeline.</summary>
        internal void Advance(float dt)
        {
            dt *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            GotoPos(position + dt, true);
            if (isComplete && sequenceParent == null)
            {
                isPlaying = false;
                if (autoKill) DoKill(false);
            }
        }

        /// <summary>Moves to position p (seconds after the delay) over all loops; fires the callbacks when asked.</summary>
        internal void GotoPos(float p, bool callbacks)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            float full = FullDuration;
            bool atEnd = p >= full;
            p = atEnd ? full : Math.Max(0f, p);
            position = p;

            int loop; float t;
            if (duration <= 0f) { loop = 0; t = duration; }
            else if (atEnd) { loop = Math.Max(loops, 1) - 1; t = duration; }
            else { loop = (int)(p / duration); t = p - loop * duration; }

            if (loop != loopIndex)
            {
                if (loop > loopIndex)
                {
                    // Finish the loop that was running before starting the new one.
                    ApplyLoopTime(LoopEnd(loopIndex), loopIndex, callbacks);
                }
                loopIndex = loop;
                OnLoopStarted(loop);
            }
            ApplyLoopTime(Mirrored(loop) ? duration - t : t, loop, callbacks);

            if (atEnd && !isComplete)
            {
                isComplete = true;
                if (callbacks || sequenceParent == null) onComplete?.Invoke();
            }
            else if (!atEnd) isComplete = false;
        }

        internal bool Mirrored(int loop) => loopType == LoopType.Yoyo && loop % 2 == 1;
        float LoopEnd(int loop) => Mirrored(loop) ? 0f : duration;

        internal float Eased(float t) => duration <= 0f ? 1f : EaseManager.Evaluate(easeType, easeCurve, t / duration);

        internal void DoRewind(bool includeDelay)
        {
            if (startupDone)
            {
                loopIndex = 0;
                OnLoopStarted(0);
                GotoPos(0f, false);
            }
            position = 0f;
            isComplete = false;
            if (includeDelay) elapsedDelay = 0f;
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!active || isComplete || loops < 0) return;
            GotoPos(FullDuration, withCallbacks);
            isPlaying = false;
            if (sequenceParent == null && autoKill) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete) DoComplete(false);
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            OnKilled();
        }

        internal virtual void OnKilled() { }
    }

    public abstract class Tweener : Tween
    {
        internal float speedOrDuration;
        internal abstract float Distance();
        internal override void Startup()
        {
            if (isSpeedBased) duration = speedOrDuration <= 0f ? 0f : Distance() / speedOrDuration;
        }
    }

    /// <summary>Value plugin: how a value type interpolates, adds (relative) and measures distance (speed-based).</summary>
    internal sealed class Plugin<T>
    {
        internal Func<T, T, float, T> lerp;
        internal Func<T, T, T> add;
        internal Func<T, T, float> distance;
    }

    internal static class Plugins
    {
        internal static readonly Plugin<float> Float = new Plugin<float> { lerp = (a, b, t) => a + (b - a) * t, add = (a, b) => a + b, distance = (a, b) => Math.Abs(b - a) };
        internal static readonly Plugin<int> Int = new Plugin<int> { lerp = (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), add = (a, b) => a + b, distance = (a, b) => Math.Abs(b - a) };
        internal static readonly Plugin<Vector2> Vector2 = new Plugin<Vector2> { lerp = UnityEngine.Vector2.LerpUnclamped, add = (a, b) => a + b, distance = UnityEngine.Vector2.Distance };
        internal static readonly Plugin<Vector3> Vector3 = new Plugin<Vector3> { lerp = UnityEngine.Vector3.LerpUnclamped, add = (a, b) => a + b, distance = UnityEngine.Vector3.Distance };
        internal static readonly Plugin<Quaternion> Quaternion = new Plugin<Quaternion> { lerp = UnityEngine.Quaternion.SlerpUnclamped, add = (a, b) => a * b, distance = UnityEngine.Quaternion.Angle };
    }

    /// <summary>A tweener of one value of type T through a getter and a setter.</summary>
    public class TweenerCore<T> : Tweener
    {
        public DOGetter<T> getter;
        public DOSetter<T> setter;
        public T startValue, endValue;
        readonly T endInput;
        /// <summary>
        /// The library's TweenerCore takes three type parameters and plugin options. Here there is
        /// one type parameter, and a fixed Plugin supplies the lerp, add and distance.
        /// </summary>
        readonly Plugin<T> plugin;
        bool fromSet, endFixed;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Plugin<T> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            endInput = endValue;
            this.endValue = endValue;
            this.duration = duration;
            speedOrDuration = duration;
            this.plugin = plugin;
        }

        internal override void Startup()
        {
            if (!fromSet) startValue = getter();
            if (!endFixed) endValue = isRelative ? plugin.add(startValue, endInput) : endInput;
            base.Startup();
        }

        internal override float Distance() => plugin.distance(startValue, endValue);

        internal override void ApplyLoopTime(float t, int loop, bool callbacks) => setter(plugin.lerp(startValue, endValue, Eased(t)));

        /// <summary>From(): the given end value becomes the start and the current value the end.</summary>
        internal void SetFrom(bool relative)
        {
            T current = getter();
            startValue = relative ? plugin.add(current, endInput) : endInput;
            endValue = current;
            fromSet = endFixed = true;
            setter(startValue);
        }

        /// <summary>From(fromValue): starts from the given value and goes to the end value.</summary>
        public TweenerCore<T> From(T fromValue, bool setImmediately = true, bool isRelative = false)
        {
            startValue = isRelative ? plugin.add(getter(), fromValue) : fromValue;
            fromSet = true;
            if (setImmediately) setter(startValue);
            return this;
        }
    }

    /// <summary>The shake tweener: the local position follows random points around its start and comes back to it.</summary>
    internal sealed class ShakeTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3 strength;
        readonly int vibrato;
        readonly float randomness;
        readonly bool snapping, fadeOut;
        readonly ShakeRandomnessMode mode;
        Vector3 origin;
        Vector3[] points;

        internal ShakeTweener(Transform transform, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut, ShakeRandomnessMode mode)
        {
            this.transform = transform;
            target = transform;
            this.duration = speedOrDuration = duration;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.snapping = snapping;
            this.fadeOut = fadeOut;
            this.mode = mode;
        }

        internal override void ApplyDefaults() { base.ApplyDefaults(); easeType = Ease.Linear; }
        internal override float Distance() => strength.magnitude;

        internal override void Startup()
        {
            base.Startup();
            origin = transform.localPosition;
            int n = Math.Max(2, (int)(vibrato * duration));
            points = new Vector3[n];
            // The points come from a time-seeded System.Random, not from UnityEngine.Random as in
            // the library. Because of this, UnityEngine.Random.InitState does not make the shake
            // repeatable here.
            var rnd = new System.Random();
            float angle = (float)(rnd.NextDouble() * 360.0);
            for (int i = 0; i < n - 1; i++)
            {
                float decay = fadeOut ? 1f - (float)i / (n - 1) : 1f;
                float spread = mode == ShakeRandomnessMode.Harmonic ? randomness * 0.5f : randomness;
                angle += 180f + (float)(rnd.NextDouble() * 2.0 - 1.0) * spread;
                float rad = angle * Mathf.Deg2Rad;
                var dir = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), (float)(rnd.NextDouble() * 2.0 - 1.0));
                points[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * decay;
            }
            points[n - 1] = Vector3.zero;
        }

        internal override void ApplyLoopTime(float t, int loop, bool callbacks)
        {
            float f = Mathf.Clamp01(Eased(t)) * points.Length;
            int i = Math.Min((int)f, points.Length - 1);
            Vector3 from = i == 0 ? Vector3.zero : points[i - 1];
            Vector3 p = origin + Vector3.LerpUnclamped(from, points[i], f - i);
            if (snapping) p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
            transform.localPosition = p;
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
            public float Start => at + (tween != null ? tween.delay : 0f);
        }

        readonly List<Item> items = new List<Item>();
        float lastAt;

        internal override void ApplyDefaults() { base.ApplyDefaults(); easeType = Ease.Linear; }

        internal Sequence Add(float at, Tween t, bool append)
        {
            if (t == null || t.sequenceParent != null || !t.active) return this;
            TweenManager.Remove(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { at = at, tween = t });
            lastAt = at;
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
            return this;
        }

        internal Sequence AddCallback(float at, TweenCallback cb)
        {
            items.Add(new Item { at = at, callback = cb });
            lastAt = at;
            duration = Math.Max(duration, at);
            return this;
        }

        internal Sequence DoAppend(Tween t) => Add(duration, t, true);
        internal Sequence DoJoin(Tween t) => Add(lastAt, t, false);
        internal Sequence DoAppendInterval(float interval) { lastAt = duration; duration += interval; return this; }
        internal Sequence DoPrependInterval(float interval)
        {
            foreach (var it in items) it.at += interval;
            lastAt += interval;
            duration += interval;
            return this;
        }

        internal override void OnLoopStarted(int loop)
        {
            if (!Mirrored(loop)) foreach (var it in items) it.fired = false;
        }

        internal override void ApplyLoopTime(float t, int loop, bool callbacks)
        {
            float time = duration <= 0f ? 0f : duration * Eased(t);
            // Nested tweens not reached yet go back to their start, latest first, so the earliest wins.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var it = items[i];
                if (it.tween != null && it.tween.startupDone && time < it.Start) it.tween.GotoPos(0f, false);
            }
            foreach (var it in items)
            {
                if (time < it.Start) continue;
                if (it.tween != null)
                {
                    if (it.tween.active) it.tween.GotoPos(Math.Min(time - it.Start, it.tween.FullDuration), callbacks);
                }
                else if (!it.fired && callbacks)
                {
                    it.fired = true;
                    it.callback?.Invoke();
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (var it in items)
                if (it.tween != null && it.tween.active)
                {
                    it.tween.active = false;
                    it.tween.OnKilled();
                }
        }
    }
}
