/*
 * Tracks quest progress: questInstances maps each touched asset to its instance, with a null value
 * marking a finished quest, and questsById mirrors this by quest Id. A trigger passes through
 * IsQuestAvailableToRun and GetOrCreateInstance before RunQuest starts the instance with Finished
 * as its callback, which drops it from activeQuests and writes the null markers. The query methods
 * read the two maps and treat an absent key as never started. Save data stores the same map keyed
 * by asset GUID, and the debug skip methods keep finishing the current step until a target state
 * is reached.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.Quests.Achievements;
using UnityEngine;
using static LanraRen.Common.Quests.Achievements.AchievementOperations;

namespace LanraRen.Common.Quests
{
    public class QuestRunner
    {
        /// <summary>
        /// Instances started by RunQuest or restored from save; Finished removes them again.
        /// </summary>
        private readonly List<QuestInstance> activeQuests = new List<QuestInstance>();
        /// <summary>
        /// An absent key means never started, a null value means finished, and any other value is a
        /// live instance, either running or created but not yet run.
        /// </summary>
        private readonly Dictionary<QuestAsset, QuestInstance> questInstances = new Dictionary<QuestAsset, QuestInstance>();
        /// <summary>
        /// Mirrors questInstances for quests with a non-empty Id, using the same null marker for
        /// finished quests.
        /// </summary>
        private readonly Dictionary<string, QuestInstance> questsById = new Dictionary<string, QuestInstance>();

        private int regularAchievementsCount = 0;
        private AchievementNode finalAchievement;

        private const string AchievementSetsPath = "Achievements/";

        public QuestRunner() => Init();

        private void Init() => LoadAchievements();

        private void LoadAchievements()
        {
            AchievementSetGraph[] graphs = Resources.LoadAll<AchievementSetGraph>(AchievementSetsPath);

            // Counts every achievement across all loaded sets, minus one. Example: sets of 4 and 6
            // achievements give 9.
            regularAchievementsCount = graphs.SelectMany(g => g.GetAchievements()).Count() - 1;
            // First throws if no loaded achievement has isFinal set, so at least one must be
            // marked final.
            finalAchievement = graphs.SelectMany(g => g.GetAchievements()).First(a => a.isFinal);
            
            finalAchievement.RegisterAsFinalAchievement();
        }

        public void OnQuestTriggered(QuestAsset quest)
        {
            // Ignored when the quest is running, or when it is finished and not repeatable.
            if (IsQuestAvailableToRun(quest))
            {
                QuestInstance instance = GetOrCreateInstance(quest);
                RunQuest(instance);
            }
        }

        QuestInstance GetOrCreateInstance(QuestAsset quest)
        {
            // A null entry marks a finished quest, so it falls through and a fresh instance
            // replaces it.
            if (questInstances.TryGetValue(quest, out QuestInstance instance) && instance != null)
                return instance;

            instance = quest.GenerateInstance(this);

            // Replaces the null entry a completed (repeatable) quest left; a quest without an Id
            // can only be looked up by asset.
            if (!string.IsNullOrEmpty(quest.Id))
                questsById[quest.Id] = instance;

            questInstances[quest] = instance;
            
            // Initialize runs only after both maps point at the new instance.
            instance.Initialize();
            
            return instance;
        }

        /// <summary>
        /// While the quest runs, the log's context object is the current step node, so selecting
        /// the log in the editor highlights that step.
        /// </summary>
        public void LogQuestState(QuestAsset questAsset)
        {
            bool isRunning = IsQuestActive(questAsset);

            string log = $"Quest state of quest {questAsset.name}: " +
                         (IsQuestComplete(questAsset) ? "Complete" : (isRunning ? "Running" : "Inactive"));

            Object targetObject = questAsset;
            
            if (isRunning)
            {
                QuestInstance questInstance = questInstances[questAsset];
                log += $"\nCurrent Step - (Index: {questInstance.CurrentStepIndex}) (ID: {questInstance.CurrentStep.Id})";
                targetObject = questInstance.CurrentStep.node;
            }
                
            Debug.Log(log, targetObject);
        }

        /// <summary>
        /// Finishes the current step as if its condition had been met; when CurrentStep is null,
        /// nothing happens.
        /// </summary>
        public void DebugAdvanceActiveQuestStep(QuestAsset questAsset)
        {
            QuestInstance instance = questInstances[questAsset];
            instance.CurrentStep?.OnFinishCondition();
        }

        void RunQuest(QuestInstance instance)
        {
            activeQuests.Add(instance);
            // Finished is handed to the instance as its completion callback.
            instance.Run(Finished);
        }

        void Finished(QuestInstance quest)
        {
            activeQuests.Remove(quest);
            
            // Entries stay in both maps with null values, so completion is kept and
            // IsQuestComplete can tell a finished quest from one never started.
            questInstances[quest.questAsset] = null;
            if (!string.IsNullOrEmpty(quest.questAsset.Id))
                questsById[quest.questAsset.Id] = null;
        }

        /// <summary>
        /// Never touched gives true, a live instance gives true only when it is not running, and a
        /// finished quest (null) gives true only if the asset is repeatable.
        /// </summary>
        bool IsQuestAvailableToRun(QuestAsset quest)
        {
            if (questInstances.ContainsKey(quest))
            {
                if (questInstances[quest] != null) return !questInstances[quest].IsRunning;
                
                return quest.IsRepeatable;
            }

            return true;
        }

        /// <summary>
        /// Unknown or finished Ids are ignored without a warning, unlike the asset overload, which
        /// creates an instance and warns when the quest is not running.
        /// </summary>
        public void TriggerStepAdvance(string questId, string questStepId)
        {
            if(questsById.TryGetValue(questId, out QuestInstance quest) && quest != null)
                TriggerStepAdvance(questStepId, quest);
        }

        public void TriggerStepAdvance(QuestAsset questAsset, string questStepId)
        {
            QuestInstance quest = GetOrCreateInstance(questAsset);

            if (quest.IsRunning)
                TriggerStepAdvance(questStepId, quest);
            else
                Debug.LogWarning($"Tried to trigger manual step advance for Quest Step with Id {questStepId} in quest {quest.questAsset.name}, but the quest is not active, so it was ignored");
        }

        /// <summary>
        /// Finishes the step only if it is currently active; a missing or inactive step only logs a
        /// warning.
        /// </summary>
        static void TriggerStepAdvance(string questStepId, QuestInstance quest)
        {
            QuestStepInstance step = quest.GetStepById(questStepId);

            if (step != null)
            {
                if (step.IsActive)
                    step.OnFinishCondition();
                else
                    Debug.LogWarning($"Tried to trigger manual step advance for Quest Step with Id {questStepId} in quest {quest.questAsset.name}, but it is not active, so it was ignored");
            }
            else
                Debug.LogWarning($"No Quest Step found with Id {questStepId} in quest {quest.questAsset.name}");
        }

        /// <summary>
        /// Absent, finished and created-but-not-run quests all count as inactive.
        /// </summary>
        public bool IsQuestActive(string questId) => 
            questsById.TryGetValue(questId, out QuestInstance result) && (result?.IsRunning ?? false);

        /// <summary>
        /// True only for the null marker written by Finished or loaded from save.
        /// </summary>
        public bool IsQuestComplete(QuestAsset asset) => 
            questInstances.TryGetValue(asset, out QuestInstance value) && value == null;

        /// <summary>
        /// A finished quest gives its total step count, a running one its current step index, and
        /// anything else -1. Example: a finished three-step quest returns 3.
        /// </summary>
        public int GetQuestStepIndex(QuestAsset quest) => IsQuestComplete(quest) ? quest.StepCount() :
            IsQuestActive(quest) ? questInstances[quest].CurrentStepIndex : -1;

        public bool IsQuestComplete(string id) => 
            questsById.TryGetValue(id, out QuestInstance value) && value == null;

        public bool IsQuestActive(QuestAsset asset)
        {
            if (questInstances.ContainsKey(asset))
            {
                QuestInstance instance = questInstances[asset];
                
                if (instance == null) 
                    return false;
                
                return instance.IsRunning;
            }

            return false;
        }
        
        public bool IsQuestStepComplete(string questId, string stepID)
        {
            if (questsById.TryGetValue(questId, out QuestInstance instance))
            {
                // Every step of a finished quest counts as complete, even for an unknown step id.
                if (instance == null) return true;

                QuestStepInstance step = instance.GetStepById(stepID);
                if(step == null)
                    Debug.LogWarning($"No Quest Step found with Id {stepID} in quest {questId}");

                return step?.IsComplete ?? false;
            }

            return false;
        }
        public bool IsQuestStepComplete(QuestAsset questAsset, string stepID)
        {
            if (questInstances.ContainsKey(questAsset))
            {
                QuestInstance instance = questInstances[questAsset];
                
                if (instance == null) return true;

                QuestStepInstance step = instance.GetStepById(stepID);
                if(step == null)
                    Debug.LogWarning($"No Quest Step found with Id {stepID} in quest {questAsset.name}");

                return step?.IsComplete ?? false;
            }

            return false;
        }

        /// <summary>
        /// Looks the step up by node rather than by id, through its quest asset.
        /// </summary>
        public bool IsQuestStepComplete(QuestStepNode step)
        {
            if (questInstances.ContainsKey(step.questAsset))
            {
                QuestInstance instance = questInstances[step.questAsset];
                if (instance == null)
                    return true;
                return instance.GetStepInstance(step)?.IsComplete ?? false;
            }

            return false;
        }

        public bool IsQuestStepActive(string questId, string stepID)
        {
            if (questsById.TryGetValue(questId, out QuestInstance instance))
            {
                // No step of a finished quest is active.
                if (instance == null) return false;

                QuestStepInstance step = instance.GetStepById(stepID);
                
                if(step == null)
                    Debug.LogWarning($"No Quest Step found with Id {stepID} in quest {questId}");

                return step?.IsActive ?? false;
            }

            return false;
        }

        public bool IsQuestStepActive(QuestStepNode step)
        {
            if (questInstances.TryGetValue(step.questAsset, out QuestInstance instance))
            {
                if (instance == null)
                    return false;
                return instance.GetStepInstance(step)?.IsActive ?? false;
            }

            return false;
        }

        public void RegisterRefreshListener(QuestAsset quest, System.Action callback)
        {
            // Completed quests get no listener: an instance made here would replace the completion
            // marker of a repeatable one.
            if(IsQuestComplete(quest)) return;
            QuestInstance instance = GetOrCreateInstance(quest);
            instance.Refreshed += callback;
        }

        public void DeregisterRefreshListener(QuestAsset quest, System.Action callback)
        {
            // Leaves early for a finished quest that is not repeatable; the null check below
            // covers the repeatable case.
            if (!IsQuestActive(quest) && !IsQuestAvailableToRun(quest)) return;

            if (questInstances.TryGetValue(quest, out QuestInstance instance) && instance != null)
                instance.Refreshed -= callback;
        }

        public void UnlockAchievement(AchievementNode achievementNode) => achievementNode.MarkComplete();

        public void _DebugClearAchievements() => ClearAll();

        /// <summary>
        /// Keys are asset GUIDs, and a finished quest's null value is saved as null, so the
        /// completion marker survives.
        /// </summary>
        public SaveData GetSaveData() => new SaveData()
        {
            questInstances = this.questInstances.ToDictionary(q => q.Key.GUID, q => q.Value?.GetSaveData())
        };

        public void LoadSaveData(SaveData saveData, QuestAssetRefs questAssets)
        {
            foreach (var (questAssetGUID, questInstanceData) in saveData.questInstances)
            {
                QuestAsset asset = questAssets[questAssetGUID];
                
                // Restores the finished marker without creating an instance.
                if (questInstanceData == null)
                {
                    
                    if (!string.IsNullOrEmpty(asset.Id))
                        questsById.Add(asset.Id, null);
                    
                    questInstances[asset] = null;
                }
                else
                {
                    // An unfinished quest gets a fresh instance, rejoins activeQuests and restores
                    // its progress, with Finished as the callback.
                    QuestInstance questInstance = GetOrCreateInstance(asset);
                    activeQuests.Add(questInstance);
                    questInstance.LoadSaveData(questInstanceData, Finished);
                }
            }
        }

        /// <summary>
        /// Finishes steps one at a time until the target step is active or already complete, then
        /// logs the result.
        /// </summary>
        public void SkipQuestTo(QuestAsset questAsset, string targetNode)
        {
            QuestStepNode node = questAsset.GetNode(targetNode);
            while (!IsQuestStepActive(node) && !IsQuestStepComplete(node)) 
                DebugAdvanceActiveQuestStep(questAsset);
            
            LogQuestState(questAsset);
        }

        /// <summary>
        /// Keeps advancing until Finished has written the null marker.
        /// </summary>
        public void SkipQuestToComplete(QuestAsset questAsset)
        {
            while (!IsQuestComplete(questAsset))
                DebugAdvanceActiveQuestStep(questAsset);
            
            LogQuestState(questAsset);
        }

        /// <summary>
        /// Cancels a running instance, then removes both entries, so the quest reads as never
        /// started and can run again.
        /// </summary>
        public void ClearQuestState(QuestAsset quest)
        {
            if (questInstances.TryGetValue(quest, out var questInstance))
            {
                if (questInstance != null && questInstance.IsRunning)
                {
                    Debug.Log($"Cancellings Quest {quest.Id}", quest);
                    questInstance.Cancel();
                }
                
                questInstances.Remove(quest);
                questsById.Remove(quest.Id);
            }
        }

        [System.Serializable]
        public class SaveData
        {
            public Dictionary<string, QuestInstance.SaveData> questInstances;
        }
    }
}
