// Working replacement of the Unity engine API (math): Gradient with colour and alpha keys; Evaluate blends or steps as Unity does.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable, JsonObject(MemberSerialization.Fields)]
    public class Gradient : IEquatable<Gradient>
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            int nc = colorKeys == null ? 0 : colorKeys.Length;
            int na = alphaKeys == null ? 0 : alphaKeys.Length;
            float[] ct = new float[nc], at = new float[na];
            for (int i = 0; i < nc; i++) ct[i] = colorKeys[i].time;
            for (int i = 0; i < na; i++) at[i] = alphaKeys[i].time;
            int[] co = Order(ct), ao = Order(at);

            Color c = Color.white;
            if (nc > 0)
            {
                int lo, hi;
                float f = Locate(ct, co, time, out lo, out hi);
                c = mode == GradientMode.Fixed ? colorKeys[hi].color : Color.LerpUnclamped(colorKeys[lo].color, colorKeys[hi].color, f);
            }
            float a = 1f;
            if (na > 0)
            {
                int lo, hi;
                float f = Locate(at, ao, time, out lo, out hi);
                a = mode == GradientMode.Fixed ? alphaKeys[hi].alpha : Mathf.LerpUnclamped(alphaKeys[lo].alpha, alphaKeys[hi].alpha, f);
            }
            return new Color(c.r, c.g, c.b, a);
        }

        // Key indices sorted by time, stable (keys may be given in any order, as Unity sorts them).
        static int[] Order(float[] times)
        {
            int[] order = new int[times.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            for (int i = 1; i < order.Length; i++)
            {
                int k = order[i], j = i - 1;
                while (j >= 0 && times[order[j]] > times[k])
                {
                    order[j + 1] = order[j];
                    j--;
                }
                order[j + 1] = k;
            }
            return order;
        }

        // The keys around 'time' (lo before, hi at or after; both the end key outside the range) and the blend factor.
        static float Locate(float[] times, int[] order, float time, out int lo, out int hi)
        {
            int n = order.Length;
            if (time <= times[order[0]]) { lo = hi = order[0]; return 0f; }
            if (time >= times[order[n - 1]]) { lo = hi = order[n - 1]; return 0f; }
            int i = 1;
            while (times[order[i]] < time) i++;
            lo = order[i - 1];
            hi = order[i];
            float span = times[hi] - times[lo];
            return span > 0f ? (time - times[lo]) / span : 1f;
        }

        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (mode != other.mode) return false;
            return SameKeys(colorKeys, other.colorKeys) && SameKeys(alphaKeys, other.alphaKeys);
        }

        static bool SameKeys<T>(T[] a, T[] b)
        {
            if (a == null || b == null) return a == b;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (!a[i].Equals(b[i])) return false;
            return true;
        }

        public override bool Equals(object o) { return Equals(o as Gradient); }
        public override int GetHashCode() { return mode.GetHashCode(); }
    }
}
