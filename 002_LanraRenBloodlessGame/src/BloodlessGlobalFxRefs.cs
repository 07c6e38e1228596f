/*
 * Singleton lookup of shared effect prefabs by string id from its config's refs table. The generic
 * overload returns the component of type T on that prefab.
 */
using LanraRen.Basics;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class BloodlessGlobalFxRefs : ConfigurableSingleton<BloodlessGlobalFxRefs, BloodlessGlobalFxRefsAsset>
    {
        public const string ProjectileIndicatorId = "projectile-indicator";
        protected override Mode InstanceMode => Mode.Singleton;

        public T GetPrefab<T>(string id)
        {
            return GetPrefab(id).GetComponent<T>();
        }

        public GameObject GetPrefab(string id)
        {
            return config.refs[id];
        }
    }
}
