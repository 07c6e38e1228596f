/*
 * Adds a ScriptableObject config to a mono singleton, loaded on Awake before the OnAwake hook runs
 * so overrides can read it.
 */
namespace LanraRen.Basics
{
    using System.Linq;
    using UnityEngine;

    public abstract class ConfigurableSingleton<TSingleton, TConfig> : MonoSingleton<TSingleton>
        where TSingleton : MonoSingleton<TSingleton>
        where TConfig : ScriptableObject
    {
        protected TConfig config { get; private set; }

        protected new void Awake()
        {
            // Takes the first asset of that type under a Resources SingletonConfigs folder; First
            // throws when none exists.
            this.config = Resources.LoadAll<TConfig>("SingletonConfigs").First();
            this.OnAwake();
        }

        //Use to modify settings once config has been defined
        protected virtual void OnAwake() { }
    }
}
