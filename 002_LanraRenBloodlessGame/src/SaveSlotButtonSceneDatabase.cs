/*
 * Maps scene names to the preview image and localized area name used by save slot buttons. Entries
 * are keyed by the file name of their scene path and rebuilt in OnEnable. Unknown names fall back
 * to defaultSceneData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame {
    [CreateAssetMenu(menuName = "Bloodless/UI/SaveSlots Scene Database")]
    public class SaveSlotButtonSceneDatabase : ScriptableObject {
        [Serializable] public class SceneData {
            [SerializeField]
            string scene;
            public string SceneName => TrimScenePath(scene);

            static string TrimScenePath(string scenePath) {
                // Keeps the part after the last slash and removes ".unity". For example,
                // Assets/Scenes/Forest.unity becomes Forest.
                return scenePath.Split('/').Last().Replace(".unity", "");
            }

            public LocalizedString areaName;
            public Sprite img;
        };
        public SceneData[] sceneData;
        public SceneData defaultSceneData;
        public SceneData roguelikeSceneData;

        private void OnEnable() {
            // ToDictionary throws when two entries trim to the same name, even if they come from
            // different folders.
            SceneDataDict = sceneData.ToDictionary(s => s.SceneName);
        }

        Dictionary<string, SceneData> SceneDataDict { get; set; }

        public SceneData GetSceneData(string sceneName) {
            if(SceneDataDict.TryGetValue(sceneName, out var sceneData))
                return sceneData;
            return defaultSceneData;
        }
    }
}
