/*
 * Checks the enemy stamina bar and the ball-holding trigger against real hits and counters. Fight
 * spawns an enemy with a given stamina and returns its bar. Slash swings the player's dash hitbox
 * over the enemy for a single frame, and BallPrefab builds a chain ball inside an inactive object
 * for instantiating.
 */
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class EnemyHudTests : EngineTest
    {
        static (PlayerCharacter player, Enemy enemy, EnemyStaminaBar hud) Fight(float stamina)
        {
            Rig.SceneRoot();
            var player = Rig.Player();
            var enemy = Rig.Enemy(Rig.Config(Rig.Stance(stamina: stamina)), new Vector3(2, 0, 0));
            enemy.gameObject.SetActive(true);
            Engine.Step();
            return (player, enemy, enemy.GetComponentInChildren<EnemyStaminaBar>());
        }

        static void Slash(PlayerCharacter player, Enemy enemy, float damage)
        {
            var slash = player.body.dashAttackHitbox;
            // baseDamage is written by name, and the hitbox stays active for exactly one step.
            slash.Set("baseDamage", damage);
            slash.mode = KiAttackHitbox.Mode.Impact;
            slash.transform.position = enemy.transform.position;
            slash.gameObject.SetActive(true);
            Engine.Step();
            slash.gameObject.SetActive(false);
        }

        /// <summary>A chain ball as its prefab holds it.</summary>
        static EnemyChainBall BallPrefab()
        {
            var go = Scene.Inactive("Ball");
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            go.AddComponent<CounterableHitbox>();
            var ball = go.AddComponent<EnemyChainBall>();
            ball.spinner = go.AddComponent<Spinner>();
            ball.chain = go.AddComponent<SpriteChain>();
            return ball;
        }

        [Fact]
        public void E4_HitLowersFillDepletionLags_LosingTheBallFiresItsEvent()
        {
            var (player, enemy, hud) = Fight(stamina: 4);
            Slash(player, enemy, damage: 1);
            Engine.Step();
            // Damage 1 against stamina 4 drops the fill to 3/4 = 0.75 at once, while the depletion
            // bar still shows 1.
            Assert.Equal(0.75f, hud.regularBar.fillAmount, 2);
            Assert.Equal(1f, hud.depletionBar.fillAmount, 2);
            Run(0.15f);
            Assert.Equal(1f, hud.depletionBar.fillAmount, 2);
            Run(0.4f);
            // The depletion bar holds at 1 for 0.15 s and has caught up to 0.75 by 0.55 s.
            Assert.Equal(0.75f, hud.depletionBar.fillAmount, 2);

            var ballState = enemy.GetComponentInChildren<EnemyHoldsBallTrigger>();
            int lost = 0, back = 0;
            ballState.DoesntHoldBallEvent.AddListener(() => lost++);
            ballState.HoldsBallEvent.AddListener(() => back++);
            var prefab = BallPrefab();
            var ball = Object.Instantiate(prefab, enemy.transform.position, Quaternion.identity);
            ball.gameObject.SetActive(true);
            // Initialising a ball for the enemy counts as losing it. Destroying the ball, which
            // Unity carries out at the end of the frame, brings the hold event after one step.
            ball.Init(enemy.Impl);
            Assert.Equal((1, 0), (lost, back));
            Object.Destroy(ball.gameObject);
            Engine.Step();
            Assert.Equal((1, 1), (lost, back));
        }

        [Fact]
        public void StunHitAnnouncedOnce_CounterFromStunThatDefeatsFreezesTheBar()
        {
            var (player, enemy, hud) = Fight(stamina: 2);
            int stun = 0, fromStun = 0, regular = 0, defeated = 0;
            hud.StunHitRegularEvent.AddListener(() => stun++);
            hud.CounterFromStunEvent.AddListener(() => fromStun++);
            hud.CounterRegularEvent.AddListener(() => regular++);
            hud.DefeatedEvent.AddListener(() => defeated++);

            Slash(player, enemy, damage: 2);
            Run(0.1f);
            // Damage 2 against stamina 2 stuns, and the stun is announced once over 0.1 s.
            Assert.Equal(1, stun);

            var counter = ((ICounterableUnit)enemy).OnCounterHitBy(player, false);
            counter.FinishCounter();
            Assert.Equal((1, 0, 1), (fromStun, regular, defeated));
            Assert.True(hud.animator.GetBool("defeated"));
            var fill = hud.regularBar.fillAmount;
            Run(0.5f);
            // After the defeating counter from stun, the regular fill no longer changes.
            Assert.Equal(fill, hud.regularBar.fillAmount);
        }
    }
}
