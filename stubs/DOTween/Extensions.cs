// Working replacement of the DOTween library: the settings (SetEase, SetLoops, OnComplete ...), Sequence building and control (Kill, Complete, Restart ...) extension methods.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.startupDone && t.sequenceParent != null) return t;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) { t.easeType = ease; t.easeCurve = null; } return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { if (t != null) { t.easeType = Ease.INTERNAL_Custom; t.easeCurve = animCurve; } return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.startupDone) t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.startupDone && !(t is Sequence)) t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null && !t.startupDone) t.isSpeedBased = isSpeedBased; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => SetUpdate(t, UpdateType.Normal, isIndependentUpdate);
        /// <summary>
        /// The updateType argument is ignored here: every tween moves on the per-frame update,
        /// whereas the library moves an UpdateType.Fixed tween in FixedUpdate.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        /// <summary>From(): the given end value is where the tween starts, the current value where it ends.</summary>
        public static T From<T>(this T t) where T : Tweener => From(t, false);
        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (t == null || t.startupDone) return t;
            switch (t)
            {
                case TweenerCore<float> f: f.SetFrom(isRelative); break;
                case TweenerCore<int> i: i.SetFrom(isRelative); break;
                case TweenerCore<Vector2> v2: v2.SetFrom(isRelative); break;
                case TweenerCore<Vector3> v3: v3.SetFrom(isRelative); break;
                case TweenerCore<Quaternion> q: q.SetFrom(isRelative); break;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s?.DoAppend(t);
        public static Sequence Join(this Sequence s, Tween t) => s?.DoJoin(t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s?.Add(atPosition, t, false);
        public static Sequence AppendInterval(this Sequence s, float interval) => s?.DoAppendInterval(interval);
        public static Sequence PrependInterval(this Sequence s, float interval) => s?.DoPrependInterval(interval);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s?.AddCallback(s.duration, callback);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s?.AddCallback(atPosition, callback);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static void Complete(this Tween t) => Complete(t, false);
        /// <summary>Jumps to the end and fires OnComplete; a Sequence's inner callbacks only with withCallbacks.</summary>
        public static void Complete(this Tween t, bool withCallbacks) => t?.DoComplete(withCallbacks);
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
        public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0f : includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * System.Math.Max(t.loops, 1)) : t.duration;

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.DoRewind(includeDelay);
            t.isPlaying = true;
        }

        /// <summary>A yield instruction the coroutine waits on until the tween is complete or killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForCompletionInstruction(t);

        sealed class WaitForCompletionInstruction : CustomYieldInstruction
        {
            readonly Tween t;
            internal WaitForCompletionInstruction(Tween t) { this.t = t; }
            public override bool keepWaiting => t != null && t.active && !t.isComplete;
        }
    }
}
