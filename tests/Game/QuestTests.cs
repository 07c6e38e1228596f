/*
 * Tests the quest runner. It checks that a triggered quest moves to its next step when an item is
 * picked up and moves its map pin with it. It checks tutorial messages built step by step in code,
 * which follow the active control scheme. It also checks quest prompts over a character. Quest
 * state and map pins are read from the shared game State.
 */
using System.Linq;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Quests;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using LanraRen.Common.Utils;
using UnityEngine;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class QuestTests : EngineTest
    {
        /// <summary>
        /// The placement names of the active quest pins, in the order the map progress holds them.
        /// </summary>
        static string[] Pins => State.MapProgress.ActiveQuestPinIds.Select(p => p.placement).ToArray();
        static QuestRunner Quests => State.QuestRunner;

        [Fact]
        public void G7_TriggeredQuestAdvancesOnPickupAndMovesItsMapPin()
        {
            EnterSlot(0, true);
            IngameScene();
            var giver = new GameObject("QuestGiver").AddComponent<QuestTrigger>();
            giver.quest = Resources.Load<QuestAsset>("Quests/LostLantern/LostLantern");
            // Firing the trigger starts the quest at its "find" step, which pins "Forest".
            giver.Fire();
            Assert.True(Quests.IsQuestStepActive("lost-lantern", "find"));
            Assert.Equal(new[] { "Forest" }, Pins);

            // Picking up the Lantern completes "find" and starts "return", which moves the pin to
            // "Village".
            Resources.Load<InventoryItemBase>("Items/Keys/Lantern").Pickup();
            Engine.Step();
            Assert.True(Quests.IsQuestStepComplete("lost-lantern", "find"));
            Assert.True(Quests.IsQuestStepActive("lost-lantern", "return"));
            Assert.Equal(new[] { "Village" }, Pins);
        }

        /// <summary>
        /// Null-conditional, so the property is null when no instruction popup is shown.
        /// </summary>
        static string InstructionText => Object.FindObjectOfType<GenericInstructionPopup>()?.text.text;

        [Fact]
        public void G7_AStepsTutorialMessageShowsItsTextUntilTheStepCompletes_TheInputVariantFollowsTheScheme()
        {
            EnterSlot(0, true);
            IngameScene();
            var quest = ScriptableObject.CreateInstance<QuestAsset>();
            quest.Info.Id = "dash-tutorial";
            var message = quest.AddNode<ShowTutorialMessageBehaviour>();
            message.localizationId = "tutorial_dash";
            var inputMessage = quest.AddNode<ShowInputTutorialMessageBehaviour>();
            inputMessage.message = "Press {0} to dash";
            inputMessage.replacements = new GenericDictionary<ControlSchemeId, string[]> { [ControlSchemeId.Keyboard] = new[] { "Space" }, [ControlSchemeId.Gamepad] = new[] { "B" } };
            // The quest is built by hand as a chain: the info node's "next" port feeds "read",
            // whose "next" feeds "press", and each step's "behaviours" port drives its own message
            // node.
            XNode.NodePort next = quest.Info.GetOutputPort("next");
            foreach (var (id, behaviour) in new (string, XNode.Node)[] { ("read", message), ("press", inputMessage) })
            {
                var step = quest.AddNode<QuestStepNode>();
                step.id = id;
                next.Connect(step.GetInputPort("previous"));
                step.GetOutputPort("behaviours").Connect(behaviour.GetInputPort("step"));
                // Moving on to this step's output is what links the following step after it
                // instead of to the quest info.
                next = step.GetOutputPort("next");
            }

            Quests.OnQuestTriggered(quest);
            Engine.Step();
            Assert.Equal("tutorial_dash", InstructionText);
            // Advancing "read" swaps its plain message for the input message; one second lets the
            // popups change over.
            Quests.TriggerStepAdvance(quest, "read");
            Run(1f);
            Assert.Equal("Press Space to dash", InstructionText);
            // Changing the control scheme rewrites the shown text right away, with no engine step,
            // from "Space" to "B".
            BloodlessInputManager.Instance.ChangeControlScheme("Gamepad");
            Assert.Equal("Press B to dash", InstructionText);

            Quests.TriggerStepAdvance(quest, "press");
            Run(1f);
            Assert.True(Quests.IsQuestComplete(quest));
            // Once the last step completes, the quest is complete and no instruction popup is
            // left.
            Assert.Null(InstructionText);
        }

        [Fact]
        public void QuestPromptShowsTodoOrDoneAndHidesWhileTheCharacterIsTalkedTo()
        {
            IngameScene();
            var npc = new GameObject("Kiku");
            // The character stays inactive while its parts and the prompt are set up, so they all
            // wake up already configured.
            npc.SetActive(false);
            npc.AddComponent<DialogueCharacter>().Id = "Kiku";
            var chat = npc.AddComponent<ChatInspectable>();
            chat.node = "KikuChat";
            var prompt = new GameObject("Prompt").AddComponent<QuestPromptController>();
            prompt.transform.SetParent(npc.transform);
            prompt.todoPrompt = new GameObject("Todo");
            prompt.donePrompt = new GameObject("Done");
            npc.SetActive(true);
            Engine.Step();

            var action = ScriptableObject.CreateInstance<SetQuestPromptAction>();
            action.characterId = "Kiku";
            action.state = QuestPromptStates.Available;
            action.FireAction();
            Assert.True(prompt.todoPrompt.activeSelf);
            Assert.False(prompt.donePrompt.activeSelf);
            action.state = QuestPromptStates.InProgress;
            action.FireAction();
            Assert.False(prompt.todoPrompt.activeSelf);
            Assert.True(prompt.donePrompt.activeSelf);

            // While the character is being talked to, the whole prompt object is hidden; after 0.1
            // second it is shown again.
            chat.Inspect(() => { });
            Assert.False(prompt.gameObject.activeSelf);
            Run(0.1f);
            Assert.True(prompt.gameObject.activeSelf);
        }
    }
}
