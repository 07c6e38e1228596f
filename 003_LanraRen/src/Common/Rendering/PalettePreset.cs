/*
 * Describes a palette as shade and accent colours with a priority and transition durations. It
 * converts between a colour and a signed index, where non-negative indices are shades and negative
 * indices are accents.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Rendering {
[System.Serializable]
public class PalettePreset {
    public int    priority          = 0;
    public PaletteColorSet colors;

    public Color textHighlightColor;

    public int FindColorIndex(Color color) {
        // Alpha is ignored, because each candidate is compared with the searched colour given the
        // candidate's own alpha. Accent i maps to -(i + 1), so accent 0 is -1 and accent 4 is -5,
        // and GetColorByIndex reverses this with -index - 1. A colour found in neither array gives
        // 99.
        int i = System.Array.FindIndex(colors.shades, (c) => c == color.WithAlpha(c.a));

        if (i != -1)
            return i;

        i = System.Array.FindIndex(colors.accents, (c) => c == color.WithAlpha(c.a));

        if (i != -1)
            return -(i + 1);

        return 99;
    }

    public Color GetColorByIndex(int index) {
        if (index >= 0)
            return colors.shades[index];

        return colors.accents[-index - 1];
    }

    public float inTransition    = 0.25f;
    public float outTransition    = 0.5f;
}

[System.Serializable]
public class PaletteColorSet {
    public Color[] shades = new Color[7];
    public Color[] accents = new Color[5];

    /// <summary>
    /// The array lengths come from c1, and each element is blended toward the same element of c2 by
    /// t.
    /// </summary>
    public static PaletteColorSet FromInterpolation(PaletteColorSet c1, PaletteColorSet c2, float t) {
        var result = new PaletteColorSet {
            shades = new Color[c1.shades.Length],
            accents = new Color[c1.accents.Length],
        };

        for (int i = 0; i < c1.shades.Length; i++) {
            result.shades[i] = Color.Lerp(c1.shades[i], c2.shades[i], t);
        }

        for (int i = 0; i < c1.accents.Length; i++) {
            result.accents[i] = Color.Lerp(c1.accents[i], c2.accents[i], t);
        }

        return result;
    }
}
}
