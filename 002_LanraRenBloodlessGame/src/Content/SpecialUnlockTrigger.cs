/*
 * When triggered, unlocks the special attack unless its count is already above zero, in which case
 * it only logs a warning.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class SpecialUnlockTrigger : MonoTrigger {
    public SpecialAttackItem special;

    protected override void OnTriggered() {
        if (BloodlessUtils.GetCount(special) > 0) {
            Debug.LogWarning($"Special {special.displayName} is already unlocked", special);
            return;
        }

        BloodlessUtils.Unlock(special);
    }
}
}
