/*
 * A trigger schedules two timers at once: the target is shown after duration and hidden after six
 * times duration, so with the default of 1 it is visible from 1s to 6s.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class TrapToggleTrigger : MonoTrigger {
    public GameObject objectOverride;
    public float duration = 1f;
    
    private GameObject target => objectOverride == null ? gameObject : objectOverride;

    protected override void OnTriggered() {
        Wait.ForSecondsThenDo(duration,
            () => { target.gameObject.SetActive(true); });
        Wait.ForSecondsThenDo(duration * 6f,
            () => { target.gameObject.SetActive(false); });
    }
}
}
