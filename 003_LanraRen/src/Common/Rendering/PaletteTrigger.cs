/*
 * Requests a palette from PaletteSystem for a scene object, using either a shared PaletteAsset or
 * a palette set on the component. In WhileEnabled mode the request is made in Start and then
 * follows enable and disable. In Manual mode, other code calls ActivatePalette and
 * DeactivatePalette.
 */
using UnityEngine;

namespace LanraRen.Common.Rendering {
public class PaletteTrigger : MonoBehaviour {
    public enum Mode {
        Manual,
        WhileEnabled,
    }

    public Mode mode = Mode.WhileEnabled;
    public bool instantIn;
    public bool instantOut;
    public bool useAsset = true;

    public PaletteAsset asset;
    public PalettePreset localPalette;

    PaletteSystem paletteSystem;

    bool useLocal => !useAsset;

    PalettePreset Palette {
        get {
            if (!useAsset)
                return localPalette;

            return asset.palette;
        }
    }

    bool Initialized => paletteSystem != null;

    void Start() {

        paletteSystem = PaletteSystem.Instance;

        if (mode == Mode.WhileEnabled) {
            ActivatePalette();
        }

        Debug.Log($"Start Called on {GetType().Name} ({gameObject.name})", gameObject);
    }

    void OnEnable() {
        // Initialized is false until Start has fetched the PaletteSystem. Unity runs OnEnable
        // before Start, so that first OnEnable is skipped and Start makes the first request.
        if (Initialized && mode == Mode.WhileEnabled) {
            ActivatePalette();
        }
    }

    void OnDisable() {
        if (Initialized && mode == Mode.WhileEnabled) {
            DeactivatePalette();
        }
    }

    public void ActivatePalette() {
        if (!Initialized) {
            Debug.LogWarning($"Tried to Activate Palette {asset} before initializing the Palette Trigger. Ignoring it", gameObject);
            return;
        }

        paletteSystem.AddPaletteRequest(Palette, instantIn);
    }

    public void DeactivatePalette() {
        if (!Initialized) {
            Debug.LogWarning($"Tried to Deactivate Palette {asset} before initializing the Palette Trigger. Ignoring it", gameObject);
            return;
        }
        paletteSystem.RemovePaletteRequest(Palette, instantOut);
    }
}
}
