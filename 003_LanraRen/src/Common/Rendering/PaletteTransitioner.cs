/*
 * Blends palettes on the GPU through two alternating shader slots, _p0 and _p1, and a global
 * _paletteT value. Each TransitionToPalette flips the active slot, stores the new palette there
 * and tweens tValue from 0 to 1 with DOTween. Update writes the active palette's colours and the
 * blend value every frame.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace LanraRen.Common.Rendering {
public class PaletteTransitioner {
    [Serializable]
    public class Setup {
        public int steps = 5;
    }

    int activeIndex = 0;
    Setup setup;

    PalettePreset activePalette;
    PaletteColorSet previousFrozen;
    float tValue;
    Tween transitionTween;

    public PaletteTransitioner (Setup setup, PalettePreset startingPalette) {
        this.setup = setup;
        activePalette = startingPalette;
        previousFrozen = startingPalette.colors;
    }

    public void Update() {
        Vector4[] shades = Array.ConvertAll(activePalette.colors.shades, (c) => (Vector4)c);
        Vector4[] accent = Array.ConvertAll(activePalette.colors.accents, (c) => (Vector4)c);


        // The blend is measured toward slot 1, so progress is inverted while slot 0 is active:
        // tValue 0.25 gives _paletteT 0.75 in slot 0 and 0.25 in slot 1.
        float t = activeIndex == 1 ? tValue : 1 - tValue;
        t = LockToSteps(t);
        Shader.SetGlobalFloat("_paletteT", t);
        Shader.SetGlobalVectorArray($"_p{activeIndex}Shades", shades);
        Shader.SetGlobalVectorArray($"_p{activeIndex}Accent", accent);
    }

    private float LockToSteps(float t) {
        if (setup.steps > 0) {
            // With 5 steps, t = 0.33 becomes round(1.65) × 0.2 = 0.4. Zero or fewer steps leave t
            // unchanged.
            float stepValue = 1f / setup.steps;
            t = Mathf.RoundToInt(t / stepValue) * stepValue;
        }

        return t;
    }


    public void TransitionToPalette(PalettePreset newPalette, bool isIn, bool completeInstantly = false) {
        var duration = isIn ? newPalette.inTransition : activePalette.outTransition;

        FreezeOldColors();

        FlipIndex();
        transitionTween?.Kill();
        tValue = 0;
        activePalette = newPalette;

        var tween = transitionTween = DOTransition(1, duration);

        if (completeInstantly) {
            tween.Complete();
        }

    }

    void FreezeOldColors() {
        previousFrozen = PaletteColorSet.FromInterpolation(previousFrozen, activePalette.colors, LockToSteps(tValue));
    }

    void FlipIndex() {
        activeIndex = activeIndex == 0 ? 1 : 0;
    }

    Tween DOTransition(float target, float duration) {
        return DOTween.To(() => tValue, tValue => this.tValue = tValue, target, duration);
    }
}
}
