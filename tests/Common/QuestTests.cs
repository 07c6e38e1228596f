/*
 * Runs quests built in code through the game's quest runner, checking step progress, flags,
 * toggled objects and achievements. Var creates game-scoped blackboard variables with a given id.
 * Quest chains step nodes behind the quest info node, sharing one behaviour that moves to the next
 * step when the trigger fires. Runner sets the regular game mode, then reads the runner from the
 * game state manager. Each fact triggers a quest, fires the trigger once per step, and reads back
 * step and completion state by quest asset or quest id.
 */
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.Quests;
using LanraRen.Common.Quests;
using LanraRen.Common.Quests.Achievements;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class QuestTests : EngineTest
    {
        static T Var<T>(string id) where T : BlackboardVariable
        {
            var variable = ScriptableObject.CreateInstance<T>();
            // The scope is written as its integer value, the form JsonUtility uses for enums. The
            // id is interpolated raw into the JSON.
            JsonUtility.FromJsonOverwrite($"{{\"_id\":\"{id}\",\"scope\":{(int)BlackboardScope.Game}}}", variable);
            return variable;
        }

        // A quest whose steps each finish when the trigger fires.
        static QuestAsset Quest(string id, TriggerVariable trigger, int steps)
        {
            var quest = ScriptableObject.CreateInstance<QuestAsset>();
            quest.Info.Id = id;
            // One behaviour node serves every step: each step's behaviours output connects to its
            // step input.
            var behaviour = quest.AddNode<OnTriggerNextStepBehaviour>();
            behaviour.trigger = trigger;
            // The next variable starts at the info node's output and moves to each new step's
            // output, so the steps link in order from step1 to the last.
            XNode.NodePort next = quest.Info.GetOutputPort("next");
            for (var i = 1; i <= steps; i++)
            {
                var step = quest.AddNode<QuestStepNode>();
                // Step ids run step1, step2 and so on, and the facts query them by these names.
                step.id = "step" + i;
                next.Connect(step.GetInputPort("previous"));
                step.GetOutputPort("behaviours").Connect(behaviour.GetInputPort("step"));
                next = step.GetOutputPort("next");
            }
            return quest;
        }

        // The game's quest runner, reached as the scene's quest context reaches it.
        static QuestRunner Runner()
        {
            PersistenceManager.Instance.SetGameMode(BloodlessGameMode.Regular);
            return BloodlessGameStateManager.Instance.QuestRunner;
        }

        [Fact]
        public void C9_TwoStepQuestCompletesOnTwoTriggers_RaisesFlags_TogglesObjects_AwardsAchievement()
        {
            var runner = Runner();
            var knock = Var<TriggerVariable>("knock");
            var quest = Quest("visit", knock, 2);
            FlagVariable during = Var<FlagVariable>("visiting"), after = Var<FlagVariable>("visited");
            quest.Info.flagsToRaiseDuring = new[] { during };
            quest.Info.flagsToRaiseAfter = new[] { after };
            quest.Info.questAchievement = Resources.Load<AchievementNode>("Achievements/Main/CompleteStory");
            var reward = new GameObject("Reward");
            reward.SetActive(false);
            var toggles = new GameObject("Toggles");
            toggles.SetActive(false);
            // The object stays inactive while the toggle is configured and is activated last, so
            // the toggle sees its mode, quest and targets already set.
            toggles.AddComponent<BloodlessQuestContext>();
            var byQuest = toggles.AddComponent<ToggleObjectsByQuest>();
            byQuest.mode = QuestToggleBase.Mode.QuestComplete;
            byQuest.targetQuest = quest;
            byQuest.toggleTarget = ToggleObjectsByQuest.Target.Custom;
            byQuest.targets = new[] { reward };
            toggles.SetActive(true);
            Engine.Step();
            // The loaded achievement is counted as locked here; the count should reach 0 once the
            // quest awards it.
            Assert.Equal(1, AchievementOperations.GetLockedAchievementCount());

            // Triggering the quest starts step1 and raises the during flag.
            runner.OnQuestTriggered(quest);
            Assert.True(during.IsUp);
            knock.Fire();
            Assert.True(runner.IsQuestStepComplete(quest, "step1"));
            Assert.False(runner.IsQuestComplete(quest));
            // The second fire finishes step2 and the quest. The during flag is lowered, the after
            // flag raised, the reward enabled by the QuestComplete toggle, and the achievement
            // unlocked.
            knock.Fire();

            Assert.True(runner.IsQuestComplete(quest));
            Assert.False(during.IsUp);
            Assert.True(after.IsUp);
            Assert.True(reward.activeSelf);
            Assert.Equal(0, AchievementOperations.GetLockedAchievementCount());
        }

        [Fact]
        public void TriggerOutsideAStepIsIgnored_RunningQuestIsNotRestarted_OnlyRepeatableQuestsRunAgain()
        {
            var runner = Runner();
            var knock = Var<TriggerVariable>("knock");
            var quest = Quest("once", knock, 2);
            // No quest is running yet, so this fire advances nothing.
            knock.Fire();
            runner.OnQuestTriggered(quest);
            Assert.True(runner.IsQuestStepActive("once", "step1"));
            knock.Fire();
            // Triggering a quest that is already running leaves it on step2 instead of restarting
            // it at step1.
            runner.OnQuestTriggered(quest);
            Assert.True(runner.IsQuestStepActive("once", "step2"));
            knock.Fire();
            Assert.True(runner.IsQuestComplete(quest));
            // A completed quest that is not repeatable is not started again.
            runner.OnQuestTriggered(quest);
            Assert.False(runner.IsQuestActive(quest));

            var again = Quest("again", knock, 1);
            again.Info.repeatable = true;
            runner.OnQuestTriggered(again);
            knock.Fire();
            runner.RegisterRefreshListener(again, () => { });
            Assert.True(runner.IsQuestComplete(again));
            // Because the quest is repeatable, the completed quest becomes active again.
            runner.OnQuestTriggered(again);
            Assert.True(runner.IsQuestActive(again));
        }
    }
}
