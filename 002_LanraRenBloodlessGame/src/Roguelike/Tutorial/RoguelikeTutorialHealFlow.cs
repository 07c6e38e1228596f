/*
 * Runs a heal tutorial. Construction hides the walls. Stepping on the trigger starts a cutscene
 * and raises the walls. After the dialogue, a full-health player takes 1 damage, tea is supplied,
 * the quest is triggered, and a health listener waits for the first gain. That gain advances
 * healStepId, lowers the walls and saves the checkpoint. If the quest is already complete, the
 * trigger is disabled and only the tea is supplied.
 */
using System;
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Tutorial
{
    public class RoguelikeTutorialHealFlow
    {
        [Serializable]
        public class Parameters
        {
            public QuestAsset quest;
            public PlayerSteppedTrigger trigger;
            public GameObject walls;
            public string cutsceneNode;
            public InventoryItemBase teaItem;
            public string healStepId;
            public ManualCheckpoint Checkpoint;
        }
        private Parameters parameters;
        private readonly QuestRunner questRunner;
        
        public RoguelikeTutorialHealFlow(Parameters parameters)
        {
            this.parameters = parameters;
            questRunner = MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
            Init();
        }

        private void Init()
        {
            // Walls start hidden in every case and are raised only by the trigger.
            parameters.walls.gameObject.SetActive(false);
            if (questRunner.IsQuestComplete(parameters.quest))
            {
                parameters.trigger.gameObject.SetActive(false);
                RefreshTea();
                return;
            }
            parameters.trigger.OnEntered.AddListener(OnPlayerSteppedTrigger);
        }

        private void OnPlayerSteppedTrigger()
        {
            parameters.trigger.gameObject.SetActive(false);
            parameters.walls.gameObject.SetActive(true);
            var dialogue = MonoSingleton<DialogueManager>.Instance;
            dialogue.StartChat(parameters.cutsceneNode, OnDialogueFinished);
        }

        private void OnDialogueFinished()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            // Makes sure there is missing health to restore, which the positive-delta check in
            // OnHealthChanged waits for.
            if (player.Health.IsFull)
            {
                player.Health.TakeDamage(1);
            }
            player.Health.Changed += OnHealthChanged;
            RefreshTea();
            questRunner.OnQuestTriggered(parameters.quest);
        }

        /// <summary>
        /// Only gains count. Example: a delta of -1 does nothing, while +2 finishes the step. The
        /// handler unsubscribes before advancing, so the step advances only once.
        /// </summary>
        private void OnHealthChanged(Health health, int delta)
        {
            if (delta > 0)
            {
                health.Changed -= OnHealthChanged;
                questRunner.TriggerStepAdvance(parameters.quest, parameters.healStepId);
                OnQuestComplete();
            }
        }

        private void OnQuestComplete()
        {
            parameters.walls.gameObject.SetActive(false);
            parameters.Checkpoint.Save();
        }

        /// <summary>
        /// If the first tea slot has some tea but is not full, slot 0 is filled without spending.
        /// Otherwise the tea item is picked up: when there is no slot, or the first slot is empty
        /// or full.
        /// </summary>
        private void RefreshTea()
        {
            var tea = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe;
            var firstSlot = tea.Slots.FirstOrDefault();
            if (firstSlot != null && firstSlot.Amount > 0 && !firstSlot.IsFull)
            {
                tea.FillSlotWithoutSpending(0, 3);
            }
            else
            {
                BloodlessUtils.Pickup(parameters.teaItem);
            }
        }
    }
}
