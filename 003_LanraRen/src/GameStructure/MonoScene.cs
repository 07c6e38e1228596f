/*
 * Base for a scene's root object: when SceneStarter wakes it, it becomes the static Current scene
 * and runs its hooks around the SceneCreated event, and on Start it runs OnEarlyStart before
 * SceneStarted. SceneComponents register with it so other code can find them by type.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.GameStructure
{
    [RequireComponent(typeof(SceneStarter))]
    public class MonoScene : MonoBehaviour
    {
        private List<SceneComponent> components = new List<SceneComponent>();
        private HashSet<System.Type> types = new HashSet<System.Type>();
        private bool initialized;

        public static MonoScene Current { get; private set; }

        public static T GetCurrentAs<T>() where T : MonoScene
        {
            return Current as T;
        }

        protected virtual void BeforeInitialize()
        {
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnEarlyStart()
        {
        }

        public void _RegisterSceneComponent(SceneComponent component)
        {
            components.Add(component);
            types.Add(component.GetType());
        }

        public T GetSceneComponent<T>()
        {
            // Returns the first registered component assignable to T in registration order, or
            // default when none matches.
            return components.OfType<T>().FirstOrDefault();
        }

        public void _Initialize()
        {
            initialized = true;
            
            // Current is set before any hook or event, so BeforeInitialize and SceneCreated
            // handlers already see this scene.
            Current = this;

            BeforeInitialize();

            MonoSceneManager.Instance.FireSceneCreated(this);

            OnInitialize();
        }

        public void _OnStart()
        {
            OnEarlyStart();
            MonoSceneManager.Instance.FireSceneStarted(this);
        }
    }
}
