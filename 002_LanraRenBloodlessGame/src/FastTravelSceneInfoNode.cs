/*
 * xNode node that configures one fast travel scene: scene name, localized display name, whether it
 * starts unlocked, and unlock price, which defaults to 50.
 */
using LanraRen.Common.Debugging;
using UnityEngine;
using UnityEngine.Localization;
using XNode;

namespace LanraRen.BloodlessGame
{
    public class FastTravelSceneInfoNode : Node
    {
        public string scene;


        [SerializeField] private int sceneIndex;
        public LocalizedString displayName;
        public bool startUnlocked;

        /// <summary>
        /// Passes both the name and the index by ref, so the helper can rewrite either one when the
        /// node is edited.
        /// </summary>
        void OnValidate() => SceneHelpers.ValidateSceneRef(ref scene, ref sceneIndex);

        public int unlockPrice = 50;
    }
}
