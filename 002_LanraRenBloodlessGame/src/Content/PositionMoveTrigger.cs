using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class PositionMoveTrigger : MonoTrigger {
    public Transform targetOverride;
    public Vector3 offset;

    /// <summary>
    /// Unity's null check is used, so an override that is unassigned or has been destroyed
    /// is replaced by this transform.
    /// </summary>
    private Transform target => targetOverride != null ? targetOverride : this.transform;

    protected override void OnTriggered() {
        // Each trigger adds the offset again, so repeated triggers keep moving the target further.
        target.position += offset;
    }
}
}
