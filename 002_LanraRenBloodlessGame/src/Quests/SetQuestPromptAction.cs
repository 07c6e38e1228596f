/*
 * Continuity action that sets the quest prompt state on the dialogue character with the given id.
 */
using JammerTools.Common;

using LanraRen.Basics;

using LanraRen.Common.Dialogue;

using LanraRen.Common.Quests;



namespace LanraRen.BloodlessGame.Quests

{
    public class SetQuestPromptAction : ContinuityActionNode

    {

        public string characterId;

        public QuestPromptStates state;



        protected override void Fire()

        {

            var character = DialogueManager.Instance.GetCharacter(characterId);

            // An unknown character is ignored silently, while a missing prompt is logged as an
            // error.
            if (!character) return;

            // The true argument includes inactive children in the search.
            var prompt = character.gameObject.GetComponentInChildren<QuestPromptController>(true);

            if (!prompt)

            {

                UnityEngine.Debug.LogError($"Set quest prompt to {state} on {characterId}: Missing quest prompt in character");

                return;

            }

            prompt.Set(state);

        }

    }

}
