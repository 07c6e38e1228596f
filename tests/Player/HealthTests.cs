/*
 * Checks Health and stamina. Damage clamps at zero, each death notification fires once, and a dead
 * player enters DeadState without control. Emptying stamina stuns, and the stun clears after a
 * while. A bare Health warns at critical, caps healing, counts invulnerability and keeps the
 * longer of two timers. The first test uses the player rig; the second adds Health to an inactive
 * plain object.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class HealthTests : EngineTest
    {
        [Fact]
        public void P7_LethalDamageKillsThePlayer_AndEmptyStaminaStuns()
        {
            var player = PlayerRig.Scene();
            Run(0.1f);
            var health = player.Health;
            var changes = new List<int>();
            int died = 0, onDead = 0, playerDied = 0;
            health.Changed += (h, delta) => changes.Add(delta);
            health.Died += h => died++;
            health.OnDead.AddListener(() => onDead++);
            player.Died += () => playerDied++;

            // From 5 health, damage 2 reports -2, and damage 9 reports only -3 because health
            // clamps at 0. The last hit, after death, reports no change.
            health.TakeDamage(2);
            health.TakeDamage(9);
            health.TakeDamage(1);
            Assert.Equal(new[] { -2, -3 }, changes);
            // The Died event, the OnDead UnityEvent and the player's Died each fire exactly once.
            Assert.Equal((1, 1, 1), (died, onDead, playerDied));
            Assert.False(health.IsAlive);
            Assert.Equal("DeadState", player.ControlState);
            Assert.False(player.HasControl);

            var stamina = player.body.stamina;
            var stuns = new List<bool>();
            stamina.StunChanged += stuns.Add;
            // Spending all stamina stuns, and the stun refuses any further spend. The stun clears
            // within 1.1 s, so StunChanged reports true and then false.
            Assert.True(stamina.TrySpend(stamina.Max));
            Assert.True(stamina.IsStunned);
            Assert.False(stamina.TrySpend(1));
            Run(1.1f);
            Assert.Equal(new[] { true, false }, stuns);
        }

        [Fact]
        public void HealthClampsWarnsAtCriticalAndCountsInvulnerability()
        {
            var go = new GameObject("Unit");
            go.SetActive(false);
            var health = go.AddComponent<Health>();
            go.SetActive(true);
            int critical = 0, invulnerableChanges = 0;
            health.OnCriticalHealth.AddListener(() => critical++);
            health.InvulnerableChanged.AddListener(_ => invulnerableChanges++);

            // This Health ends at 3 after healing 5, so its maximum is 3. The critical warning
            // fires on the second hit, when health reaches 1.
            health.TakeDamage(1);
            Assert.Equal(0, critical);
            health.TakeDamage(1);
            Assert.Equal(1, critical);
            health.Heal(5);
            Assert.Equal(3, health.Current);

            // Invulnerability is counted like the control lock: two adds need two removes.
            health.AddInvulnerable();
            health.AddInvulnerable();
            health.RemoveInvulnerable();
            Assert.True(health.IsInvulnerable);
            health.RemoveInvulnerable();
            // The shorter 0.1 s timer does not cut the 0.5 s one, so the unit is still
            // invulnerable at 0.3 s and not at 0.6 s. The four changes are on and off for the
            // count, then on and off for the timer.
            health.SetInvulnerableTimer(0.5f);
            health.SetInvulnerableTimer(0.1f);
            Run(0.3f);
            Assert.True(health.IsInvulnerable);
            Run(0.3f);
            Assert.False(health.IsInvulnerable);
            Assert.Equal(4, invulnerableChanges);

            // Three damage takes health from 3 to 0, and healing after death leaves it at 0.
            health.TakeDamage(3);
            health.Heal(2);
            Assert.Equal(0, health.Current);
        }
    }
}
