/*
 * Picks one dash parameter set from a list by the target distance at initialization, then lets the
 * base dash component run the dash with it. Thresholds in distances map to entries of
 * parameterOptions by index.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class ByDistanceDashStepComponent : DashStepComponentBase {
        private DashParametersBase _chosenParameters;
        private readonly float[] distances;
        private readonly DashParametersBase[] parameterOptions;
        public ByDistanceDashStepComponent(DashDirectionMode directionMode, float[] distances,
            DashParametersBase[] parameterOptions, float normalizedStart = 0, float absoluteFireOffset = 0,
            bool fireDashIdTrigger = false)
            : base(directionMode, normalizedStart, absoluteFireOffset, fireDashIdTrigger) {
            this.distances = distances;
            this.parameterOptions = parameterOptions;
        }

        protected override void Init() {
            float dist = step.TargetDistance;
            // Finds the first threshold strictly greater than the distance; e.g. distances {3, 6}
            // with a distance of 4 gives index 1, while a distance of 6 matches nothing.
            int i = System.Array.FindIndex(distances, d => d > dist);
            // With no threshold above the distance the last option is used, so parameterOptions
            // can hold one more entry than distances.
            i = i == -1 ? parameterOptions.Length - 1 : i;
            _chosenParameters = parameterOptions[i];
            // The choice is made before base.Init because the base computes the dash length from
            // Parameters.
            base.Init();
        }

        protected override DashParametersBase Parameters => _chosenParameters;
    }
}
