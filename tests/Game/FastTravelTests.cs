/*
 * Tests of fast travel between stations. A station is unlocked by loading its scene and running
 * the local unlock command, which spends Mannen. Once two stations are unlocked there is a target:
 * the popup picks one, and a chat with FastTravelBird then carries the player there through a
 * portal. Forest and Village are both built as plain gameplay scenes, so loading either one
 * succeeds.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.Common.Dialogue;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class FastTravelTests : EngineTest
    {
        static DialogueManager Dialogue => MonoSingleton<DialogueManager>.Instance;
        /// <summary>
        /// Read through the state manager on every access, so it reflects the map progress at that
        /// moment, including after LoadSaveData.
        /// </summary>
        static BloodlessMapProgress.FastTravel FastTravel => State.MapProgress.fastTravel;

        /// <summary>The player walks to the station of the scene and pays for it there.</summary>
        static void UnlockStationIn(string scene)
        {
            SceneManager.LoadScene(scene);
            // One second lets the scene finish loading before the unlock command, which acts on
            // the station of the current scene.
            Run(1f);
            Dialogue.Runner.RunCommand("fast_travel_perform_unlock_local");
        }

        [Fact]
        public void G8_TwoUnlockedStationsGiveATarget_ChoosingOneExitsByPortalWithFastTravelEntrance()
        {
            EnterSlot(0, true);
            // Both scene names get the same builder, so loading either gives a gameplay scene with
            // a player.
            SceneManager.SceneBuilders["Forest"] = SceneManager.SceneBuilders["Village"] = _ => BuildIngameScene();
            IngameScene();
            State.Economy.MannenWallet.Gain(100);
            UnlockStationIn("Forest");
            // A single station leaves nowhere to travel to.
            Assert.False(FastTravel.HasTarget);
            UnlockStationIn("Village");
            Assert.True(FastTravel.HasTarget);
            // The two unlocks use up the 100 exactly, 50 each, which is the cost the second test
            // reads.
            Assert.Equal(0, State.Economy.MannenWallet.Balance);

            var done = false;
            Dialogue.Runner.RunCommand("fast_travel_popup_open", () => done = true);
            Run(0.5f);
            // Clicks the Forest entry among the popup's choices, then submits; done turns true
            // only after the popup command has finished.
            foreach (var el in Object.FindObjectsOfType<FastTravelSelectionEl>())
                if (el.Item.SceneId == "Forest") el.GetComponent<Button>().onClick.Invoke();
            Run(0.1f);
            Press("Input/Actions/UISubmit");
            Run(3f);
            Assert.True(done);

            // The chosen trip is carried out by the bird's chat, which loads Forest through a
            // portal with the entrance fast_travel.
            Dialogue.StartChat("FastTravelBird");
            Run(2f);
            Assert.Equal("Forest", SceneManager.GetActiveScene().name);
            Assert.Equal("fast_travel", MonoSceneManager.Instance.PortalEntrance);
            Assert.Equal(MonoSceneManager.SceneTransitionMode.Portal, MonoSceneManager.Instance.LatestSceneTransition);

            // A save made before any station was stored loads with none unlocked.
            State.MapProgress.LoadSaveData(new BloodlessMapProgress.SaveData());
            Assert.False(FastTravel.HasTarget);
        }
    
        [Fact]
        public void UnlockIsPossibleOnlyWithFunds_AndBackingOutOfTheChoiceStaysInTheScene()
        {
            EnterSlot(0, true);
            SceneManager.SceneBuilders["Forest"] = SceneManager.SceneBuilders["Village"] = _ => BuildIngameScene();
            IngameScene();
            SceneManager.LoadScene("Forest");
            Run(1f);
            // An empty wallet refuses the unlock; the cost is 50, and one gain of 50 makes it
            // possible.
            Assert.False((bool)Dialogue.Runner.CallFunction("fast_travel_local_unlock_possible"));
            Assert.Equal(50, Dialogue.Runner.CallFunction("fast_travel_local_unlock_cost"));
            State.Economy.MannenWallet.Gain(50);
            Assert.True((bool)Dialogue.Runner.CallFunction("fast_travel_local_unlock_possible"));

            Dialogue.Runner.RunCommand("fast_travel_popup_open");
            Run(0.5f);
            // Closing the popup without choosing leaves the player in Forest after the bird's
            // chat, with $fast_travel_accepted false.
            Object.FindObjectOfType<FastTravelSelectionPopup>().Close();
            Dialogue.StartChat("FastTravelBird");
            Run(2f);
            Assert.Equal("Forest", SceneManager.GetActiveScene().name);
            Assert.True(Dialogue.Runner.VariableStorage.TryGetValue<bool>("$fast_travel_accepted", out var accepted) && !accepted);
        }
    }
}
