/*
 * When triggered, shows the override object, or this one if none is set, then hides it again after
 * duration seconds.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class ObjectToggleTrigger : MonoTrigger {
    public GameObject objectOverride;
    public float duration = 1f;

    private GameObject target => objectOverride == null ? gameObject : objectOverride;

    protected override void OnTriggered() {
        target.gameObject.SetActive(true);
        Wait.ForSecondsThenDo(duration, () => { target.gameObject.SetActive(false); });
    }
}
}
