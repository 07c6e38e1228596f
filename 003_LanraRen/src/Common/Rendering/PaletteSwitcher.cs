/*
 * Serialized palette settings with no behaviour of their own: a shader name template, shade and
 * accent colours, a transition property name, a step count and a transition amount from 0 to 1.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.Rendering {
[ExecuteInEditMode]
public class PaletteSwitcher : MonoBehaviour {

    public string nameTemplate = "_gPaletteC{0}";
    [FormerlySerializedAs("colors")]
    public Color[] shades = new Color[7];
    public Color[] accents = new Color[5];
    public string paletteTransitionId = "_gPaletteTransition";

    public int steps = 10;

    [Range(0, 1)]
    public float paletteTransition = 1;

}
}
