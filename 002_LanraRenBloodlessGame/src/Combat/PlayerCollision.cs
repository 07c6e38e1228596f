/*
 * Lets colliders on a child stand in for the parent PlayerCharacter, exposing it as the proxy
 * owner both as itself and as an ICountererUnit.
 */
using LanraRen.Common.Interactables;

namespace LanraRen.BloodlessGame.Combat
{
    using UnityEngine;

    public class PlayerCollision : MonoBehaviour, IProxyFor<PlayerCharacter>, IProxyFor<ICountererUnit>
    {
        public PlayerCharacter Owner { get; private set; }
        ICountererUnit IProxyFor<ICountererUnit>.Owner => Owner;
        private void Awake()
        {
            Owner = GetComponentInParent<PlayerCharacter>();
        }
    }
}
