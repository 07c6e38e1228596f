using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Floors2D;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Movement;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.Tests.Enemies
{
    /// <summary>The scene objects the enemy and world jobs stand in: the scene root and the player, built as their scene file holds them.</summary>
    static class Rig
    {
        public static MonoScene SceneRoot()
        {
            var go = Scene.Inactive("Scene");
            var scene = go.AddComponent<IngameScene>();
            go.SetActive(true);
            return scene;
        }

        public static FlagVariable Flag(string id, BlackboardScope scope = BlackboardScope.Ephemeral)
        {
            var flag = ScriptableObject.CreateInstance<FlagVariable>().Set("_id", id);
            flag.scope = scope;
            return flag;
        }

        public static PlayerCharacter Player(Vector3 at = default)
        {
            var go = Scene.Inactive("Player");
            go.transform.position = at;
            go.tag = "Player";
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            var player = go.AddComponent<PlayerCharacter>();
            var body = go.GetComponent<PlayerBody>();
            var configs = ScriptableObject.CreateInstance<PlayerConfigs>();
            configs.DefaultMover = ScriptableObject.CreateInstance<CharMovementPresetAsset>();
            configs.hasControlVariable = Flag("player-has-control");
            configs.isFreeVariable = Flag("player-is-free");
            configs.hasEncounterVariable = Flag("player-has-encounter");
            configs.perfectDisarmEnabledVariable = Flag("perfect-disarm");
            configs.projectileMaxStaminaRecoverVariable = Flag("projectile-stamina");
            configs.stillDisarmEnabledVariable = Flag("still-disarm");
            configs.isInCombatVariable = Flag("player-in-combat");
            configs.startingActions = new PlayerActionSetGraph[0];
            var health = go.AddComponent<Health>();
            body.health = health;
            body.stamina = go.AddComponent<Stamina>();
            body.energy = go.AddComponent<Stamina>();
            body.stats = go.AddComponent<StatsHolder>();
            body.buffs = go.AddComponent<BuffHolder>();
            body.inputRunner = go.AddComponent<BufferedInputRunner>();
            body.chargeRunner = go.AddComponent<ChargeAttackRunner>();
            body.rb = go.GetComponent<Rigidbody2D>();
            body.bodyFlip = Scene.Child("Flip", go).transform;
            body.baseRotationPivot = go.AddComponent<HierarchyRotationPivot>();
            body.throwSpot = body.bodyFlip;
            body.animator = go.AddComponent<Animator>();
            body.dialogueCharacter = go.AddComponent<DialogueCharacter>();
            body.idTrigger = go.AddComponent<IdTriggerContext>();
            body.dashAttackHitbox = Scene.Child("DashHitbox", go).AddComponent<KiAttackHitbox>();
            body.stairsWalker = Scene.Child("Stairs", go).AddComponent<StairsWalker>();
            body.windCheck = Scene.Child("Wind", go).AddComponent<LanraRen.Common.Movement.WindAreaChecker>();
            body.inspect = Scene.Child("Inspect", go).AddComponent<ObjectInspector>();
            body.enemyChecker = Scene.Child("Enemies", go).AddComponent<EnemyChecker>();
            player.Set("configs", configs).Set("health", health);
            go.SetActive(true);
            return player;
        }
    }
}
