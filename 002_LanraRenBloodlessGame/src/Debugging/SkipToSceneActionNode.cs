/*
 * Closes the debug menu and, after the default fade-out transition, skips straight to the
 * configured scene.
 */
using LanraRen.Basics;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    public class SkipToSceneActionNode : ActionButtonActionNodeBase
    {
        [SerializeField]
        private int sceneIndex;

        public string scene;

        /// <summary>
        /// Whenever the inspector changes, passes the scene name and its index by reference to
        /// SceneHelpers.ValidateSceneRef.
        /// </summary>
        private void OnValidate() => SceneHelpers.ValidateSceneRef(ref scene, ref sceneIndex);

        public override void Fire()
        {
            FindObjectOfType<DebugMenuPopup>().Close();
            BloodlessUtils.DoDefaultFadeoutTransition(() =>
            {
                MonoSceneManager.Instance.SkipToScene(scene);
            });
        }
    }
}
