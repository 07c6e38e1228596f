/*
 * Wind settings as a serializable set of values, plus an asset wrapper that blends toward another
 * asset's settings.
 */
using LanraRen.Common.Effects;
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects.Wind
{
    [CreateAssetMenu(menuName = "Bloodless/Visuals/Wind Preset")]
    public class WindPresetAsset : ScriptableObject, ILerpable<WindPreset>
    {
        public WindPreset preset;

        public WindPreset BaseValue => preset;

        /// <summary>
        /// Gives this asset's preset at t = 0 and the other's at t = 1.
        /// </summary>
        public WindPreset GetLerpTo(ILerpable<WindPreset> other, float t)
        {
            return WindPreset.Lerp(preset, other.BaseValue, t);
        }
    }


    [System.Serializable]
    public class WindPreset
    {
        public Vector2 scroll = new Vector2(15, 20);
        public Vector2 frequency = new Vector2(1, 1);
        public Vector2 strength = new Vector2(1, 1);
        public float windStrengthScalar = 1;
        public Vector2 noiseFrequency = new Vector2(20, 20);
        public float noiseStrength = 0.5f;
        public float totalStrength = 1;

        /// <summary>
        /// Builds a new preset, leaving both inputs unchanged, by interpolating each field
        /// separately; Unity's Lerp clamps t to 0..1. E.g. scroll (15,20) to (5,0) at t = 0.5 gives
        /// (10,10).
        /// </summary>
        public static WindPreset Lerp(WindPreset a, WindPreset b, float t)
        {
            return new WindPreset
            {
                scroll = Vector2.Lerp(a.scroll, b.scroll, t),
                frequency = Vector2.Lerp(a.frequency, b.frequency, t),
                strength = Vector2.Lerp(a.strength, b.strength, t),
                windStrengthScalar = Mathf.Lerp(a.windStrengthScalar, b.windStrengthScalar, t),
                noiseFrequency = Vector2.Lerp(a.noiseFrequency, b.noiseFrequency, t),
                noiseStrength = Mathf.Lerp(a.noiseStrength, b.noiseStrength, t),
                totalStrength = Mathf.Lerp(a.totalStrength, b.totalStrength, t),
            };
        }
    }
}
