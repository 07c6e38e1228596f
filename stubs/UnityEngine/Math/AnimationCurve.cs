// Working replacement of the Unity engine API (math): AnimationCurve, Keyframe and WrapMode; Evaluate is Unity's cubic Hermite between keys.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone(); SortKeys(); }

        public int length { get { return keys == null ? 0 : keys.Length; } }
        public Keyframe this[int index] { get { return keys[index]; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public float Evaluate(float time)
        {
            int n = length;
            if (n == 0) return 0f;
            SortKeys();
            if (n == 1) return keys[0].value;
            float start = keys[0].time, end = keys[n - 1].time, span = end - start;
            if (time < start || time > end)
            {
                WrapMode mode = time < start ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop && span > 0f) time = start + Mathf.Repeat(time - start, span);
                else if (mode == WrapMode.PingPong && span > 0f) time = start + Mathf.PingPong(time - start, span);
                else return time < start ? keys[0].value : keys[n - 1].value;
            }
            int i = 0;
            while (i < n - 2 && time >= keys[i + 1].time) i++;
            return Hermite(keys[i], keys[i + 1], time);
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }

        // Stable insertion sort by time (key arrays are short).
        void SortKeys()
        {
            if (keys == null) return;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe k = keys[i];
                int j = i - 1;
                while (j >= 0 && keys[j].time > k.time)
                {
                    keys[j + 1] = keys[j];
                    j--;
                }
                keys[j + 1] = k;
            }
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (preWrapMode != other.preWrapMode || postWrapMode != other.postWrapMode || length != other.length) return false;
            for (int i = 0; i < length; i++) if (!keys[i].Equals(other.keys[i])) return false;
            return true;
        }

        public override bool Equals(object o) { return Equals(o as AnimationCurve); }
        public override int GetHashCode() { return length.GetHashCode() ^ preWrapMode.GetHashCode() ^ (postWrapMode.GetHashCode() << 2); }
    }
}
