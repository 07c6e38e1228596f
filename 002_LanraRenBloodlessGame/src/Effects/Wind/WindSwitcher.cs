/*
 * Writes a wind preset into global shader properties, so every shader reading these names shares
 * the same wind.
 */
using LanraRen.Common.Effects;
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects.Wind
{
    public class WindSwitcher : SmoothSwitcher<WindPresetAsset, WindPreset>
    {
        protected override void Apply(WindPreset preset)
        {
            // Vector2 values widen to Vector4 with z and w set to zero.
            Shader.SetGlobalVector("_windScroll", preset.scroll);
            Shader.SetGlobalVector("_windFreq", preset.frequency);
            Shader.SetGlobalVector("_windStrengthVec", preset.strength);
            Shader.SetGlobalFloat("_windStrengthScalar", preset.windStrengthScalar);

            Shader.SetGlobalVector("_noiseFreq", preset.noiseFrequency);
            Shader.SetGlobalFloat("_noiseStrength", preset.noiseStrength);
            Shader.SetGlobalFloat("_totalStrength", preset.totalStrength);
        }
    }
}
