/*
 * Asset holding an endurance range and a bar-size curve. GetEnduranceAlpha maps endurance into
 * 0..1 over that range, so 21.5 gives (21.5-7)/(36-7) = 0.5, and values outside the range clamp to
 * 0 or 1.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [CreateAssetMenu(menuName = "Bloodless/Enemy/Bar Preset")]
    public class EnemyBarPreset : ScriptableObject
    {
        public float GetEnduranceAlpha(float endurance) =>
            Mathf.InverseLerp(minEnduranceRef, maxEnduranceRef, endurance);

        public int minEnduranceRef = 7;
        public int maxEnduranceRef = 36;
        public AnimationCurve barSizeCurve = AnimationCurve.Linear(7, 100, 36, 200);
    }
}
