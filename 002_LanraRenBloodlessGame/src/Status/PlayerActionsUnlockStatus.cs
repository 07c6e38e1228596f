/*
 * Tracks unlocked player action sets in two lists. New unlocks stay pending until CommitProgress
 * moves them into the saved list, and only saved ones are written to or read from save data, as
 * IDs resolved through the action set database. Queries see both lists.
 */
using System;
using System.Collections.Generic;
using LanraRen.BloodlessGame.PlayerLogic;
using System.Linq;

namespace LanraRen.BloodlessGame.Status
{
    public class PlayerActionsUnlockStatus
    {
        [Serializable]
        public class SaveData
        {
            public List<string> unlockedActions;
        }

        private List<PlayerActionSetGraph> savedActions = new List<PlayerActionSetGraph>();
        private List<PlayerActionSetGraph> nonSavedActions = new List<PlayerActionSetGraph>();
        /// <summary>
        /// Union drops duplicates, so an action that is in both lists appears once.
        /// </summary>
        public IEnumerable<PlayerActionSetGraph> UnlockedActions => savedActions.Union(nonSavedActions);

        public event Action ActionUnlocked;
        public event Action ActionsChanged;

        public void Reset()
        {
            savedActions.Clear();
            nonSavedActions.Clear();
            ActionsChanged?.Invoke();
        }

        public void UnlockAction(PlayerActionSetGraph actionSet)
        {
            // Duplicates are not checked here: a repeat unlock adds another entry and fires both
            // events again.
            nonSavedActions.Add(actionSet);

            ActionUnlocked?.Invoke();
            ActionsChanged?.Invoke();
        }

        public bool IsUnlocked(PlayerActionSetGraph action)
        {
            return UnlockedActions.Contains(action);
        }

        public void CommitProgress()
        {
            savedActions.AddRange(nonSavedActions);
            nonSavedActions.Clear();
        }

        public SaveData GetSaveData()
        {
            return new SaveData
            {
                unlockedActions = savedActions.Select(a => a.Id).ToList()
            };
        }

        public void LoadSaveData(SaveData saveData, PlayerActionSetRefs database)
        {
            // Replaces the saved list outright and leaves pending unlocks untouched; no change
            // event is raised.
            savedActions = saveData.unlockedActions.Select(id => database.allItems[id]).ToList();
        }
    }
}
