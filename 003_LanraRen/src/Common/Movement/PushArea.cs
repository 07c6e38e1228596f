/*
 * Tracks FlockingSeeker2D objects through the ObjectCheck base; its awake and trigger hooks are
 * empty.
 */
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    [RequireComponent(typeof(Collider2D))]
    public class PushArea : ObjectCheck<FlockingSeeker2D>
    {
        public override void OnAwake()
        {
        }

        protected override void OnTriggered(FlockingSeeker2D obj)
        {
        }
    }
}
