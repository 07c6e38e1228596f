/*
 * Checks how an enemy's stance picks and runs attacks by following its state machine frame by
 * frame. Attack builds a one-step hit graph with a range of 2, and StanceWith makes it the
 * stance's basic attack at a given interval. States records each state change over a span of time,
 * so the tests can assert the idle, action and stagger sequence, the action counter and the
 * animation lock.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.StanceNodes;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class EnemyAiTests : EngineTest
    {
        /// <summary>An attack graph: start -> hit -> one step of the given length.</summary>
        static EnemyAttackGraph Attack(float duration)
        {
            var graph = ScriptableObject.CreateInstance<EnemyAttackGraph>();
            graph.name = "Swipe";
            // This is the opening hit's range. The test that starts the enemy at x = 1 expects it
            // at x ≈ 2 before the hit locks its animation.
            graph.start.range = 2;
            var hit = graph.AddNode<HitActionNodeBase>();
            graph.start.GetOutputPort("first").Connect(hit.GetInputPort("previous"));
            var step = graph.AddNode<EmptyHitStepNode>();
            step.animationEnabled = false;
            step.basicParameters.minDuration = duration;
            hit.GetOutputPort("steps").Connect(step.GetInputPort("attack"));
            return Rig.Loaded(graph);
        }

        static EnemyStanceAsset StanceWith(EnemyAttackGraph attack, float interval, int health = 1)
        {
            var stance = Rig.Stance(health);
            stance.defaultActionStyle.interval = interval;
            var basic = stance.AddNode<BasicAttackNode>();
            basic.attack = attack;
            stance.BaseNode.GetOutputPort("basicAttacks").Connect(basic.GetInputPort("stance"));
            return Rig.Loaded(stance);
        }

        /// <summary>The states the enemy goes through over the given time, each listed once per stay.</summary>
        static List<string> States(Enemy enemy, float seconds)
        {
            var seen = new List<string>();
            // Steps at 60 frames per second, roughly seconds × 60 frames, and appends the debug
            // state only when it differs from the last entry. Each call's list therefore starts
            // with the state after its first frame.
            for (float t = 0; t < seconds; t += 1f / 60)
            {
                Engine.Step();
                if (seen.Count == 0 || seen[^1] != enemy._currentStateDebug) seen.Add(enemy._currentStateDebug);
            }
            return seen;
        }

        [Fact]
        public void E2_TickingPicksThePlannedAttackRunsItAndFinishActionReturnsToIdle()
        {
            Rig.SceneRoot();
            Rig.Player();
            var enemy = Rig.Enemy(Rig.Config(StanceWith(Attack(0.5f), interval: 5)), new Vector3(2, 0, 0));
            enemy.gameObject.SetActive(true);

            // Over the first 0.1 s the enemy leaves idle for the planned attack, and the hit locks
            // its animation.
            Assert.Equal(new[] { "EnemyCombatIdleState", "EnemyCombatActionState" }, States(enemy, 0.1f));
            Assert.True(enemy.Impl.IsAnimationLocked);
            Assert.Equal(new[] { "EnemyCombatActionState" }, States(enemy, 0.35f));
            // The 0.5 s step ends between 0.45 s and 0.65 s in and returns to idle, where the
            // enemy stays for the next second with the interval at 5.
            Assert.Equal(new[] { "EnemyCombatActionState", "EnemyCombatIdleState" }, States(enemy, 0.2f));
            Assert.Equal(new[] { "EnemyCombatIdleState" }, States(enemy, 1f));
            // One finished action moves the stance's action counter to 1.
            Assert.Equal(1, enemy.Impl.CurrentStance.ActionId);
            Assert.False(enemy.Impl.IsAnimationLocked);
        }

        [Fact]
        public void AnOpeningHitFirstGetsInItsRange()
        {
            Rig.SceneRoot();
            Rig.Player();
            var enemy = Rig.Enemy(Rig.Config(StanceWith(Attack(0.5f), interval: 5)), new Vector3(1, 0, 0));
            enemy.gameObject.SetActive(true);

            Run(0.1f);
            Assert.Equal("EnemyCombatActionState", enemy._currentStateDebug);
            // The action has started but the hit has not, and the enemy's position is still
            // changing.
            Assert.False(enemy.Impl.IsAnimationLocked);
            Run(0.3f);
            Assert.True(enemy.Impl.IsAnimationLocked);
            Assert.Equal(2f, enemy.transform.position.x, 1);
        }

        [Fact]
        public void CloseRangeResponseBeatsThePlanThenCoolsDown_CounterMidAttackCancelsIt()
        {
            Rig.SceneRoot();
            var player = Rig.Player();
            var stance = StanceWith(Attack(0.3f), interval: 0, health: 2);
            var response = stance.AddNode<RangeResponseNode>();
            response.attack = Attack(0.3f);
            response.distance = 3;
            response.distanceMode = RangeResponseNode.DistanceMode.CloserThan;
            response.cooldown = 10;
            stance.BaseNode.GetOutputPort("responses").Connect(response.GetInputPort("stance"));
            var enemy = Rig.Enemy(Rig.Config(Rig.Loaded(stance)), new Vector3(2, 0, 0));
            int responses = 0;
            enemy.GetComponent<EnemyBody>().callbacks.responseTriggered.AddListener(() => responses++);
            enemy.gameObject.SetActive(true);

            Run(0.1f);
            Assert.Equal("EnemyCombatActionState", enemy._currentStateDebug);
            // At distance 2, closer than the response's 3, the response fires before the planned
            // attack and leaves the action counter at 0.
            Assert.Equal((1, 0), (responses, enemy.Impl.CurrentStance.ActionId));
            Run(0.4f);
            Assert.Equal("EnemyCombatActionState", enemy._currentStateDebug);
            // After the 0.3 s response the planned attack follows and counts as action 1, while
            // the 10 s cooldown keeps the response from firing again.
            Assert.Equal((1, 1), (responses, enemy.Impl.CurrentStance.ActionId));

            var counter = ((LanraRen.BloodlessGame.Combat.ICounterableUnit)enemy).OnCounterHitBy(player, false);
            Assert.True(counter.succeeded);
            counter.FinishCounter();
            Assert.Equal("EnemyStaggerState", enemy._currentStateDebug);
            Assert.False(enemy.Impl.IsAnimationLocked);
        }
    }
}
