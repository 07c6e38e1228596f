using System.Linq;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Quests;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using UnityEngine;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class QuestTests : EngineTest
    {
        static string[] Pins => State.MapProgress.ActiveQuestPinIds.Select(p => p.placement).ToArray();
        static QuestRunner Quests => State.QuestRunner;

        [Fact]
        public void G7_TriggeredQuestAdvancesOnPickupAndMovesItsMapPin()
        {
            EnterSlot(0, true);
            IngameScene();
            var giver = new GameObject("QuestGiver").AddComponent<QuestTrigger>();
            giver.quest = Resources.Load<QuestAsset>("Quests/LostLantern/LostLantern");
            giver.Fire();
            Assert.True(Quests.IsQuestStepActive("lost-lantern", "find"));
            Assert.Equal(new[] { "Forest" }, Pins);

            Resources.Load<InventoryItemBase>("Items/Keys/Lantern").Pickup();
            Engine.Step();
            Assert.True(Quests.IsQuestStepComplete("lost-lantern", "find"));
            Assert.True(Quests.IsQuestStepActive("lost-lantern", "return"));
            Assert.Equal(new[] { "Village" }, Pins);
        }

        [Fact]
        public void QuestPromptShowsTodoOrDoneAndHidesWhileTheCharacterIsTalkedTo()
        {
            IngameScene();
            var npc = new GameObject("Kiku");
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

            chat.Inspect(() => { });
            Assert.False(prompt.gameObject.activeSelf);
            Run(0.1f);
            Assert.True(prompt.gameObject.activeSelf);
        }
    }
}
