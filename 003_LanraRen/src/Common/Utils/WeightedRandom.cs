using System;
using System.Linq;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Picks items with a chance relative to their weight, e.g. weights 1 and 3 give 25% and 75%.
    /// Draws use UnityEngine.Random.
    /// </summary>
    public class WeightedRandom<T> {
        private readonly T[] items;
        private readonly float[] weights;
        private readonly float totalWeight;

        public WeightedRandom(T[] items, float[] weights) {
            if (items.Length != weights.Length)
                throw new ArgumentException($"{items.Length} items but {weights.Length} weights");

            this.items = items;
            this.weights = weights;
            totalWeight = weights.Sum();
        }

        /// <summary>
        /// With no items or no positive weight, gives default.
        /// </summary>
        public T GetNew() {
            if (items.Length == 0 || totalWeight <= 0)
                return default;

            float roll = UnityEngine.Random.value * totalWeight;
            for (int i = 0; i < items.Length; i++) {
                if (weights[i] <= 0)
                    continue;

                roll -= weights[i];
                if (roll < 0)
                    return items[i];
            }

            // Random.value can be exactly 1; the last item with weight takes that edge.
            return items[Array.FindLastIndex(weights, w => w > 0)];
        }
    }
}
