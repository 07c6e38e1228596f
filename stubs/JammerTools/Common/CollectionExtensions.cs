// Working replacement of the JammerTools library (JammerTools.Common collection extensions): pick by score, shuffle with UnityEngine.Random.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JammerTools.Common
{
    public static class CollectionExtensions
    {
        // The element with the highest score (first one on ties). Empty: throws, or gives default(T)
        // when defaultIfEmpty is true.
        public static T WithMaxValue<T>(this IEnumerable<T> source, Func<T, float> selector, bool defaultIfEmpty = false)
        {
            return Best(source, selector, defaultIfEmpty, 1f);
        }

        public static T WithMinValue<T>(this IEnumerable<T> source, Func<T, float> selector, bool defaultIfEmpty = false)
        {
            return Best(source, selector, defaultIfEmpty, -1f);
        }

        private static T Best<T>(IEnumerable<T> source, Func<T, float> selector, bool defaultIfEmpty, float sign)
        {
            bool any = false;
            T best = default;
            float bestScore = 0f;
            foreach (var item in source)
            {
                float score = sign * selector(item);
                if (!any || score > bestScore)
                {
                    any = true;
                    best = item;
                    bestScore = score;
                }
            }
            if (!any && !defaultIfEmpty) throw new InvalidOperationException("Sequence contains no elements");
            return best;
        }

        // A shuffled copy (Fisher-Yates on UnityEngine.Random); the source array is left as it is.
        public static T[] Shuffled<T>(this T[] source)
        {
            var copy = (T[])source.Clone();
            for (int i = copy.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                var tmp = copy[i];
                copy[i] = copy[j];
                copy[j] = tmp;
            }
            return copy;
        }
    }
}
