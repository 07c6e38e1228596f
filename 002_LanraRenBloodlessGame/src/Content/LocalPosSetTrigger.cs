/*
 * When triggered, sets pos as the local position of targetOverride, or of this object's own
 * transform if no override is assigned.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class LocalPosSetTrigger : MonoTrigger
    {
        public Transform targetOverride;
        public Vector3 pos;
        Transform target => targetOverride != null ? targetOverride : transform;
        
        protected override void OnTriggered()
        {
            target.localPosition = pos;
        }
    }
}
