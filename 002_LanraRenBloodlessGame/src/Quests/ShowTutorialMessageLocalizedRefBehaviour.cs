/*
 * Quest step behaviour that spawns an instruction popup at step begin, gives it the node's
 * LocalizedString message, and closes it at step completion.
 */
using LanraRen.Common.Quests;

using UnityEngine.Localization;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class ShowTutorialMessageLocalizedRefBehaviour : QuestStepBehaviourNode<ShowTutorialMessageLocalizedRefBehaviour, ShowTutorialMessageLocalizedRefBehaviour.Instance>

    {

        public LocalizedString message;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<ShowTutorialMessageLocalizedRefBehaviour, Instance>

        {

            /// <summary>
            /// Held between begin and completion; completion expects begin to have spawned it.
            /// </summary>
            private GenericInstructionPopup instance;



            public Instance(QuestStepInstance step, ShowTutorialMessageLocalizedRefBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {

                this.instance = Basics.MonoSingleton<LanraRen.Common.UI.PopupManager>.Instance.SpawnPopup<GenericInstructionPopup>();

                // Passes the LocalizedString itself rather than a plain string, so the popup's
                // LocalizedString overload of ShowMessage is used.
                this.instance.ShowMessage(node.message);

            }



            public override void OnStepComplete()

            {

                this.instance.Close();

            }

        }

    }

}
