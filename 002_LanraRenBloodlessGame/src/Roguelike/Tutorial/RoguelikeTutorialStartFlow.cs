/*
 * Starts the roguelike tutorial scene. Construction tells the tutorial runner the scene began. If
 * none of the configured quests is complete, it saves the starting checkpoint, moves the player
 * there, resets action unlocks and can start the sprint tutorial quest.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Tutorial
{
    public class RoguelikeTutorialStartFlow
    {
        private readonly Parameters parameters;
        private readonly QuestRunner questRunner;

        public RoguelikeTutorialStartFlow(Parameters parameters)
        {
            this.parameters = parameters;
            // The quest runner is captured before Init, which relies on it.
            questRunner = MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
            Init();
        }

        private void Init()
        {
            // The runner is notified on every construction, whether or not the tutorial start
            // sequence then runs.
            RoguelikeRunner.Instance.TutorialRunner.OnTutorialSceneStarted();

            // The start sequence runs only when no listed quest is complete. An empty list also
            // makes this true.
            if (parameters.quests.All(q => !questRunner.IsQuestComplete(q)))
            {
                TriggerTutorialStartFlow();
            }
        }

        private void TriggerTutorialStartFlow()
        {
            // The checkpoint is saved, and then the player is placed on the checkpoint's player
            // spot.
            parameters.startingCheckpoint.Save();
            MonoScene.Current.GetSceneComponent<PlayerCharacter>().transform.position =
                parameters.startingCheckpoint.PlayerSpot;

            // Action unlocks go back to their reset state, so the tutorial begins from the reset
            // set of actions.
            MonoSingleton<BloodlessGameStateManager>.Instance.Upgrades.ActionsUnlockStatus.Reset();

            if (parameters.autoStartSprintTutorial)
            {
                // The sprint tutorial quest is triggered only when auto-start is enabled.
                questRunner.OnQuestTriggered(parameters.sprintTutorial);
            }
        }

        [System.Serializable]
        public class Parameters
        {
            /// <summary>
            /// Checkpoint that is saved and used as the player's start position.
            /// </summary>
            public ManualCheckpoint startingCheckpoint;
            public bool autoStartSprintTutorial;
            public QuestAsset sprintTutorial;
            /// <summary>
            /// Quests checked for completion; completing any one of them skips the start sequence.
            /// </summary>
            public List<QuestAsset> quests;
        }
    }
}
