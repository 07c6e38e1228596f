/*
 * Gives a game object its own blackboard, runs its serialized behaviours once with this component
 * as their target, and offers indexed and typed access to the stored values.
 */
using LanraRen.Basics;
using LanraRen.Common;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Blackboards
{
    public class BlackboardComponent : MonoBehaviour
    {
        [SerializeReference] Behaviour[] behavours = System.Array.Empty<Behaviour>(); 
        
        public readonly Blackboard blackboard = new Blackboard();
        private bool initialized;

        private void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Initialize is public and may run before Awake; the flag keeps the behaviours from
            // being initialized twice.
            if (initialized)
            {
                return;
            }

            initialized = true;

            behavours.InitBehaviours(this);
        }

        public object this[string id]
        {
            get => blackboard[id];
            set => blackboard[id] = value;
        }

        public T Get<T>(string id)
        {
            // A missing id throws KeyNotFoundException and a value of another type throws on the
            // cast; there is no default.
            return (T)this[id];
        }

        [System.Serializable]
        public abstract class Behaviour : IBehaviour<BlackboardComponent>
        {
            public abstract void Init(BlackboardComponent target);
        }
    }
}
