/*
 * Each trigger applies FlipX to the local scale of the target, or of this transform if no override
 * is set.
 */
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class TransformFlipTrigger : MonoTrigger {
    public Transform targetOverride;

    private Transform target => targetOverride == null ? transform : targetOverride;

    protected override void OnTriggered() {
        target.transform.localScale = target.transform.localScale.FlipX();
    }
}
}
