using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Movement;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using LanraRen.BloodlessGame.StanceNodes;
using LanraRen.Common.AI;
using LanraRen.Common.Animation;
using LanraRen.Common.Timers;
using UnityEngine;
using XNode;

namespace LanraRen.Tests.Enemies
{
    /// <summary>What the enemy and world jobs stand in, built from the project's classes as their scene and prefab files hold them: the scene root, the player, enemies, stance graphs.</summary>
    static class Rig
    {
        public static MonoScene SceneRoot()
        {
            // The root is built inactive so every component is in place before activation runs
            // Awake and OnEnable; the other builders here do the same.
            var go = Scene.Inactive("Scene");
            var scene = go.AddComponent<IngameScene>();
            go.SetActive(true);
            return scene;
        }

        /// <summary>The shipped player, placed in the scene.</summary>
        public static PlayerCharacter Player(Vector3 at = default) =>
            Object.Instantiate(Resources.Load<GameObject>("Player/Player"), at, Quaternion.identity).GetComponent<PlayerCharacter>();

        /// <summary>The graph as the program gets its asset: nodes and graph enabled with their connections in place.</summary>
        public static T Loaded<T>(T graph) where T : NodeGraph
        {
            // Every node is enabled before the graph itself.
            foreach (var node in graph.nodes) Enable(node);
            Enable(graph);
            return graph;
        }

        static void Enable(object o)
        {
            // This walks from the most derived type up and calls only the first OnEnable declared
            // on the way. DeclaredOnly is needed because a base class's private OnEnable is not
            // returned when looking up the derived type. Returning at once keeps a base method
            // from running again after an override.
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (m != null) { m.Invoke(o, null); return; }
            }
        }

        /// <summary>A stance asset: its graph (base node, wired by the caller), a ruleset with no rules, default styles.</summary>
        public static EnemyStanceAsset Stance(int health = 1, float stamina = 2)
        {
            var rules = ScriptableObject.CreateInstance<EnemyAIRuleset>();
            // The ruleset holds only its base node, so no rules apply.
            rules.AddNode<RulesTableBaseNode>();
            var stance = ScriptableObject.CreateInstance<EnemyStanceAsset>();
            // The defaults are health 1 and stamina 2, so a slash of damage 2 stuns.
            stance.Health = health;
            stance.enduranceStamina = stamina;
            stance.aiRuleset = Loaded(rules);
            stance.defaultActionStyle = ScriptableObject.CreateInstance<EnemyActionStyle>();
            stance.defaultMovementStyle = ScriptableObject.CreateInstance<DirectToTarget>();
            stance.staminaBarPreset = ScriptableObject.CreateInstance<EnemyBarPreset>();
            return stance;
        }

        public static EnemyConfig Config(params EnemyStanceAsset[] stances)
        {
            var config = ScriptableObject.CreateInstance<EnemyConfig>();
            // An empty list throws here; at least one stance is required.
            config.stance = stances[0];
            config.extraStances = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(stances, 1));
            config.shoveAttackGraph = ScriptableObject.CreateInstance<EnemyAttackGraph>();
            // The shove graph is a start wired to a single legacy hit.
            config.shoveAttackGraph.start.GetOutputPort("first").Connect(config.shoveAttackGraph.AddNode<LegacyHitNode>().GetInputPort("previous"));
            Loaded(config.shoveAttackGraph);
            return config;
        }

        /// <summary>An enemy as its prefab holds it (inactive until the caller activates it, or its encounter claims it).</summary>
        public static Enemy Enemy(EnemyConfig config, Vector3 at)
        {
            var go = Scene.Inactive("Enemy");
            go.transform.position = at;
            var rb = go.AddComponent<Rigidbody2D>();
            var agent = go.AddComponent<NavMeshAgent2D>();
            var collider = go.AddComponent<CircleCollider2D>();
            collider.radius = 0.4f;
            var enemy = go.AddComponent<Enemy>();
            enemy.Configs = config;
            // No EnemyBody is added in this method; this reads the one that comes with Enemy.
            var body = go.GetComponent<EnemyBody>();
            body.rb = rb;
            body.agent = agent;
            body.bodyCollider = collider;
            body.animationPlayer = go.AddComponent<CallbackAnimationPlayer>();
            body.spriteRenderer = go.AddComponent<SpriteRenderer>();
            var direct = ScriptableObject.CreateInstance<DirectToTarget>();
            body.seeker = go.AddComponent<FlockingSeeker2D>().Set("approachStyle", direct).Set("defaultMovementStyle", direct);
            // Sight reaches 10 units, far past the tests' 2 unit starting gap; shove reaches only
            // 0.5.
            body.playerChecker = Checker(go, "Sight", 10);
            body.shoveArea = Checker(go, "Shove", 0.5f);
            body.hitboxContainer = go.AddComponent<HitboxContainer>();
            var stun = Scene.Child("StunHitbox", go);
            stun.AddComponent<CircleCollider2D>().isTrigger = true;
            body.stunHitbox = stun.AddComponent<CounterableHitbox>();
            stun.SetActive(false);
            go.AddComponent<Animator>();
            body.freezeFrame = go.AddComponent<LocalFreezeFrame>();
            body.IdTriggerContext = go.AddComponent<IdTriggerContext>();
            body.statsHolder = go.AddComponent<StatsHolder>();
            body.baseRotationPivot = Scene.Child("Pivot", go).AddComponent<HierarchyRotationPivot>();
            body.enduranceStamina = go.AddComponent<Stamina>();
            go.AddComponent<DialogueCallbackAnimator>();
            body.dialogueCharacter = go.AddComponent<DialogueCharacter>();
            body.impacts = Scene.Child("Impacts", go).transform;
            // pivots is set by name and holds a single "hand" entry.
            body.Set("pivots", new GenericDictionary<string, Transform> { ["hand"] = Scene.Child("Hand", go).transform });
            Scene.Child("BallState", go).AddComponent<EnemyHoldsBallTrigger>();
            body.hasTargetVariable = Resources.Load<FlagVariable>("Variables/Enemies/HasTarget");
            body.kiCounterEnabledFlag = Resources.Load<FlagVariable>("Variables/Game/KiCounterEnabled");
            body.tellParameters.ps = Scene.Child("Tell", go).AddComponent<ParticleSystem>();
            body.tellParameters.critPS = Scene.Child("CritTell", go).AddComponent<ParticleSystem>();
            var hurtbox = Scene.Child("Hurtbox", go);
            hurtbox.AddComponent<CircleCollider2D>().isTrigger = true;
            hurtbox.AddComponent<EnemyHurtbox>();
            var hud = Scene.Child("Hud", go).AddComponent<EnemyStaminaBar>();
            hud.regularBar = Scene.Child("Fill", hud.gameObject).AddComponent<UnityEngine.UI.Image>();
            hud.depletionBar = Scene.Child("Depletion", hud.gameObject).AddComponent<UnityEngine.UI.Image>();
            hud.animator = hud.gameObject.AddComponent<Animator>();
            return enemy;
        }

        /// <summary>Keeps a built object as a prefab: active itself, held under an inactive holder so it never runs; its copies start active.</summary>
        public static T Prefab<T>(T component) where T : Component
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            // With worldPositionStays false, the local position is kept.
            component.transform.SetParent(holder.transform, false);
            // The object's own active flag carries into its copies, while the inactive holder
            // keeps the original from running.
            component.gameObject.SetActive(true);
            return component;
        }

        static PlayerChecker Checker(GameObject owner, string name, float radius)
        {
            var go = Scene.Child(name, owner);
            // The radius is passed as both sides of the trigger size.
            Scene.Trigger<CircleCollider2D>(go, new Vector2(radius, radius));
            return go.AddComponent<PlayerChecker>();
        }
    }
}
