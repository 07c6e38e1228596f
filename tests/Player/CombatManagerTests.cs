/*
 * Checks that enemies which become active join the scene's CombatManager, and that the manager
 * tracks the highest and lowest stance priority rank among its active enemies. EnemyAt builds an
 * enemy while the object is inactive, fills every body reference, then activates it. Child and
 * Checker supply the child objects it needs. Each test builds a scene with PlayerRig.Scene, places
 * enemies of rank 1 and 3 on either side of the origin, runs half a second and reads
 * CombatManager.Instance. Queue lookup by id is checked too: an empty id gives the same queue as
 * "default", and an unknown id throws.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Animation;
using LanraRen.Common.Dialogue;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Movement;
using LanraRen.Common.Utils;
using LanraRen.Blackboards;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class CombatManagerTests : EngineTest
    {
        /// <summary>An enemy as its prefab holds it, with one stance of the given priority rank.</summary>
        static Enemy EnemyAt(Vector3 spot, int rank)
        {
            // The ruleset gets one RulesTableBaseNode before the stance takes it, so the stance's
            // ruleset is not empty.
            var rules = ScriptableObject.CreateInstance<EnemyAIRuleset>();
            rules.AddNode<LanraRen.Common.AI.RulesTableBaseNode>();
            var stance = ScriptableObject.CreateInstance<EnemyStanceAsset>();
            (stance.priorityRank, stance.aiRuleset) = (rank, PlayerRig.Loaded(rules));
            stance.defaultActionStyle = ScriptableObject.CreateInstance<EnemyActionStyle>();
            stance.defaultMovementStyle = ScriptableObject.CreateInstance<DirectToTarget>();
            var config = ScriptableObject.CreateInstance<EnemyConfig>();
            config.stance = stance;

            var go = new GameObject("Enemy");
            // Unity runs a component's activation callbacks only once its object is active, so
            // keeping the object inactive here delays them until every field below is assigned.
            go.SetActive(false);
            go.transform.position = spot;
            var body = go.AddComponent<EnemyBody>();
            (body.rb, body.agent, body.bodyCollider) = (go.AddComponent<Rigidbody2D>(), go.AddComponent<NavMeshAgent2D>(), go.AddComponent<CircleCollider2D>());
            go.AddComponent<Enemy>().Configs = config;
            body.animationPlayer = go.AddComponent<CallbackAnimationPlayer>();
            body.spriteRenderer = go.AddComponent<SpriteRenderer>();
            var direct = ScriptableObject.CreateInstance<DirectToTarget>();
            body.seeker = go.AddComponent<FlockingSeeker2D>();
            // Both seeker fields are set by name through PlayerRig.Set, and both share the one
            // DirectToTarget instance created above.
            PlayerRig.Set(body.seeker, "approachStyle", direct);
            PlayerRig.Set(body.seeker, "defaultMovementStyle", direct);
            (body.playerChecker, body.shoveArea) = (Checker(go, 5), Checker(go, 0.5f));
            go.AddComponent<Animator>();
            (body.freezeFrame, body.IdTriggerContext, body.statsHolder) = (go.AddComponent<LanraRen.Common.Timers.LocalFreezeFrame>(), go.AddComponent<IdTriggerContext>(), go.AddComponent<StatsHolder>());
            body.baseRotationPivot = Child(go, "Pivot").AddComponent<LanraRen.BloodlessGame.PlayerLogic.HierarchyRotationPivot>();
            body.enduranceStamina = go.AddComponent<Stamina>();
            body.dialogueCharacter = go.AddComponent<DialogueCharacter>();
            body.hasTargetVariable = ScriptableObject.CreateInstance<FlagVariable>();
            // This flag comes from a shared Resources asset, while hasTargetVariable is a fresh
            // instance for each enemy.
            body.kiCounterEnabledFlag = Resources.Load<FlagVariable>("Variables/Game/KiCounterEnabled");
            go.SetActive(true);
            return go.GetComponent<Enemy>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // Passing false keeps the child's local position at zero, so the child sits exactly on
            // its parent.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static PlayerChecker Checker(GameObject owner, float radius)
        {
            var go = Child(owner, "Checker");
            var area = go.AddComponent<CircleCollider2D>();
            (area.isTrigger, area.radius) = (true, radius);
            return go.AddComponent<PlayerChecker>();
        }

        [Fact]
        public void P17_EnemiesInCombatSetMaxAndMinRank_EmptyIdGivesTheDefaultQueue()
        {
            PlayerRig.Scene();
            var weak = EnemyAt(new Vector3(3, 0, 0), 1);
            var strong = EnemyAt(new Vector3(-3, 0, 0), 3);
            // Half a second gives both enemies time to register with the manager before the
            // checks.
            Run(0.5f);
            var combat = CombatManager.Instance;

            Assert.Equal(new HashSet<Enemy> { weak, strong }, new HashSet<Enemy>(combat.ActiveEnemies));
            // The maximum of 3 comes from the strong enemy and the minimum of 1 from the weak one.
            Assert.Equal((3, 1), (combat.MaxActiveEnemyRank, combat.MinActiveEnemyRank));
            Assert.Same(combat.GetQueue("default"), combat.GetQueue(""));
        }

        [Fact]
        public void DefeatedEnemiesLeaveCombatDownToRankZero_UnknownQueueIdThrows()
        {
            PlayerRig.Scene();
            var weak = EnemyAt(new Vector3(3, 0, 0), 1);
            var strong = EnemyAt(new Vector3(-3, 0, 0), 3);
            Run(0.5f);
            var combat = CombatManager.Instance;

            // Each Defeat is followed by one Engine.Step before the checks, giving the manager a
            // frame to drop the enemy.
            strong.Defeat();
            Engine.Step();
            Assert.Equal(new[] { weak }, combat.ActiveEnemies);
            // With only the weak enemy left, rank 1 is both the maximum and the minimum.
            Assert.Equal((1, 1), (combat.MaxActiveEnemyRank, combat.MinActiveEnemyRank));
            weak.Defeat();
            Engine.Step();
            Assert.Empty(combat.ActiveEnemies);
            // With no active enemies, both ranks read 0.
            Assert.Equal((0, 0), (combat.MaxActiveEnemyRank, combat.MinActiveEnemyRank));

            // "boss" is not a registered queue id, so lookup raises KeyNotFoundException rather
            // than falling back to the default queue.
            Assert.Throws<KeyNotFoundException>(() => combat.GetQueue("boss"));
        }
    }
}
