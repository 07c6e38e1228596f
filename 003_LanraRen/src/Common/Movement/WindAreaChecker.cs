/*
 * Works out the wind acting on an object from the WindArea components currently in touch, as
 * tracked by the ObjectCheck base.
 */
using System.Linq;
using LanraRen.Common.Interactables;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.Movement
{
    public class WindAreaChecker : ObjectCheck<WindArea>
    {
        public float windPower = 1f;

        public override void OnAwake()
        {
        }

        protected override void OnTriggered(WindArea obj)
        {
        }

        public Vector2 GetWindVector()
        {
            // Example: areas (-1, 0) and (0, 2) with windPower 2 give (-2, 4).
            return CalculateBaseWind() * windPower;
        }

        private Vector2 CalculateBaseWind()
        {
            var currentAreas = InTouch.ToList();
            // A single cancel area overrides every other area it overlaps with.
            if (currentAreas.Exists(a => a.mode == WindArea.Mode.WindCancel))
                return Vector2.zero;

            // Needed because Aggregate without a seed throws InvalidOperationException on an empty
            // sequence.
            if (!currentAreas.Any())
                return Vector2.zero;

            return currentAreas.Select(i => i.flowVec).Aggregate((v1, v2) => v1 + v2);
        }
    }
}
