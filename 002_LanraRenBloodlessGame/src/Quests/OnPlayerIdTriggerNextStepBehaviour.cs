/*
 * Quest step behaviour that registers a callback under triggerId on the scene player's body id
 * trigger and finishes the step when that id fires.
 */
using JammerTools.Common;

using LanraRen.Common.Quests;

using LanraRen.GameStructure;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class OnPlayerIdTriggerNextStepBehaviour : QuestStepBehaviourNode<OnPlayerIdTriggerNextStepBehaviour, OnPlayerIdTriggerNextStepBehaviour.Instance>

    {

        public string triggerId;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<OnPlayerIdTriggerNextStepBehaviour, Instance>

        {

            /// <summary>
            /// Cached at step begin, so removal targets the same player the callback was registered
            /// on.
            /// </summary>
            private PlayerCharacter player;



            public Instance(QuestStepInstance step, OnPlayerIdTriggerNextStepBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {

                player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();

                player.body.idTrigger.Register(node.triggerId, OnFired);

            }



            private void OnFired()

            {

                step.OnFinishCondition();

            }



            public override void OnStepComplete()

            {

                // The callback is removed one frame later through Wait.OneFrameThenDo, not during
                // OnStepComplete itself.
                Wait.OneFrameThenDo(() => {

                    player.body.idTrigger.Remove(node.triggerId, OnFired);

                });

            }

        }

    }

}
