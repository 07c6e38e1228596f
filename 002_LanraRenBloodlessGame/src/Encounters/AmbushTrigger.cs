/*
 * Hides every child Enemy at Awake and, when triggered, reactivates each one, calls its
 * OnSpawnedByAmbush, then raises onTriggeredEvent.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Encounters {
public class AmbushTrigger : MonoTrigger {
    public UnityEvent onTriggeredEvent;
    
    Enemy[] enemies;

    protected override void OnAwake() {
        // The enemies are stored before hiding because, by default, GetComponentsInChildren does
        // not return inactive children.
        enemies = GetComponentsInChildren<Enemy>();
        foreach (Enemy enemy in enemies) {
            enemy.gameObject.SetActive(false);
        }
    }

    protected override void OnTriggered() {
        foreach (var enemy in enemies) {
            enemy.gameObject.SetActive(true);
            enemy.OnSpawnedByAmbush();
        }
        onTriggeredEvent.Invoke();
    }
}
}
