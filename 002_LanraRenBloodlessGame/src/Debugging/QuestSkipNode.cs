/*
 * Pushes each listed quest forward to a target step. Quests not yet active are triggered first,
 * and quests already complete are left alone.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.Quests;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class QuestSkipNode : ActionButtonActionNodeBase
    {
        [Serializable]
        public class Entry
        {
            public QuestAsset questAsset;
            public int step;
        }

        public Entry[] entries;

        public override void Fire()
        {
            var runner = BloodlessGameStateManager.Instance.QuestRunner;
            foreach (var entry in entries)
            {
                var quest = entry.questAsset;
                if (runner.IsQuestComplete(quest))
                    continue;
                if (!runner.IsQuestActive(quest))
                    runner.OnQuestTriggered(quest);

                // Advances one step at a time and stops early if the quest completes. A target at
                // or below the current step index advances nothing.
                while (!runner.IsQuestComplete(quest) && runner.GetQuestStepIndex(quest) < entry.step)
                    runner.DebugAdvanceActiveQuestStep(quest);
            }
        }
    }
}
