// Working replacement of the RandomDrops library (RngPackAsset): a pack of rolls, each drawing rewards from a pool of its pool set.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RandomDrops
{
    public abstract class RngPackAsset<TReward, TPoolSet> : ScriptableObject where TPoolSet : RngPackPoolSetAsset<TReward>
    {
        [Serializable]
        public class Roll
        {
            // Index into poolSet.pools.
            public int pool;
            // The number of draws is picked uniformly in [minAmount, maxAmount].
            public int minAmount = 1;
            public int maxAmount = 1;
            // Chance (0..1) that this roll happens at all.
            public float chance = 1f;
            // No entry drawn twice by this roll.
            public bool unique;
        }

        public TPoolSet poolSet;
        public List<Roll> rolls = new List<Roll>();

        // Every reward drawn, in roll order (a reward drawn twice appears twice). Uses UnityEngine.Random.
        public IEnumerable<TReward> GenerateRewards()
        {
            var results = new List<TReward>();
            if (poolSet == null || rolls == null) return results;
            foreach (var roll in rolls)
            {
                if (roll == null) continue;
                if (roll.chance < 1f && UnityEngine.Random.value >= roll.chance) continue;
                int amount = UnityEngine.Random.Range(roll.minAmount, Mathf.Max(roll.minAmount, roll.maxAmount) + 1);
                var taken = new HashSet<RngPackPoolSetAsset<TReward>.Entry>();
                for (int i = 0; i < amount; i++)
                {
                    if (!poolSet.TryDraw(roll.pool, taken, out var entry)) break;
                    if (roll.unique) taken.Add(entry);
                    results.Add(entry.reward);
                }
            }
            return results;
        }

        // The same draws, one tuple per distinct reward (in first-drawn order) with how many times it was drawn.
        public IEnumerable<(TReward result, int amount)> GenerateRewardsGrouped()
        {
            var order = new List<TReward>();
            var counts = new List<int>();
            foreach (var r in GenerateRewards())
            {
                int i = order.FindIndex(o => Equals(o, r));
                if (i < 0)
                {
                    order.Add(r);
                    counts.Add(1);
                }
                else counts[i]++;
            }
            return order.Select((r, i) => (r, counts[i])).ToList();
        }
    }
}
