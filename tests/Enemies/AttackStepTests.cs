/*
 * Builds enemy attack graphs in code and checks projectile volleys. A prep step shows one
 * indicator line per projectile, the throw step fires the projectiles spread around the direction
 * to the player, and a counter during prep cancels the volley. Volley wires the graph nodes
 * through named ports, and Thrower makes that graph the stance's basic attack before activating
 * the enemy.
 */
using System.Linq;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.StanceNodes;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class AttackStepTests : EngineTest
    {
        /// <summary>start -> hit -> prep step (with the indicator) -> throw step (with the throw component).</summary>
        static EnemyAttackGraph Volley(int count, float arc, float prepTime, float throwTime)
        {
            var graph = ScriptableObject.CreateInstance<EnemyAttackGraph>();
            var hit = graph.AddNode<HitActionNodeBase>();
            graph.start.GetOutputPort("first").Connect(hit.GetInputPort("previous"));
            var prep = graph.AddNode<PrepHitStepNode>();
            // Dash and prep visuals are switched off, leaving the prep step's timing and the
            // indicator under test.
            prep.basicParameters.minDuration = prepTime;
            prep.dashEnabled = false;
            prep.prepVisualsEnabled = false;
            hit.GetOutputPort("steps").Connect(prep.GetInputPort("attack"));
            var indicator = graph.AddNode<ShowProjectilePrepStepNode>();
            prep.GetOutputPort("stepComponents").Connect(indicator.GetInputPort("step"));

            var shot = graph.AddNode<EmptyHitStepNode>();
            shot.animationEnabled = false;
            shot.basicParameters.minDuration = throwTime;
            prep.GetOutputPort("nextStep").Connect(shot.GetInputPort("attack"));
            var thrower = graph.AddNode<ThrowProjectileComponentNode>();
            thrower.parameters.projectile = Resources.Load<EnemyAttackProjectile>("Enemies/Needle");
            // count projectiles are spread over arc degrees. With 3 over 30 they come out 15
            // degrees apart, as E3 asserts.
            thrower.parameters.howMany = count;
            thrower.parameters.angleSpread = arc;
            thrower.parameters.throwTime = 0.5f;
            shot.GetOutputPort("stepComponents").Connect(thrower.GetInputPort("step"));
            return Rig.Loaded(graph);
        }

        static Enemy Thrower(EnemyAttackGraph attack, int health = 1)
        {
            var stance = Rig.Stance(health);
            stance.defaultActionStyle.interval = 10;
            var basic = stance.AddNode<BasicAttackNode>();
            basic.attack = attack;
            stance.BaseNode.GetOutputPort("basicAttacks").Connect(basic.GetInputPort("stance"));
            var enemy = Rig.Enemy(Rig.Config(Rig.Loaded(stance)), new Vector3(3, 0, 0));
            // Gives the enemy body the indicator prefab that E3 later finds in the scene.
            enemy.GetComponent<EnemyBody>().projectileIndicatorPrefab = Resources.Load<ProjectileIndicator>("Fx/ProjectileIndicator");
            enemy.gameObject.SetActive(true);
            return enemy;
        }

        [Fact]
        public void E3_PrepShowsThreeIndicatorLinesThenThreeProjectilesFlyAtTheTarget()
        {
            Rig.SceneRoot();
            var player = Rig.Player();
            var enemy = Thrower(Volley(count: 3, arc: 30, prepTime: 0.5f, throwTime: 0.4f));

            // At 0.2 s the 0.5 s prep is running: there is one indicator with three lines, and
            // nothing has been thrown yet.
            Run(0.2f);
            var indicator = Object.FindObjectOfType<ProjectileIndicator>();
            Assert.NotNull(indicator);
            Assert.Equal(3, indicator.GetComponentsInChildren<LineRenderer>().Length);
            Assert.Empty(Object.FindObjectsOfType<StraightLineProjectile>());

            // At 0.8 s the prep has ended and the 0.4 s throw step is under way. The indicator is
            // gone and three projectiles fly at -15, 0 and 15 degrees from the line to the player.
            Run(0.6f);
            Assert.True(indicator == null);
            var shots = Object.FindObjectsOfType<StraightLineProjectile>();
            Assert.Equal(3, shots.Length);
            var toPlayer = (Vector2)(player.transform.position - enemy.transform.position);
            var angles = shots.Select(s => Vector2.SignedAngle(toPlayer, s.GetComponent<Rigidbody2D>().velocity)).OrderBy(a => a).ToArray();
            Assert.Equal(new[] { -15f, 0f, 15f }, angles.Select(a => Mathf.Round(a)).ToArray());
            Assert.Equal("EnemyCombatActionState", enemy._currentStateDebug);

            // By 1.1 s both steps, 0.5 + 0.4 = 0.9 s, are over and the enemy is idle.
            Run(0.3f);
            Assert.Equal("EnemyCombatIdleState", enemy._currentStateDebug);
        }

        [Fact]
        public void CounterDuringPrepClearsTheIndicatorAndNothingIsThrown()
        {
            Rig.SceneRoot();
            var player = Rig.Player();
            var enemy = Thrower(Volley(count: 1, arc: 0, prepTime: 0.5f, throwTime: 0.4f), health: 2);
            Run(0.2f);
            Assert.NotNull(Object.FindObjectOfType<ProjectileIndicator>());

            // Countering while the indicator is up removes it, and no projectile appears in the
            // following second.
            var counter = ((ICounterableUnit)enemy).OnCounterHitBy(player, false);
            counter.FinishCounter();
            Run(1f);
            Assert.Null(Object.FindObjectOfType<ProjectileIndicator>());
            Assert.Empty(Object.FindObjectsOfType<StraightLineProjectile>());
        }
    }
}
