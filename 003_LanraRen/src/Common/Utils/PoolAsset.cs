using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// An asset listing options to draw from at random; subclasses may narrow the options.
    /// </summary>
    public abstract class PoolAsset<T> : ScriptableObject {
        public T[] options;

        protected virtual IEnumerable<T> GetOptions() {
            return options;
        }

        /// <summary>
        /// Gives default when there is no option.
        /// </summary>
        public T GetRandom() {
            var available = GetOptions().ToArray();
            if (available.Length == 0)
                return default;

            return available[Random.Range(0, available.Length)];
        }

        /// <summary>
        /// Up to amount different options in random order; fewer when the pool is smaller.
        /// </summary>
        public IEnumerable<T> GetRandom(int amount) {
            var available = GetOptions().ToList();
            var result = new List<T>();
            while (result.Count < amount && available.Count > 0) {
                int index = Random.Range(0, available.Count);
                result.Add(available[index]);
                available.RemoveAt(index);
            }

            return result;
        }
    }
}
