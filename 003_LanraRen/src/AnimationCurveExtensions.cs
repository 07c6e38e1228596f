using System.Collections.Generic;
using UnityEngine;

namespace LanraRen
{
    /// <summary>
    /// In the root namespace so every LanraRen.* file sees them without a using.
    /// </summary>
    public static class AnimationCurveExtensions
    {
        /// <summary>
        /// The slope of the curve over its time range, sampled at samples + 1 evenly spaced times.
        /// For a position curve from 0 to 1 over 0 to 1 this is a speed factor averaging 1. The
        /// slope at each time is measured across a window of smoothing times the time range (at
        /// least one sample step), so small bumps in the curve do not spike the result.
        /// </summary>
        public static AnimationCurve Derivative(this AnimationCurve curve, int samples = 100, float smoothing = 0f)
        {
            samples = Mathf.Max(1, samples);
            GetTimeRange(curve, out float start, out float end);
            float range = end - start;
            if (range <= 0f)
                return AnimationCurve.Constant(start, end, 0f);

            float step = range / samples;
            float halfWindow = Mathf.Max(step, smoothing * range) * 0.5f;

            var keys = new Keyframe[samples + 1];
            for (int i = 0; i <= samples; i++)
            {
                float t = start + step * i;
                float from = Mathf.Max(start, t - halfWindow);
                float to = Mathf.Min(end, t + halfWindow);
                keys[i] = new Keyframe(t, (curve.Evaluate(to) - curve.Evaluate(from)) / (to - from));
            }

            // Straight lines between the samples.
            for (int i = 0; i < keys.Length; i++)
            {
                float inSlope = i > 0 ? (keys[i].value - keys[i - 1].value) / step : 0f;
                float outSlope = i < keys.Length - 1 ? (keys[i + 1].value - keys[i].value) / step : 0f;
                keys[i].inTangent = i > 0 ? inSlope : outSlope;
                keys[i].outTangent = i < keys.Length - 1 ? outSlope : inSlope;
            }

            return new AnimationCurve(keys);
        }

        /// <summary>
        /// The curve's values at count evenly spaced times from its first to its last key; a single
        /// value is taken at the first key.
        /// </summary>
        public static IEnumerable<float> ScalePattern(this AnimationCurve curve, int count)
        {
            GetTimeRange(curve, out float start, out float end);
            for (int i = 0; i < count; i++)
            {
                float t = count > 1 ? Mathf.Lerp(start, end, (float) i / (count - 1)) : start;
                yield return curve.Evaluate(t);
            }
        }

        private static void GetTimeRange(AnimationCurve curve, out float start, out float end)
        {
            if (curve.length == 0)
            {
                start = 0f;
                end = 1f;
                return;
            }

            start = curve[0].time;
            end = curve[curve.length - 1].time;
        }
    }
}
