// Working replacement of the DOTween library: enums, delegates, DOTween entry points and the manager that advances tweens on the engine frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// The library's Ease enum also has Flash, InFlash, OutFlash and InOutFlash, which this stub
    /// lacks.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, INTERNAL_Zero, INTERNAL_Custom
    }

    /// <summary>
    /// The library's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// The library also has the Late and Manual update types. This stub has neither, and SetUpdate
    /// ignores whatever type it is given.
    /// </summary>
    public enum UpdateType { Normal, Fixed }
    public enum ShakeRandomnessMode { Full, Harmonic }

    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        public static Sequence Sequence() => TweenManager.Register(new Sequence());

        /// <summary>
        /// To overloads exist here only for float, int, Vector2, Vector3 and Quaternion. The
        /// library also tweens other types, such as Color, Vector4, Rect and string.
        /// </summary>
        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            TweenManager.Register(new TweenerCore<float>(getter, setter, endValue, duration, Plugins.Float));
        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            TweenManager.Register(new TweenerCore<int>(getter, setter, endValue, duration, Plugins.Int));
        public static TweenerCore<Vector2> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            TweenManager.Register(new TweenerCore<Vector2>(getter, setter, endValue, duration, Plugins.Vector2));
        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenManager.Register(new TweenerCore<Vector3>(getter, setter, endValue, duration, Plugins.Vector3));
        public static TweenerCore<Quaternion> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration) =>
            TweenManager.Register(new TweenerCore<Quaternion>(getter, setter, endValue, duration, Plugins.Quaternion));

        /// <summary>Tweens only the alpha of a color (what the DOFade shortcuts use).</summary>
        public static TweenerCore<float> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
    }

    /// <summary>Keeps the root tweens and advances them once a frame, before Update.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> roots = new List<Tween>();

        static TweenManager()
        {
            Engine.FrameStarted += Update;
            Engine.Resetting += () =>
            {
                foreach (var t in roots) t.active = t.isPlaying = false;
                roots.Clear();
            };
        }

        internal static T Register<T>(T t) where T : Tween
        {
            t.ApplyDefaults();
            roots.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => roots.Remove(t);
        internal static List<Tween> Roots() => new List<Tween>(roots);

        static void Update()
        {
            foreach (var t in Roots())
            {
                if (!t.active || t.sequenceParent != null) continue;
                if (t.TargetDestroyed()) { t.DoKill(false); continue; }
                if (!t.isPlaying) continue;
                float dt = (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * DOTween.timeScale;
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    // Safe mode, as the library's: a failing tween is logged and killed, the loop goes on.
                    Debug.LogException(e);
                    t.DoKill(false);
                }
            }
        }
    }

    /// <summary>Easing equations over t in [0, 1].</summary>
    internal static class EaseManager
    {
        /// <summary>
        /// The back overshoot and the elastic period of 0.3 are fixed here, while the library lets
        /// SetEase overloads set them for each tween.
        /// </summary>
        const float Pi = Mathf.PI, HalfPi = Mathf.PI / 2f, Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * HalfPi);
                case Ease.OutSine: return Mathf.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Pi * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: { float u = t - 1f; return 1f + u * u * u * u * u; }
                case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: { float u = t - 1f; return Mathf.Sqrt(1f - u * u); }
                case Ease.InOutCirc:
                    return t < 0.5f ? 0.5f * (1f - Mathf.Sqrt(1f - 4f * t * t)) : 0.5f * (Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
                case Ease.InElastic: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Pi / 0.3f);
                case Ease.OutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Pi / 0.3f) + 1f;
                case Ease.InOutElastic: return t < 0.5f ? 0.5f * Evaluate(Ease.InElastic, null, 2f * t) : 0.5f + 0.5f * Evaluate(Ease.OutElastic, null, 2f * t - 1f);
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f; }
                case Ease.InOutBack: return t < 0.5f ? 0.5f * Evaluate(Ease.InBack, null, 2f * t) : 0.5f + 0.5f * Evaluate(Ease.OutBack, null, 2f * t - 1f);
                case Ease.InBounce: return 1f - Evaluate(Ease.OutBounce, null, 1f - t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * Evaluate(Ease.InBounce, null, 2f * t) : 0.5f + 0.5f * Evaluate(Ease.OutBounce, null, 2f * t - 1f);
                case Ease.INTERNAL_Zero: return 1f;
                default: return t; // Linear
            }
        }
    }
}
