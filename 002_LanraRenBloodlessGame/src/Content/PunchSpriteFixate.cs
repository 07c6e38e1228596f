/*
 * Pins this transform to the world pose it had when last enabled by reapplying that pose every
 * LateUpdate, so parent motion has no effect, and puts the starting local pose back on disable and
 * on re-enable.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class PunchSpriteFixate : MonoBehaviour {
    private Vector3 storedPosGlobal;
    private Quaternion storedRotGlobal;
    private Vector3 startPosLocal;
    private Quaternion startRotLocal;
    private bool initialized;

    private void Awake() {
        initialized = true;
        StoreLocal();
        StoreGlobal();
    }

    private void OnEnable() {
        if (initialized) {
            // Restoring the local pose first means the pinned world pose is taken relative to
            // where the parent is now, not where the object was left.
            RestoreLocal();
            StoreGlobal();
        }
    }

    private void OnDisable() {
        RestoreLocal();
    }

    private void LateUpdate() {
        RestoreGlolbal();
    }

    private void RestoreLocal() {
        transform.localPosition = startPosLocal;
        transform.localRotation = startRotLocal;
    }

    private void StoreLocal() {
        startPosLocal = transform.localPosition;
        startRotLocal = transform.localRotation;
    }

    private void StoreGlobal() {
        storedPosGlobal = transform.position;
        storedRotGlobal = transform.rotation;
    }

    private void RestoreGlolbal() {
        transform.position = storedPosGlobal;
        transform.rotation = storedRotGlobal;
    }
}
}
