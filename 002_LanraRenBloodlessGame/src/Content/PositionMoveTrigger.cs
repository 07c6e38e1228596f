using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class PositionMoveTrigger : MonoTrigger {
    public Transform targetOverride;
    public Vector3 offset;

    /// <summary>
    /// The ?? operator skips Unity's destroyed-object check, so an override that has been destroyed
    /// is not replaced by this transform.
    /// </summary>
    private Transform target => targetOverride ?? this.transform;

    protected override void OnTriggered() {
        // Each trigger adds the offset again, so repeated triggers keep moving the target further.
        target.position += offset;
    }
}
}
