/*
 * Fits a sibling particle system to an alpha that EnemyStaminaBar passes in for each stance.
 * Depending on its flags, it sets the first burst's count and the shape's X and Y scale from
 * curves. The default curves map alpha 0 to 1 linearly onto 4 to 10 particles and a scale of 1 to
 * 3.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [RequireComponent(typeof(ParticleSystem))]
    public class EnemyStaminaParticleScaler : MonoBehaviour
    {
        public bool scaleBurst = true;
        public AnimationCurve burstParticlesCurve = AnimationCurve.Linear(0f, 4f, 1f, 10f);
        public bool scaleShapeX = true;
        public AnimationCurve shapeScaleXCurve = AnimationCurve.Linear(0f, 1f, 1f, 3f);
        public bool scaleShapeY = true;
        public AnimationCurve shapeScaleYCurve = AnimationCurve.Linear(0f, 1f, 1f, 3f);

        private ParticleSystem ps;

        private void Awake()
        {
            ps = GetComponent<ParticleSystem>();
        }

        public void Setup(float alpha)
        {
            // These Unity module structs write through to the particle system, so the changes
            // below apply directly.
            var emission = ps.emission;
            var shape = ps.shape;

            if(scaleBurst)
            {
                // Only burst index 0 is changed, so the system needs a burst when scaleBurst is
                // on; alpha 0.5 on the default curve gives 7 particles.
                ParticleSystem.Burst burst = emission.GetBurst(0);
                burst.count = Mathf.RoundToInt(burstParticlesCurve.Evaluate(alpha));
                emission.SetBurst(0, burst);
            }

            if (scaleShapeX)
            {
                shape.scale = shape.scale.WithX(shapeScaleXCurve.Evaluate(alpha));
            }

            if (scaleShapeY)
            {
                shape.scale = shape.scale.WithY(shapeScaleYCurve.Evaluate(alpha));
            }
        }
    }
}
