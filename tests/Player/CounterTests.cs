/*
 * Checks the dash counter. A dash into a CounterableHitbox counters it, a hitbox with an unmet tag
 * lets the dash pass, and an unbreakable hazard refuses the counter. A plain hit deals damage and
 * leaves a window of invulnerability. DashingPlayer builds a graph whose only action is a Dash
 * press covering 3 units at velocity 10. Hazard builds an inactive hazard with a trigger hitbox
 * child that throws a KiProjectile when countered. Record registers id-trigger callbacks that log
 * names in firing order. Dash sets the move direction, then presses and releases SimpleDash.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class CounterTests : EngineTest
    {
        static PlayerCharacter DashingPlayer()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            PlayerRig.Action(graph.info, InputCommand.Dash, InputMode.Press, out DashResultNode dash);
            // The empty tags array means the dash carries no tags, so any hitbox with a
            // dashTagRequirement stays unmet.
            dash.dash = new DashConfigs { startTriggers = new string[0], tags = new string[0], dashDistance = 3, dashVel = 10 };
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Engine.Run(0.1f);
            return player;
        }

        /// <summary>A hazard with a counterable hitbox that throws a ki projectile when countered.</summary>
        static CounterableHitbox Hazard(Vector3 at, bool breakable)
        {
            var go = new GameObject("Hazard");
            go.SetActive(false);
            go.transform.position = at;
            go.AddComponent<Hazard>().breakable = breakable;
            var hitboxObject = new GameObject("Hitbox");
            hitboxObject.transform.SetParent(go.transform, false);
            hitboxObject.AddComponent<BoxCollider2D>().isTrigger = true;
            var hitbox = hitboxObject.AddComponent<CounterableHitbox>();
            hitbox.effects = new HitEffect[0];
            hitboxObject.AddComponent<ThrowProjectileCounterAction>().projectile = Resources.Load<ProjectileBase>("Player/Projectiles/KiProjectile");
            go.SetActive(true);
            return hitbox;
        }

        static List<string> Record(PlayerCharacter player, params string[] ids)
        {
            var fired = new List<string>();
            // Each foreach pass has its own loop variable, so every callback logs its own id
            // rather than the last one.
            foreach (var id in ids) player.body.idTrigger.Register(id, () => fired.Add(id));
            return fired;
        }

        static void Dash(Vector2 direction)
        {
            var input = BloodlessInputManager.Instance.Input.Ingame;
            input.Move.SetValue(direction);
            input.SimpleDash.Press();
            input.SimpleDash.Release();
        }

        [Fact]
        public void P6_DashCountersAHitboxElseItHits()
        {
            var player = DashingPlayer();
            // At x = 1.5 the hazard lies inside the 3-unit dash path to the right.
            var hitbox = Hazard(new Vector3(1.5f, 0), breakable: true);
            var fired = Record(player, "counter-any", "counter-projectile", "took-hit-damage");
            CounterContext finished = null;
            player.impl.CounterFinished += c => finished = c;

            Dash(Vector2.right);
            Run(0.2f);
            Assert.Equal("PlayerCounterState", player.ActionState);
            Assert.Equal(new[] { "counter-any", "counter-projectile" }, fired);
            // Countering the breakable hazard destroys its hitbox, which Unity then compares equal
            // to null.
            Assert.True(hitbox == null);
            var thrown = Object.FindObjectOfType<StraightLineProjectile>();
            // The thrown projectile travels right, the same way the dash went.
            Assert.True(thrown.GetComponent<Rigidbody2D>().velocity.x > 0);
            // The dash keyframe is called by hand; it ends the counter and raises CounterFinished
            // with the result.
            player.OnDashKeyframe();
            Assert.True(finished.succeeded);
            Assert.Same(player, finished.countererUnit);
            Assert.Equal(5, player.Health.Current);

            // Move is cleared so that, once "counter-end" fires, the player settles into
            // FreeMoveState without drifting.
            BloodlessInputManager.Instance.Input.Ingame.Move.SetValue(Vector2.zero);
            player.body.idTrigger.FireTrigger("counter-end");
            Run(0.1f);
            Assert.Equal("FreeMoveState", player.ActionState);
            fired.Clear();
            // This hazard is placed right on the player outside any counter, so it lands as a hit:
            // health drops from 5 to 4 and the player is knocked back.
            Hazard(player.transform.position, breakable: true);
            Run(0.1f);
            Assert.Equal(new[] { "took-hit-damage" }, fired);
            Assert.Equal(4, player.Health.Current);
            Assert.Equal("KnockbackState", player.ActionState);
        }
    
        [Fact]
        public void UnmetTagLetsTheDashPass_AndAnUnbreakableHazardRefusesTheCounter()
        {
            var player = DashingPlayer();
            var tagged = Hazard(new Vector3(1f, 0), breakable: true);
            // The dash has no "heavy" tag, so it passes the tagged hazard at x = 1 and meets the
            // solid one at x = 2.5.
            tagged.dashTagRequirement = "heavy";
            var solid = Hazard(new Vector3(2.5f, 0), breakable: false);
            CounterContext finished = null;
            player.impl.CounterFinished += c => finished = c;

            Dash(Vector2.right);
            Run(0.3f);
            Assert.False(tagged == null);
            Assert.Equal(5, player.Health.Current);
            Assert.Equal("PlayerCounterState", player.ActionState);
            player.OnDashKeyframe();
            // The unbreakable hazard refuses the counter. The result is unsucceeded and names that
            // hitbox, the hitbox survives, and no projectile is thrown.
            Assert.False(finished.succeeded);
            Assert.Same(solid, finished.hitbox);
            Assert.False(solid == null);
            Assert.Null(Object.FindObjectOfType<StraightLineProjectile>());
        }

        [Fact]
        public void AHitLeavesThePlayerInvulnerableForAWhile()
        {
            var player = DashingPlayer();
            // The player stands at the origin, so this hazard hits at once and health drops from 5
            // to 4.
            Hazard(Vector3.zero, breakable: false);
            Run(0.1f);
            Assert.Equal(4, player.Health.Current);

            Run(1f);
            Hazard(player.transform.position, breakable: false);
            Run(0.1f);
            // A hazard placed 1.1 s after the first hit does no damage; one placed 2.2 s after
            // does, so the invulnerability window ends between those two times.
            Assert.Equal(4, player.Health.Current);
            Run(1f);
            Hazard(player.transform.position, breakable: false);
            Run(0.1f);
            Assert.Equal(3, player.Health.Current);
        }
    }
}
