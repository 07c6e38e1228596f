// Working replacement of the RandomDrops library (RngPackPoolSetAsset): a set of weighted pools of rewards.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RandomDrops
{
    public abstract class RngPackPoolSetAsset<T> : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public T reward;
            public float weight = 1f;
        }

        [Serializable]
        public class Pool
        {
            public string name;
            public List<Entry> entries = new List<Entry>();
        }

        public List<Pool> pools = new List<Pool>();

        // One weighted draw (UnityEngine.Random) from the pool; entries in "exclude" are skipped.
        // Returns false when nothing with a positive weight is left.
        internal bool TryDraw(int poolIndex, ICollection<Entry> exclude, out Entry drawn)
        {
            drawn = null;
            if (pools == null || poolIndex < 0 || poolIndex >= pools.Count || pools[poolIndex]?.entries == null) return false;
            var entries = pools[poolIndex].entries;
            float total = 0f;
            foreach (var e in entries) if (e != null && e.weight > 0f && !exclude.Contains(e)) total += e.weight;
            if (total <= 0f) return false;
            float roll = UnityEngine.Random.value * total;
            foreach (var e in entries)
            {
                if (e == null || e.weight <= 0f || exclude.Contains(e)) continue;
                drawn = e;
                roll -= e.weight;
                if (roll < 0f) break;
            }
            return drawn != null;
        }
    }
}
