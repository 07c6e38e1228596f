/*
 * Checks StatsHolder modifiers: timed ones expire, all apply in priority order, and adding under
 * an existing key replaces the old modifier.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class StatTests : EngineTest
    {
        [Fact]
        public void C15_TimedBuffDoublesStatThenExpires()
        {
            var stats = new GameObject("Player").AddComponent<StatsHolder>();
            var speed = stats.CreateStat("spd", 10);

            // This is a 3 s multiply by 2: the value is 20 at 2.9 s and back to 10 by 3.1 s.
            stats.AddModifier("spd", "haste", StatModifier.Multiplicative(2), 3f);
            Assert.Equal(20f, speed.Value);

            Run(2.9f);
            Assert.Equal(20f, stats["spd"].Value);
            Run(0.2f);
            Assert.Equal(10f, stats["spd"].Value);
        }

        [Fact]
        public void ModifiersApplyByPriorityAndSameKeyReplaces()
        {
            var stats = new GameObject("Player").AddComponent<StatsHolder>();
            var stat = stats.CreateStat("atk", 10);

            stats.AddModifier("atk", "a", StatModifier.Additive(5, priority: 0));
            stats.AddModifier("atk", "b", StatModifier.Multiplicative(2, priority: 1));
            // The add at priority 0 applies before the multiply at priority 1: (10 + 5) × 2 = 30.
            Assert.Equal(30f, stat.Value);

            // Key a is replaced and now applies after the multiply: 10 × 2 + 5 = 25.
            stats.AddModifier("atk", "a", StatModifier.Additive(5, priority: 2));
            Assert.Equal(25f, stat.Value);

            stats.RemoveModifier("atk", "b");
            // With b removed only the +5 remains, giving 15; ResetAll then drops every modifier.
            Assert.Equal(15f, stat.Value);
            stats.ResetAll();
            Assert.Equal(10f, stat.Value);
        }
    }
}
