/*
 * Per-clip data read by TransformAttachMixer: the pivot to parent under, the snap flag, and an
 * attach flag cleared on creation.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.Common.Playables
{
    public class TransformAttachBehaviour : PlayableBehaviour
    {
        public Transform pivot;
        public bool snapPosition;
        public bool hasAttached;

        public override void OnPlayableCreate(Playable playable)
        {
            hasAttached = false;
        }
    }
}
