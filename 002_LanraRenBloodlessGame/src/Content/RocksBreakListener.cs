/*
 * Raises breakEvent when any KiHittable child is hit, only once unless allowRepeat is set;
 * ITriggerProvider exposes the same event as its trigger.
 */
using LanraRen.BloodlessGame.Effects;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Content {
public class RocksBreakListener : MonoBehaviour, ITriggerProvider {
    public UnityEvent breakEvent;
    public bool allowRepeat;
    private KiHittable[] rocks;
    private bool triggered;

    private void Awake() {
        // Children are gathered once in Awake, so any added later are not listened to.
        rocks = GetComponentsInChildren<KiHittable>();
        foreach (var rock in rocks) {
            rock.OnHitEvent.AddListener(OnBreak);
        }
    }

    private void OnBreak() {
        if (!allowRepeat && triggered) return;
        triggered = true;
        breakEvent.Invoke();
    }

    UnityEvent ITriggerProvider.Trigger => breakEvent;
}
}
