/*
 * Holds the player's upgrade state. Counts of health, stamina and mana upgrades are read from the
 * inventory, and picking up one of those items raises the matching max-increase event. Touching a
 * checkpoint commits pending action unlocks. If the setup enables it, a loss streak counter grants
 * a free health upgrade when a new scene is created. The constructor hooks checkpoints and
 * inventory pickups, while OnStart must be called separately to hook scene creation.
 */
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.Status
{
    public class PlayerUpgrades
    {
        public static PlayerUpgrades Instance => MonoSingleton<BloodlessGameStateManager>.Instance.Upgrades;

        private readonly Inventory inventory;
        private readonly GameStateConfigs.UpgradesSetup setup;

        public event Action MaxHealthIncreased;
        public event Action MaxManaIncreased;
        public event Action MaxStaminaIncreased;

        public PlayerActionsUnlockStatus ActionsUnlockStatus { get; private set; }

        /// <summary>
        /// Clamped so that a negative inventory count reads as zero upgrades.
        /// </summary>
        public int HealthIncreases => Mathf.Max(inventory.GetItemCount(setup.healthUp), 0);
        public int StaminaIncreases => Mathf.Max(inventory.GetItemCount(setup.staminaUp), 0);
        public int ManaIncreases => Mathf.Max(inventory.GetItemCount(setup.manaUp), 0);

        public void CollectHealthUp()
        {
            inventory.Add(setup.healthUp, 1);
        }

        /// <summary>
        /// Kept in memory only; SaveData does not include it.
        /// </summary>
        private int loseStreak;

        public void RegisterLoss()
        {
            loseStreak++;
        }

        public void ResetLoseStreak()
        {
            loseStreak = 0;
        }

        public PlayerUpgrades(Inventory inventory, GameStateConfigs.UpgradesSetup setup)
        {
            this.inventory = inventory;
            this.setup = setup;
            ActionsUnlockStatus = new PlayerActionsUnlockStatus();

            Init();
        }

        void Init()
        {
            // The checkpoint handler is subscribed here, so constructing this object needs the
            // scene manager singleton to exist.
            MonoSingleton<MonoSceneManager>.Instance.CheckpointTouched += OnTouchedCheckpoint;

            inventory.ItemPickedUp += OnItemPickup;

        }

        public void Reset()
        {
            ActionsUnlockStatus.Reset();
        }

        public void OnStart()
        {
            MonoSingleton<MonoSceneManager>.Instance.SceneCreated += OnSceneCreated;
        }

        void OnItemPickup(InventoryEventArgs args)
        {
            if (args.item == setup.healthUp)
            {
                MaxHealthIncreased?.Invoke();
            }

            if (args.item == setup.manaUp)
            {
                MaxManaIncreased?.Invoke();
            }

            if (args.item == setup.staminaUp)
            {
                MaxStaminaIncreased?.Invoke();
            }
        }

        void OnTouchedCheckpoint(ICheckpoint obj)
        {
            Save();
        }

        void OnSceneCreated(MonoScene obj)
        {
            if (setup.loseStreakEnabled)
            {
                CheckLoseStreak();
            }
        }

        void CheckLoseStreak()
        {
            // Example: with a requirement of 3 and a streak of 7, one check leaves 4 and grants
            // one health up, and the next scene creation leaves 1 and grants another.
            if (loseStreak >= setup.loseStreakRequirement)
            {
                // Subtracting instead of zeroing keeps the losses beyond the requirement counting
                // toward the next reward.
                loseStreak -= setup.loseStreakRequirement;
                CollectHealthUp();
            }
        }

        void Save()
        {
            ActionsUnlockStatus.CommitProgress();
        }

        //---------------------------------------
        [Serializable]
        public class SaveData
        {
            /// <summary>
            /// Only action unlocks are saved: upgrade counts come from the inventory, and the loss
            /// streak is not kept.
            /// </summary>
            public PlayerActionsUnlockStatus.SaveData actionUnlockStatusData;
        }

        //---------------------------------------

        public SaveData GetSaveData()
        {
            var saveData = new SaveData
            {
                actionUnlockStatusData = ActionsUnlockStatus.GetSaveData()
            };

            return saveData;
        }

        public void LoadSaveData(SaveData saveData, PlayerActionSetRefs database)
        {
            ActionsUnlockStatus.LoadSaveData(saveData.actionUnlockStatusData, database);
        }
    }
}
