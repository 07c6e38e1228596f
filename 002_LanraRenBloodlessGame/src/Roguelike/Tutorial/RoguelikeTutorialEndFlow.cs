/*
 * Ends the roguelike tutorial once a given quest is complete. Construction registers a refresh
 * listener for finalTutorial. Each refresh checks whether the quest is complete; if it is, player
 * control is disabled and the default fade-out runs, after which the tutorial runner finishes the
 * tutorial. Cleanup removes the same listener.
 */
using System;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Tutorial
{
    public class RoguelikeTutorialEndFlow
    {
        [Serializable]
        public class Parameters
        {
            public QuestAsset finalTutorial;
        }
        private Parameters parameters;
        private readonly QuestRunner questRunner;

        public RoguelikeTutorialEndFlow(Parameters parameters)
        {
            this.parameters = parameters;
            questRunner = MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
            Init();
        }
        
        public void Cleanup()
        {
            questRunner.DeregisterRefreshListener(parameters.finalTutorial, QuestCompleted);
        }
        
        private void Init()
        {
            questRunner.RegisterRefreshListener(
                parameters.finalTutorial, QuestCompleted);
        }

        /// <summary>
        /// Refreshes can arrive before the quest is complete, so each one checks completion before
        /// finishing.
        /// </summary>
        private void QuestCompleted()
        {
            if (questRunner.IsQuestComplete(parameters.finalTutorial))
            {
                OnFinished();
            }
        }
        
        private void OnFinished()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            // Control is disabled before the fade starts, so the player cannot act during the
            // transition; this class never removes the condition.
            player.AddDisableControlCondition();
            BloodlessUtils.DoDefaultFadeoutTransition(() =>
            {
                RoguelikeRunner.Instance.TutorialRunner.FinishTutorial();
            });
        }
    }
}
