/*
 * Quest step behaviour that force-pauses the main scene through BloodlessScenePauser, either when
 * its step begins or when it completes, depending on mode.
 */
using LanraRen.Common.Quests;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class OpenPausePopupBehaviour : QuestStepBehaviourNode<OpenPausePopupBehaviour, OpenPausePopupBehaviour.Instance>

    {

        public Mode mode;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<OpenPausePopupBehaviour, Instance>

        {

            public Instance(QuestStepInstance step, OpenPausePopupBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {

                if (this.node.mode == Mode.StepBegin)

                {

                    TriggerPause();

                }

            }



            public override void OnStepComplete()

            {

                if (this.node.mode == Mode.StepComplete)

                {

                    TriggerPause();

                }

            }



            private static void TriggerPause()

            {

                // Looks up the pauser on every call; FindObjectOfType finds only active objects
                // and returns null when none exists, so one must be active in a loaded scene.
                UnityEngine.Object.FindObjectOfType<BloodlessScenePauser>().PauseMainForce();

            }

        }



        public enum Mode { StepBegin, StepComplete }

    }

}
