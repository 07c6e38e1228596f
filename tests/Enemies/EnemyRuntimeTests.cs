/*
 * Checks enemy damage, stun, counter and defeat through the player's hitbox and the counter
 * interface. Slash swings the player's dash hitbox with set damage and impact for one frame, then
 * steps once more with it off. Fight spawns an enemy with the given stances, and Counter asserts
 * that the counter succeeded before finishing it.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class EnemyRuntimeTests : EngineTest
    {
        /// <summary>The player's slash hitbox, with the given damage, swung over the enemy's hurtbox for one frame.</summary>
        static void Slash(PlayerCharacter player, Enemy enemy, float damage, float impact = 1)
        {
            var slash = player.body.dashAttackHitbox;
            // Both fields are written by name.
            slash.Set("baseDamage", damage).Set("impact", impact);
            slash.mode = KiAttackHitbox.Mode.Impact;
            slash.transform.position = enemy.transform.position;
            slash.gameObject.SetActive(true);
            Engine.Step();
            slash.gameObject.SetActive(false);
            Engine.Step();
        }

        static (PlayerCharacter player, Enemy enemy) Fight(params EnemyStanceAsset[] stances)
        {
            Rig.SceneRoot();
            var player = Rig.Player();
            var enemy = Rig.Enemy(Rig.Config(stances), new Vector3(2, 0, 0));
            enemy.gameObject.SetActive(true);
            Engine.Step();
            return (player, enemy);
        }

        static void Counter(PlayerCharacter player, Enemy enemy)
        {
            var context = ((ICounterableUnit)enemy).OnCounterHitBy(player, false);
            Assert.True(context.succeeded);
            context.FinishCounter();
        }

        [Fact]
        public void E1_CounterBreaksFirstStanceThenDefeats_EnduranceHitStuns()
        {
            var second = Rig.Stance();
            var (player, enemy) = Fight(Rig.Stance(), second);
            var entered = new List<EnemyStanceAsset>();
            enemy.Impl.StanceEntered += s => entered.Add(s.asset);
            int defeated = 0, defeatedTrigger = 0;
            enemy.Defeated += e => defeated++;
            enemy.Impl.Body.IdTriggerContext.Register("defeated", () => defeatedTrigger++);

            // Damage 2 with the default stance stuns. The counter then breaks into the second
            // stance, staggering the enemy without defeating it.
            Slash(player, enemy, damage: 2);
            Assert.Equal("EnemyStunnedState", enemy._currentStateDebug);
            Counter(player, enemy);
            Assert.Equal(new[] { second }, entered);
            Assert.Equal("EnemyStaggerState", enemy._currentStateDebug);
            Assert.Equal(0, defeated);

            Run(1.5f);
            Assert.Equal("EnemyCombatIdleState", enemy._currentStateDebug);
            Slash(player, enemy, damage: 2);
            Counter(player, enemy);
            // In the last stance the same slash and counter defeat the enemy, firing the Defeated
            // event and the defeated id trigger once each. The two rounds leave HitsTaken at 2.
            Assert.Equal(1, defeated);
            Assert.Equal(1, defeatedTrigger);
            Assert.True(enemy.WasDefeated);
            Assert.Equal(2, enemy.HitsTaken);
        }

        [Fact]
        public void HitBelowStaminaStaggersOnlyPastArmor_InvulnerableEnemyIgnoresHits()
        {
            var (player, enemy) = Fight(Rig.Stance(stamina: 10));
            int braced = 0;
            enemy.Impl.KiHitBraced += () => braced++;
            var stamina = enemy.Impl.Body.enduranceStamina;

            Slash(player, enemy, damage: 1, impact: 1);
            // Impact 1 is braced: stamina drops from 10 to 9, and the enemy stays idle.
            Assert.Equal(1, braced);
            Assert.Equal(9, stamina.Current, 1);
            Assert.Equal("EnemyCombatIdleState", enemy._currentStateDebug);

            Slash(player, enemy, damage: 1, impact: 2);
            // The same damage at impact 2 staggers the enemy, without a second brace.
            Assert.Equal("EnemyStaggerState", enemy._currentStateDebug);
            Assert.Equal(1, braced);

            Run(1f);
            enemy.Impl.AddInvulnerableCondition();
            var before = stamina.Current;
            Slash(player, enemy, damage: 5, impact: 5);
            Assert.Equal(before, stamina.Current, 1);
            // While the enemy is invulnerable, stamina is unchanged and the hitbox does not record
            // it as hit.
            Assert.False(player.body.dashAttackHitbox.AlreadyHit(enemy));
        }

        [Fact]
        public void CounterFailsUnlessStunned_DefeatingTwiceFiresOnce()
        {
            var (player, enemy) = Fight(Rig.Stance());
            int defeated = 0;
            enemy.Defeated += e => defeated++;

            Assert.False(((ICounterableUnit)enemy).OnCounterHitBy(player, false).succeeded);
            // A counter on an enemy that is not stunned fails and adds no hit.
            Assert.Equal(0, enemy.HitsTaken);

            enemy.Defeat();
            enemy.Defeat();
            Assert.Equal(1, defeated);
            Assert.Equal("EnemyDefeatedState", enemy._currentStateDebug);
            // Calling Defeat twice fires Defeated once, and a defeated enemy returns null from an
            // endurance hit.
            Assert.Null(enemy.OnEnduranceHit(player.body.dashAttackHitbox));
        }
    }
}
