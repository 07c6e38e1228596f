/*
 * Tracks the player's map progress: which scenes were visited, quest pins keyed by id, quest GUIDs
 * whose pins are hidden, and fast travel unlocks held by the nested FastTravel object. The
 * constructor builds FastTravel from the setup's info graph, which adds the start-unlocked scenes
 * and writes the station count, and then computes whether every area was visited. Visiting a new
 * scene recomputes that flag and pushes it into a blackboard variable. GetSaveData and
 * LoadSaveData convert between the live sets and dictionary and the flat arrays of SaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.Debugging;
using LanraRen.Common.Quests;
using UnityEngine.SceneManagement;

namespace LanraRen.BloodlessGame
{
    public partial class BloodlessMapProgress
    {
        /// <summary>
        /// Flat serializable form of the progress; the pin dictionary is stored as an array of key
        /// and pin tuples and rebuilt by LoadSaveData.
        /// </summary>
        [Serializable]
        public class SaveData
        {
            public string[] visitedScenes;
            public string[] enabledFastTravelScenes;
            public (string, QuestPin)[] activeQuestPinsInfo;
            public string[] canceledPinQuests;
        }

        [Serializable]
        public class Setup
        {
            /// <summary>
            /// A named group of scenes; RefreshAllAreasCheck passes each one to IsAreaVisited.
            /// </summary>
            [Serializable]
            public class AreaSetup
            {
                public string debugName;
                public string[] scenes;
            }

            public FastTravelInfoGraph fastTravelInfoGraph;
            public FlagVariable visistedAllScenesVariable;
            /// <summary>
            /// Keeps values that were serialized under the old field name so they are not lost.
            /// </summary>
            [UnityEngine.Serialization.FormerlySerializedAs("unlockedFastTravelStations")]
            public IntegerVariable unlockedFastTravelStationsVariable;
            public AreaSetup[] areas;
        }
        
        [Serializable]
        public class QuestPin
        {
            public string placement;
            public bool isSide;
            public bool isStart;
        }
        
        private readonly Setup setup;

        private HashSet<string> visitedScenes = new HashSet<string>();
        /// <summary>
        /// Keyed by the id given to SetQuestPin; ActiveQuestPinIds compares these same keys against
        /// the GUIDs in canceledPinQuests.
        /// </summary>
        private Dictionary<string, QuestPin> activeQuestPins = new Dictionary<string, QuestPin>();
        /// <summary>
        /// Holds quest GUIDs. Their pins stay stored and saved but are filtered out of
        /// ActiveQuestPinIds.
        /// </summary>
        private HashSet<string> canceledPinQuests = new HashSet<string>();
        public FastTravel fastTravel { get; private set; }

        
        /// <summary>
        /// setup must be assigned before FastTravel is built, because the FastTravel constructor
        /// reads owner.setup straight away.
        /// </summary>
        public BloodlessMapProgress(Setup setup)
        {
            this.setup = setup;
            fastTravel = new FastTravel(this);
            RefreshAllAreasCheck();
        }

        
        public IEnumerable<string> VisitedScenes => visitedScenes;

        /// <summary>
        /// All active quest pins that are relevant for the player (not canceled)
        /// </summary>
        public IEnumerable<QuestPin> ActiveQuestPinIds =>activeQuestPins
            .Where(kvp => !canceledPinQuests.Contains(kvp.Key))
            .Select(kvp => kvp.Value)
            .Where(pin => pin != null && !String.IsNullOrEmpty(pin.placement));
        
        public bool HasVisitedScene(string id) => visitedScenes.Contains(id);

        public void OnSceneVisited() => OnSceneVisited(SceneManager.GetActiveScene().name, true);
        /// <summary>
        /// SceneAreaId is cleared on every call. The refresh runs only when the scene is new to the
        /// set and triggerRefresh is true, so revisits and batch calls with false skip it.
        /// </summary>
        public void OnSceneVisited(string scene, bool triggerRefresh = true)
        {
            SceneAreaId = "";
            
            if (visitedScenes.Add(scene) && triggerRefresh)
                RefreshAllAreasCheck();
        } 
        /// <summary>
        /// Enumerable.All returns true for an empty areas array, so with no areas configured the
        /// flag is set to true.
        /// </summary>
        public void RefreshAllAreasCheck()
        {
            VisitedAllAreas = setup.areas.All(IsAreaVisited);

            setup.visistedAllScenesVariable.ForceValueTo(VisitedAllAreas);
        }
        
        /// <summary>
        /// An existing pin with the same id is overwritten, not duplicated.
        /// </summary>
        public void SetQuestPin(string id, string markerId, bool isSide, bool isStart) =>
            activeQuestPins[id] = new QuestPin { placement = markerId, isSide = isSide, isStart = isStart};

        public void CancelPinsOfQuest(QuestAsset nodeTargetQuest) => 
            canceledPinQuests.Add(nodeTargetQuest.GUID);

        public void DisableQuestPin(string id) => activeQuestPins.Remove(id);

        public string SceneAreaId { get; private set; }
        public bool VisitedAllAreas { get; private set; }


        public void SetSceneAreaId(string id) => SceneAreaId = id;

        /// <summary>
        /// Each collection is replaced, not merged, and null arrays become empty. VisitedAllAreas
        /// is not recomputed here and changes only at the next RefreshAllAreasCheck.
        /// </summary>
        public void LoadSaveData(SaveData saveData)
        {
            visitedScenes = new HashSet<string>(saveData.visitedScenes ?? Enumerable.Empty<string>());
            // Like the other fields, a null fast travel array is treated as empty.
            fastTravel.LoadSaveData(saveData.enabledFastTravelScenes ?? Array.Empty<string>());
            // ToDictionary throws if two saved tuples share the same id.
            activeQuestPins = saveData.activeQuestPinsInfo?.ToDictionary(
                                  tuple => tuple.Item1,
                                  tuple => tuple.Item2) 
                              ?? new Dictionary<string, QuestPin>();
            canceledPinQuests = new HashSet<string>(saveData.canceledPinQuests ?? Enumerable.Empty<string>());
        }

        /// <summary>
        /// Produces copies as arrays, in the enumeration order of the sets and dictionary.
        /// </summary>
        public SaveData GetSaveData() => new SaveData
        {
            visitedScenes = visitedScenes.ToArray(),
            enabledFastTravelScenes = fastTravel.GetSaveData(),
            activeQuestPinsInfo = activeQuestPins.Select(kvp => (kvp.Key, kvp.Value)).ToArray(),
            canceledPinQuests = canceledPinQuests.ToArray()
        };

        public class FastTravel
        {
            private readonly BloodlessMapProgress owner;
            private Dictionary<string, FastTravelSceneInfo> sceneInfoDict;
            private HashSet<string> enabledScenes = new HashSet<string>();

            /// <summary>
            /// Public delegate field; UnlockFor invokes it with the unlocked scene id.
            /// </summary>
            public Action<string> AnyFastTravelUnlocked;

            public FastTravel(BloodlessMapProgress owner)
            {
                this.owner = owner;
                Initialize();
            }

            private void Initialize()
            {
                // The graph builds one FastTravelSceneInfo per info node. ToDictionary keyed by
                // SceneId throws if two nodes name the same scene.
                sceneInfoDict = owner.setup.fastTravelInfoGraph.GenerateSceneInfo(this).ToDictionary(n => n.SceneId);
                foreach (var sceneInfo in sceneInfoDict.Values)
                {
                    if(sceneInfo.StartsUnlocked)
                        enabledScenes.Add(sceneInfo.SceneId);
                }
                // Writes the station count right away, so the variable also counts start-unlocked
                // scenes before any save is loaded.
                RefreshFastTravelsVar();
            }

            public string[] GetSaveData() => enabledScenes.ToArray();
            /// <summary>
            /// Loading replaces the start-unlocked set and refreshes the stations variable.
            /// </summary>
            public void LoadSaveData(string[] enabledScenes)
            {
                // The HashSet constructor throws on a null array; the owner's LoadSaveData passes
                // an empty array in that case.
                this.enabledScenes = new HashSet<string>(enabledScenes);
                RefreshFastTravelsVar();
            }

            public string ActiveSceneId => SceneManager.GetActiveScene().name;
            public bool IsActiveSceneUnlocked() => IsSceneUnlocked(ActiveSceneId);
            public bool IsSceneUnlocked(string sceneId) => enabledScenes.Contains(sceneId);

            /// <summary>
            /// With only one station enabled this is false; with two or more it is true.
            /// </summary>
            public bool HasTarget => enabledScenes.Count > 1;

            public bool FastTravelQuestComplete => BloodlessGameStateManager.Instance.QuestRunner.IsQuestComplete(owner.setup.fastTravelInfoGraph.fastTravelQuest);

            /// <summary>
            /// An unknown id makes the indexer throw KeyNotFoundException. The error is logged with
            /// the graph as context and then rethrown.
            /// </summary>
            public FastTravelSceneInfo GetSceneInfo(string sceneId)
            {
                try
                {
                    return sceneInfoDict[sceneId];
                }
                catch (Exception)
                {
                    PnSDebugging.LogError($"No Fast Travel Info Entry for {sceneId}. Verify the Fast Travel Info Graph",
                        owner.setup.fastTravelInfoGraph);
                    throw;
                }
            }

            public void UnlockFor(string sceneId)
            {
                // The assert only reports the problem; the scene is still added below even if it
                // has no info entry.
                PnSDebugging.Assert(sceneInfoDict.ContainsKey(sceneId),
                    $"Trying to unlock fast travel for a scene without a fast travel info entry. Make sure you have an entry for {sceneId} in the fast travel info Graph",
                    owner.setup.fastTravelInfoGraph);
                
                // The result of Add is ignored, so unlocking a scene that is already unlocked
                // still refreshes the count and fires the event.
                enabledScenes.Add(sceneId);
                RefreshFastTravelsVar();
                AnyFastTravelUnlocked?.Invoke(sceneId);
            }

            private void RefreshFastTravelsVar()
            {
                // The variable holds the number of enabled scenes, including those unlocked from
                // the start.
                owner.setup.unlockedFastTravelStationsVariable.Value = enabledScenes.Count;
            }

            public IEnumerable<FastTravelSceneInfo> GetAllSceneInfos() => sceneInfoDict.Values;
        }
    }

   
}
