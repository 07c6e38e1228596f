/*
 * Lets any MonoBehaviour look up a SceneComponent of type T on the current MonoScene.
 */
using UnityEngine;

namespace LanraRen.GameStructure
{
    public static class SceneStructureExtensions
    {
        public static T GetSceneComponent<T>(this MonoBehaviour me) where T : SceneComponent
        {
            return MonoScene.Current.GetSceneComponent<T>();
        }
    }
}
