/*
 * Dialogue continuity action that forces a quest forward to a chosen step, offering that quest's
 * step IDs as the choices for targetNode.
 */
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Quests;
using LanraRen.Common.Utils;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.Quests
{
    public class QuestSkipAction : ContinuityActionNode, IIdSetSource, ISource<QuestAsset>
    {
        public QuestAsset quest;
        public bool finishStep;
        [FromIdSet] public string targetNode;

        protected override void Fire()
        {
            var questRunner = MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
            // Triggering comes first, then the jump to targetNode, then the optional advance past
            // that step.
            questRunner.OnQuestTriggered(quest);
            questRunner.SkipQuestTo(quest, targetNode);
            if (finishStep)
            {
                questRunner.TriggerStepAdvance(quest, targetNode);
            }
        }

        QuestAsset ISource<QuestAsset>.value => quest;

        string[] IIdSetSource.GetIds()
        {
            // With no quest set there are no step IDs to offer, so an empty array is returned.
            if (quest == null)
            {
                return new string[0];
            }

            return quest.FindStepIds();
        }
    }
}
