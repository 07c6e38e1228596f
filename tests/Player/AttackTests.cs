/*
 * Tests how the player's ki hitboxes deal damage to an enemy built by hand. EnemyAt puts together
 * a patrolling enemy whose stance has 10 endurance. Child adds child objects, each with a trigger
 * collider. The tests check that a hitbox damages an enemy's endurance through its hurtbox, and
 * that it hits an enemy once per activation unless allowMultiHit is set. They also check that
 * damage follows the damage stats, except that a spawned projectile keeps the multiplier it had
 * when spawned.
 */
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.AI;
using LanraRen.Common.Animation;
using LanraRen.Common.Dialogue;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Movement;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;
using LanraRen.Common.UI;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class AttackTests : EngineTest
    {
        /// <summary>A patrolling enemy as its prefab holds it, with one stance of 10 endurance and a hurtbox.</summary>
        static Enemy EnemyAt(Vector3 at)
        {
            var rules = ScriptableObject.CreateInstance<EnemyAIRuleset>();
            rules.AddNode<RulesTableBaseNode>();
            var stance = ScriptableObject.CreateInstance<EnemyStanceAsset>();
            (stance.enduranceStamina, stance.aiRuleset) = (10, PlayerRig.Loaded(rules));
            stance.defaultActionStyle = ScriptableObject.CreateInstance<EnemyActionStyle>();
            stance.defaultMovementStyle = ScriptableObject.CreateInstance<DirectToTarget>();
            stance.staminaBarPreset = ScriptableObject.CreateInstance<EnemyBarPreset>();

            var go = new GameObject("Enemy");
            // The object stays inactive until every reference is assigned, so components that read
            // them when enabled find them set.
            go.SetActive(false);
            go.transform.position = at;
            var body = go.AddComponent<EnemyBody>();
            (body.rb, body.agent, body.bodyCollider) = (go.AddComponent<Rigidbody2D>(), go.AddComponent<NavMeshAgent2D>(), go.AddComponent<CircleCollider2D>());
            var enemy = go.AddComponent<Enemy>();
            (enemy.Configs = ScriptableObject.CreateInstance<EnemyConfig>()).stance = stance;
            body.animationPlayer = go.AddComponent<CallbackAnimationPlayer>();
            body.spriteRenderer = go.AddComponent<SpriteRenderer>();
            body.seeker = go.AddComponent<FlockingSeeker2D>();
            // These two seeker fields are set by name through PlayerRig.Set, both to the stance's
            // movement style.
            PlayerRig.Set(body.seeker, "approachStyle", stance.defaultMovementStyle);
            PlayerRig.Set(body.seeker, "defaultMovementStyle", stance.defaultMovementStyle);
            body.playerChecker = Child(go, "Sight").AddComponent<PlayerChecker>();
            body.shoveArea = Child(go, "Shove").AddComponent<PlayerChecker>();
            body.hitboxContainer = go.AddComponent<HitboxContainer>();
            go.AddComponent<Animator>();
            body.freezeFrame = go.AddComponent<LocalFreezeFrame>();
            body.impacts = Child(go, "Impacts").transform;
            body.IdTriggerContext = go.AddComponent<IdTriggerContext>();
            body.statsHolder = go.AddComponent<StatsHolder>();
            body.baseRotationPivot = Child(go, "Pivot").AddComponent<HierarchyRotationPivot>();
            body.enduranceStamina = go.AddComponent<Stamina>();
            body.dialogueCharacter = go.AddComponent<DialogueCharacter>();
            body.hasTargetVariable = Resources.Load<FlagVariable>("Variables/Enemies/HasTarget");
            body.kiCounterEnabledFlag = Resources.Load<FlagVariable>("Variables/Game/KiCounterEnabled");
            Child(go, "Hurtbox").AddComponent<EnemyHurtbox>();
            var hud = Child(go, "Hud").AddComponent<EnemyStaminaBar>();
            (hud.regularBar, hud.depletionBar) = (hud.gameObject.AddComponent<Image>(), new GameObject("Depletion").AddComponent<Image>());
            (hud.healthIndicators, hud.scalingBars, hud.animator) = (new DiscreteBar[0], new RectTransform[0], hud.gameObject.AddComponent<Animator>());
            go.SetActive(true);
            return enemy;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Passing false keeps the child at its parent's position, and each collider is a
            // trigger so it detects overlaps without pushing.
            child.transform.SetParent(parent.transform, false);
            child.AddComponent<CircleCollider2D>().isTrigger = true;
            return child;
        }

        [Fact]
        public void P5_KiHitboxOnAHurtboxDealsItsDamage()
        {
            var player = PlayerRig.Scene();
            var enemy = EnemyAt(new Vector3(3, 0));
            Run(0.1f);
            var hitbox = player.body.dashAttackHitbox;
            int hits = 0;
            hitbox.OnHitEvent.AddListener(() => hits++);
            player.body.stats.AddModifier("KiAttackDamageModifier", "test", StatModifier.Multiplicative(1.5f));

            // The enemy starts out of reach at (3, 0) and is moved in only after the modifier is
            // added, so the hit uses the modified damage.
            enemy.transform.position = new Vector3(0.5f, 0);
            hitbox.gameObject.SetActive(true);
            Run(0.1f);
            Assert.Equal(1, hits);
            Assert.Equal(3f, hitbox.CalculateDamage());
            // 3 damage taken from 10 endurance leaves 7.
            Assert.Equal(7f, enemy.Impl.Body.enduranceStamina.Current);
            Assert.True(hitbox.AlreadyHit(enemy));
        }
    
        [Fact]
        public void AHitboxHitsAnEnemyOncePerActivationUnlessMultiHit()
        {
            var player = PlayerRig.Scene();
            var enemy = EnemyAt(new Vector3(0.5f, 0));
            var hitbox = player.body.dashAttackHitbox;
            int hits = 0;
            hitbox.OnHitEvent.AddListener(() => hits++);
            hitbox.gameObject.SetActive(true);
            Run(0.1f);

            // Leaving the hitbox and coming back during the same activation adds no hit.
            enemy.transform.position = new Vector3(5, 0);
            Run(0.1f);
            enemy.transform.position = new Vector3(0.5f, 0);
            Run(0.1f);
            Assert.Equal(1, hits);
            hitbox.gameObject.SetActive(false);
            Engine.Step();
            // Turning the hitbox off and on again starts a new activation, so the same enemy can
            // be hit a second time.
            hitbox.gameObject.SetActive(true);
            Run(0.1f);
            Assert.Equal(2, hits);
            // With multi-hit on, going out and coming back again counts another hit.
            hitbox.allowMultiHit = true;
            enemy.transform.position = new Vector3(5, 0);
            Run(0.1f);
            enemy.transform.position = new Vector3(0.5f, 0);
            Run(0.1f);
            Assert.Equal(3, hits);
        }

        [Fact]
        public void DamageFollowsStatsButASpawnedHitboxKeepsItsSpawnMultiplier()
        {
            var player = PlayerRig.Scene();
            player.body.dashAttackHitbox.gameObject.SetActive(true);
            Run(0.1f);
            var stats = player.body.stats;
            stats.AddModifier("KiAttackDamageModifier", "buff", StatModifier.Multiplicative(2));
            // No finisher attack is running, so the finisher factor stays out of the spawn multiplier.
            stats.AddModifier("KiAttackFinisherDamageModifier", "finisher", StatModifier.Multiplicative(5));
            var projectile = Object.Instantiate(Resources.Load<KiAttackHitbox>("Player/Projectiles/KiProjectile"));
            // The projectile takes its multiplier from the stats as they are now: buff 2, without
            // the finisher factor.
            projectile.SetPlayer(player);
            Engine.Step();

            // The new buff under the same source id gives 3; the dash hitbox follows it, while the
            // projectile keeps 2, hence 4 against 6.
            stats.AddModifier("KiAttackDamageModifier", "buff", StatModifier.Multiplicative(3));
            Assert.Equal(4f, projectile.CalculateDamage());
            Assert.Equal(6f, player.body.dashAttackHitbox.CalculateDamage());
            Assert.Equal(7f, player.body.dashAttackHitbox.CalculateDamage(bonus: 1f / 3));
        }
    }
}
