/*
 * Tests of the game's Yarn dialogue commands, run through the DialogueManager runner. open_gate
 * and close_gate act on the gate with a given dialogue id and store its state on the global
 * blackboard under its GuidObject id. set_rain toggles the object that carries the rain id, and
 * the $lantern variable follows whether the lantern key is held.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Content;
using LanraRen.Blackboards;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Ids;
using LanraRen.Common.ItemSystem;
using LanraRen.GameStructure;
using UnityEngine;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class DialogueCommandTests : EngineTest
    {
        static DialogueManager Dialogue => MonoSingleton<DialogueManager>.Instance;

        /// <summary>A gameplay scene with a gate reached by id "g1".</summary>
        static Gate BuildSceneWithGate()
        {
            IngameScene();

            var go = new GameObject("Gate");
            // The gate stays inactive while its ids, doors and sprites are wired, so its
            // components start with every field set; the step after activation lets them start.
            go.SetActive(false);
            go.AddComponent<GuidObject>().objID = "gate-g1";
            go.AddComponent<DialogueObject>().Id = "g1";
            var gate = go.AddComponent<Gate>();
            gate.doors = new GameObject("Doors").transform;
            gate.doors.SetParent(go.transform);
            gate.left = new GameObject("Left").AddComponent<SpriteRenderer>();
            gate.right = new GameObject("Right").AddComponent<SpriteRenderer>();
            gate.left.transform.SetParent(gate.doors);
            gate.right.transform.SetParent(gate.doors);
            go.SetActive(true);
            Engine.Step();
            return gate;
        }

        static bool RunCommand(string command)
        {
            var done = false;
            // done turns true only if the command calls back within one second of game time; a
            // command that never finishes returns false.
            Dialogue.Runner.RunCommand(command, () => done = true);
            Run(1f);
            return done;
        }

        [Fact]
        public void G12_OpenGateCommandOpensTheGateAndStoresItsState_DialogueKeysFollowInventory()
        {
            var gate = BuildSceneWithGate();
            Assert.True(RunCommand("open_gate g1"));
            Assert.True(gate.IsOpen);
            // When open, the left door sits at local x = -1; the sign flip compares it to 1 within
            // 3 decimals.
            Assert.Equal(1f, gate.left.transform.localPosition.x * -1, 3);
            // The state is stored under the GuidObject id gate-g1, not the dialogue id g1; if
            // nothing were stored, GetValueOrCreateDefault would return the default State.
            Assert.True(MonoSingleton<BlackboardManager>.Instance.GetValueOrCreateDefault("gate-g1", BlackboardScope.Global, new Gate.State()).isOpen);

            var lantern = Resources.Load<InventoryItemBase>("Items/Keys/Lantern");
            lantern.Pickup();
            Assert.True(Dialogue.Runner.VariableStorage.TryGetValue<bool>("$lantern", out var held) && held);
            // Spending the one lantern sets $lantern back to false.
            lantern.GetInventory().Spend(lantern, 1);
            Assert.True(Dialogue.Runner.VariableStorage.TryGetValue<bool>("$lantern", out held) && !held);
        }
    
        [Fact]
        public void CloseGateStoresItClosed_AnUnknownGateLetsTheDialogueGoOn_SetRainTogglesTheRainObject()
        {
            var gate = BuildSceneWithGate();
            // No gate has the id g2, yet the command still calls back, so the dialogue is not left
            // waiting.
            Assert.True(RunCommand("close_gate g2"));
            // The gate is opened first, so closing it shows a real change of state.
            RunCommand("open_gate g1");
            Assert.True(RunCommand("close_gate g1"));
            Assert.False(gate.IsOpen);
            Assert.False(MonoSingleton<BlackboardManager>.Instance.GetValueOrCreateDefault("gate-g1", BlackboardScope.Global, new Gate.State()).isOpen);

            var rain = new GameObject("Rain");
            // set_rain reaches any object tagged with the rain id, and its activeSelf follows the
            // argument.
            rain.AddComponent<DialogueObject>().Id = BloodlessDialogueCommands.RAIN_TOGGLE_ID;
            RunCommand("set_rain false");
            Assert.False(rain.activeSelf);
            RunCommand("set_rain true");
            Assert.True(rain.activeSelf);
        }
    }
}
