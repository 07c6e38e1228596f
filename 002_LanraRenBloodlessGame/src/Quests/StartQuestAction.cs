/*
 * Continuity action that, when fired, passes its quest asset to the game state manager's quest
 * runner as a triggered quest.
 */
using LanraRen.BloodlessGame.Input;

using LanraRen.Common.Dialogue;

using LanraRen.Common.ItemSystem;

using LanraRen.Common.Quests;

namespace LanraRen.BloodlessGame.Quests

{

    public class StartQuestAction : ContinuityActionNode

    {

        public QuestAsset quest;



        protected override void Fire()

        {

            BloodlessGameStateManager.Instance.QuestRunner.OnQuestTriggered(this.quest);

        }

    }

}
