/*
 * Swaps the target renderer to the given material while enabled and back to the previous one when
 * disabled; the first swap waits until Start.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Content {
public class SwitchMaterialWhileEnabled : MonoBehaviour {
    public Renderer target;
    public Material material;
    
    private bool started;
    private Material lastMaterial;

    private void Start() {
        started = true;
        SetOn();
    }

    private void OnEnable() {
        if (started) {
            SetOn();
        }
    }

    private void OnDisable() {
        SetOff();
    }

    private void SetOn() {
        // The current material is saved on each enable, so disabling restores whatever was there
        // just before.
        lastMaterial = target.material;
        target.material = material;
    }

    private void SetOff() {
        target.material = lastMaterial;
    }
}
}
