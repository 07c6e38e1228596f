using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Ids;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class UnlockTests : EngineTest
    {
        static PlayerActionSetGraph ActionSet(string id)
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            PlayerRig.Set(graph, "_id", id);
            return graph;
        }

        /// <summary>A checkpoint on the player's spot, as the scene file holds it (no save file written).</summary>
        static void CheckpointAt(Vector3 spot)
        {
            var go = new GameObject("Checkpoint");
            go.SetActive(false);
            go.transform.position = spot;
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<GuidObject>().objID = "checkpoint-1";
            PlayerRig.Set(PlayerRig.Fill(go.AddComponent<Checkpoint>()), "persistenceSave", false);
            go.SetActive(true);
        }

        [Fact]
        public void P15_UnlockedActionRebuildsTheControllerButIsSavedOnlyAtACheckpoint()
        {
            var player = PlayerRig.Scene();
            Engine.Step();
            var upgrades = PlayerUpgrades.Instance;
            var dash = ActionSet("actions-dash");
            var controller = player.impl.actionsController;
            var unlocked = 0;
            upgrades.ActionsUnlockStatus.ActionUnlocked += () => unlocked++;

            upgrades.ActionsUnlockStatus.UnlockAction(dash);

            Assert.Equal(1, unlocked);
            Assert.NotSame(controller, player.impl.actionsController);
            Assert.True(upgrades.ActionsUnlockStatus.IsUnlocked(dash));
            Assert.Empty(upgrades.GetSaveData().actionUnlockStatusData.unlockedActions);

            CheckpointAt(player.transform.position);
            Engine.Step();

            Assert.Equal(new[] { "actions-dash" }, upgrades.GetSaveData().actionUnlockStatusData.unlockedActions);
        }

        [Fact]
        public void RepeatUnlockListsOnce_ResetClearsAllWithoutAnUnlockEvent()
        {
            var player = PlayerRig.Scene();
            Engine.Step();
            var status = PlayerUpgrades.Instance.ActionsUnlockStatus;
            var dash = ActionSet("actions-dash");
            status.UnlockAction(dash);
            status.UnlockAction(dash);
            Assert.Single(status.UnlockedActions);

            var unlocked = 0;
            status.ActionUnlocked += () => unlocked++;
            var controller = player.impl.actionsController;
            status.Reset();
            Assert.Empty(status.UnlockedActions);
            Assert.Equal(0, unlocked);
            Assert.NotSame(controller, player.impl.actionsController);
        }

        [Fact]
        public void HealthUpPickupRaisesThePlayersMaxHealth()
        {
            var player = PlayerRig.Scene();
            Engine.Step();
            var max = player.Health.Max;

            BloodlessUtils.Pickup(Resources.Load<InventoryItemBase>("Items/Upgrades/HealthUp"));

            Assert.Equal(max + 1, player.Health.Max);
            Assert.Equal(1, PlayerUpgrades.Instance.HealthIncreases);
        }
    }
}
