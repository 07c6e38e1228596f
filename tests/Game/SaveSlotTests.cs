/*
 * Tests save slots. A regular save made with money, an item, a visited scene, a quest and a
 * checkpoint must show up in the slot info after a reset, come back on load and be gone after a
 * delete. Slot calls must throw until a game mode is set. A new slot past the end fills the gap
 * with empty slots, and each mode keeps its own slots. Played time must add up across saves.
 */
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class SaveSlotTests : EngineTest
    {
        static InventoryItemBase HealthUp => Resources.Load<InventoryItemBase>("Items/Upgrades/HealthUp");

        [Fact]
        public void G2_SaveSlotZero_RestartShowsSave_LoadRestoresState_DeleteEmptiesSlot()
        {
            EnterSlot(0, true);
            State.Economy.MannenWallet.Gain(120);
            HealthUp.Pickup();
            State.MapProgress.OnSceneVisited("Forest");
            State.QuestRunner.OnQuestTriggered(Resources.Load<QuestAsset>("Quests/LostLantern/LostLantern"));
            // Touching the checkpoint is the step that writes this state to disk for the slot info
            // read after the reset.
            TouchCheckpoint("Forest", "forest-shrine");

            Engine.Reset();
            // The mode has to be set again after each reset, because slot calls throw without one.
            Persistence.SetGameMode(BloodlessGameMode.Regular);
            var slot = Persistence.GetSaveSlotInfo(0);
            Assert.True(slot.hasSave);
            Assert.Equal(120, slot.mannen);
            Assert.Equal("Forest", slot.currentScene);

            EnterSlot(0, false);
            State.PerformLoad();
            Assert.Equal(120, State.Economy.MannenWallet.Balance);
            Assert.Equal(1, HealthUp.GetCount());
            Assert.True(State.MapProgress.HasVisitedScene("Forest"));
            Assert.True(State.QuestRunner.IsQuestStepActive("lost-lantern", "find"));
            Assert.Equal("Forest", MonoSceneManager.Instance.CheckpointSceneId);
            Assert.Equal("forest-shrine", MonoSceneManager.Instance.CheckpointId);

            Persistence.DeleteSave(0, BloodlessGameMode.Regular);
            Engine.Reset();
            Persistence.SetGameMode(BloodlessGameMode.Regular);
            Assert.False(Persistence.GetSaveSlotInfo(0).hasSave);
        }
    
        [Fact]
        public void SlotCallsNeedAGameMode_NewSlotPastTheEndFillsTheGapWithEmptySlots()
        {
            // No game mode is set yet, so the slot call throws.
            Assert.ThrowsAny<System.Exception>(() => Persistence.GetNextSaveSlot());

            Persistence.SetGameMode(BloodlessGameMode.Regular);
            // Creating slot 2 in an empty mode also lists slots 0 and 1, both empty, so the next
            // free slot is 3.
            Persistence.CreateNewSaveSlot(2, BloodlessDifficultySetting.Easy);
            Assert.Equal(3, Persistence.GetNextSaveSlot());
            Assert.Equal(new[] { 0, 1, 2 }, System.Array.ConvertAll(Persistence.ActiveModeSlotInfos, s => s.slotIndex));
            Assert.False(Persistence.GetSaveSlotInfo(1).hasSave);
            Assert.True(Persistence.GetSaveSlotInfo(2).IsEasyMode);
            // Asking for slot 7, beyond the list, still gives info that carries index 7.
            Assert.Equal(7, Persistence.GetSaveSlotInfo(7).slotIndex);

            Persistence.SetGameMode(BloodlessGameMode.Roguelike);
            // Roguelike slots are counted apart from regular ones, so that mode's next slot is
            // still 0.
            Assert.Equal(0, Persistence.GetNextSaveSlot());
        }

        [Fact]
        public void PlayedTimeAddsUpAcrossSessions()
        {
            EnterSlot(0, true);
            Run(2f);
            State.PerformPersistenceSave();
            Engine.Reset();

            EnterSlot(0, false);
            State.PerformLoad();
            Run(3f);
            State.PerformPersistenceSave();
            // 2 seconds from the first session plus 3 from the second give 5; the range allows for
            // stepping by whole frames.
            Assert.InRange(Persistence.GetSaveSlotInfo(0).playedTime, 4.9f, 5.1f);
        }
    }
}
