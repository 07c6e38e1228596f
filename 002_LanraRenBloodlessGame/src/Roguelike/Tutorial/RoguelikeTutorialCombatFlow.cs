/*
 * Ties a tutorial quest to an encounter. If the quest is already complete on construction, the
 * encounter object is deactivated and no handlers are attached. Otherwise, starting combat
 * triggers the quest if it is not active, unlocks the configured action and item, and advances to
 * startStep. Finishing the first wave advances to firstWaveStep. Finishing the encounter saves the
 * checkpoint and advances to endStep. Any step left empty is skipped.
 */
using System;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Tutorial
{
    public class RoguelikeTutorialCombatFlow
    {
        [Serializable]
        public class Parameters
        {
            public Encounter encounter;
            public PlayerActionSetGraph startUnlock;
            public InventoryItemBase startItemUnlock;
            public QuestAsset quest;
            public ManualCheckpoint checkpoint;
            public string startStep;
            public string firstWaveStep;
            public string endStep;
        }
        private readonly Parameters parameters;
        private readonly QuestRunner questRunner;

        public RoguelikeTutorialCombatFlow(Parameters parameters)
        {
            this.parameters = parameters;
            questRunner = MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
            Init();
        }
        
        private void Init()
        {
            // Handlers are attached only while the quest is unfinished; a completed quest leaves
            // the encounter switched off.
            if (questRunner.IsQuestComplete(parameters.quest))
            {
                parameters.encounter.gameObject.SetActive(false);
                return;
            }
            parameters.encounter.EndingComplete += OnEncounterFinished;
            parameters.encounter.CombatStarted += OnCombatStart;
            parameters.encounter.WaveFinished += OnWaveFinished;
        }

        private void OnWaveFinished(int index)
        {
            // Only the wave with index 0 advances the quest; later waves are ignored.
            if (index == 0)
            {
                AdvanceQuestStep(parameters.firstWaveStep);
            }
        }

        private void OnCombatStart(Encounter encounter)
        {
            // The quest is triggered only when it is not already active, so a second combat start
            // does not trigger it again.
            if (!questRunner.IsQuestActive(parameters.quest))
            {
                questRunner.OnQuestTriggered(parameters.quest);
            }
            // Unlocks are optional; a null action set or item is skipped.
            if (parameters.startUnlock != null) UnlockActions();
            if (parameters.startItemUnlock != null)
                BloodlessUtils.Unlock(parameters.startItemUnlock);
            AdvanceQuestStep(parameters.startStep);
        }

        private void UnlockActions()
        {
            PlayerUpgrades.Instance.ActionsUnlockStatus.UnlockAction(
                parameters.startUnlock);
        }

        private void OnEncounterFinished(Encounter a)
        {
            // The checkpoint, if set, is saved before endStep advances the quest.
            SaveCheckpoint();
            AdvanceQuestStep(parameters.endStep);
        }

        private void SaveCheckpoint()
        {
            if (parameters.checkpoint != null)
            {
                parameters.checkpoint.Save();
            }
        }

        private void AdvanceQuestStep(string step)
        {
            if (!string.IsNullOrEmpty(step))
            {
                questRunner.TriggerStepAdvance(parameters.quest, step);
            }
        }
    }
}
