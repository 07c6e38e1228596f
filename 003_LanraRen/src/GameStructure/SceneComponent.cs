/*
 * Base component that registers itself with the current MonoScene on Awake, before its subclass's
 * OnAwake runs.
 */
using UnityEngine;

namespace LanraRen.GameStructure
{
    public abstract class SceneComponent : MonoBehaviour
    {
        protected abstract void OnAwake();

        private void Awake()
        {
            MonoScene.Current._RegisterSceneComponent(this);
            OnAwake();
        }
    }
}
