/*
 * Quest step behaviour that opens an instruction popup for the length of the step. It fills the
 * popup's message with strings for the active control scheme and rebuilds the text whenever the
 * scheme changes.
 */
using LanraRen.BloodlessGame.Input;

using LanraRen.Common.Quests;

using LanraRen.Common.Utils;

using XNode;



namespace LanraRen.BloodlessGame.Quests

{

    public class ShowInputTutorialMessageBehaviour : QuestStepBehaviourNode<ShowInputTutorialMessageBehaviour, ShowInputTutorialMessageBehaviour.Instance>

    {

        [UnityEngine.TextArea]

        public string message;

        /// <summary>
        /// Format arguments for message, keyed by control scheme; each scheme that can become
        /// active needs an entry.
        /// </summary>
        public GenericDictionary<ControlSchemeId, string[]> replacements;



        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);



        public class Instance : QuestStepBehaviourInstance<ShowInputTutorialMessageBehaviour, Instance>

        {
            private GenericInstructionPopup instance;

            private BloodlessInputManager inputManager;



            public Instance(QuestStepInstance step, ShowInputTutorialMessageBehaviour node) : base(step, node) { }



            public override void OnStepBegin()

            {

                this.instance = Basics.MonoSingleton<LanraRen.Common.UI.PopupManager>.Instance.SpawnPopup<GenericInstructionPopup>();



                this.inputManager = Basics.MonoSingleton<BloodlessInputManager>.Instance;

                // Subscribed before the first refresh, and removed in OnStepComplete before the
                // popup closes.
                this.inputManager.ControlSchemeChanged += RefreshMessage;



                this.RefreshMessage();

            }



            private void RefreshMessage()

            {

                var arr = this.node.replacements[inputManager.ActiveControlScheme];

                var format = this.node.message;

                // The array supplies the format arguments: "Press {0}" with ["Space"] gives "Press
                // Space"; a placeholder index beyond the array throws FormatException.
                var text = string.Format(format, arr);

                instance.ShowMessage(text);

            }



            public override void OnStepComplete()

            {

                this.inputManager.ControlSchemeChanged -= RefreshMessage;

                this.instance.Close();

            }

        }

    }

}
