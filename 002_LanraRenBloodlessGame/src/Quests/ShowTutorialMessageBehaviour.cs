/*
 * Quest step behaviour that spawns an instruction popup when its step begins, passes the node's
 * localizationId string to ShowMessage, and closes the popup when the step completes.
 */
using LanraRen.Common.Quests;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class ShowTutorialMessageBehaviour : QuestStepBehaviourNode<ShowTutorialMessageBehaviour, ShowTutorialMessageBehaviour.Instance>

    {

        public string localizationId;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<ShowTutorialMessageBehaviour, Instance>

        {

            /// <summary>
            /// Spawned in OnStepBegin and closed in OnStepComplete, so begin must run first.
            /// </summary>
            private GenericInstructionPopup instance;



            public Instance(QuestStepInstance step, ShowTutorialMessageBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {

                this.instance = Basics.MonoSingleton<LanraRen.Common.UI.PopupManager>.Instance.SpawnPopup<GenericInstructionPopup>();

                this.instance.ShowMessage(node.localizationId);

            }



            public override void OnStepComplete()

            {

                this.instance.Close();

            }

        }

    }

}
