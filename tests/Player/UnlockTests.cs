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
        /// <summary>An action set whose one action dashes on a dash press.</summary>
        static PlayerActionSetGraph DashSet(string id)
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            // This ID is what the save data lists once the unlock is stored.
            PlayerRig.Set(graph, "_id", id);
            PlayerRig.Action(graph.info, InputCommand.Dash, InputMode.Press, out DashResultNode dash);
            dash.dash = new DashConfigs { startTriggers = new string[0], tags = new string[0] };
            return PlayerRig.Loaded(graph);
        }

        static string DashPressed(PlayerCharacter player)
        {
            player.impl.actionsController.OnInput(new ComboInput(InputCommand.Dash, InputMode.Press, Vector2.right));
            return player.ActionState;
        }

        /// <summary>A checkpoint on the player's spot, as the scene file holds it (no save file written).</summary>
        static void CheckpointAt(Vector3 spot)
        {
            var go = new GameObject("Checkpoint");
            // The object stays inactive during setup, so Unity defers Awake and OnEnable until the
            // ID and persistence flag are set.
            go.SetActive(false);
            go.transform.position = spot;
            // A trigger on the player's spot, so the player overlaps it and the next step reaches
            // the checkpoint.
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<GuidObject>().objID = "checkpoint-1";
            PlayerRig.Set(go.AddComponent<Checkpoint>(), "persistenceSave", false);
            go.SetActive(true);
        }

        [Fact]
        public void P15_UnlockedActionRebuildsTheControllerButIsSavedOnlyAtACheckpoint()
        {
            var player = PlayerRig.Scene();
            Engine.Step();
            var upgrades = PlayerUpgrades.Instance;
            var dash = DashSet("actions-dash");
            Assert.Equal("FreeMoveState", DashPressed(player));
            var unlocked = 0;
            upgrades.ActionsUnlockStatus.ActionUnlocked += () => unlocked++;

            upgrades.ActionsUnlockStatus.UnlockAction(dash);

            Assert.Equal(1, unlocked);
            Assert.Equal("PlayerDashState", DashPressed(player));
            // Unlocking changes the controller at once but stores nothing yet.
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
            var dash = DashSet("actions-dash");
            status.UnlockAction(dash);
            // A second unlock of the same set must not add a second entry.
            status.UnlockAction(dash);
            Assert.Single(status.UnlockedActions);

            var unlocked = 0;
            // Subscribed after the unlocks, so any count here could only come from Reset.
            status.ActionUnlocked += () => unlocked++;
            status.Reset();
            Assert.Empty(status.UnlockedActions);
            Assert.Equal(0, unlocked);
            // Reset also takes the dash out of the controller.
            Assert.Equal("FreeMoveState", DashPressed(player));
        }

        [Fact]
        public void HealthUpPickupRaisesThePlayersMaxHealth()
        {
            var player = PlayerRig.Scene();
            Engine.Step();
            var max = player.Health.Max;

            BloodlessUtils.Pickup(Resources.Load<InventoryItemBase>("Items/Upgrades/HealthUp"));

            // One pickup adds exactly one to Max and to the increase count.
            Assert.Equal(max + 1, player.Health.Max);
            Assert.Equal(1, PlayerUpgrades.Instance.HealthIncreases);
        }
    }
}
