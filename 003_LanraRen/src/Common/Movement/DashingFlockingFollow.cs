/*
 * Defines a movement style asset whose GenerateState returns an IntervalFlockingFollowState built
 * with this style. The asset holds dash presets, push and distance tuning values for that state,
 * and its activate and deactivate hooks do nothing.
 */
using LanraRen.Common.Movement;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    [CreateAssetMenu(menuName = "Common/Movement/Styles/Dashing Flocking Follow")]
    public class DashingFlockingFollow : MovementStyle
    {
        [Header("Target")]
        public FlockingSeeker2D.PositioningDash.Preset positionDash;

        public FlockingSeeker2D.OscillationDash.Preset oscillationDash;

        /// <summary>
        /// Each call returns a new state object, while the style asset itself is shared by every
        /// state made from it.
        /// </summary>
        public override FlockingSeeker2D.FollowStateBase GenerateState() =>
            new FlockingSeeker2D.IntervalFlockingFollowState(this);

        public override void OnActivate(FlockingSeeker2D seeker)
        {
        }

        public override void OnDeactivate(FlockingSeeker2D seeker)
        {
        }

        /// <summary>
        /// The FormerlySerializedAs attribute keeps values saved under the old field name.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("push")]
        public float pushForce = 5f;

        public float directFollowRange = 6f;

        [Header("Push From Player")]
        public float minDistance = 3f;

        //Tighter Circle
        public float pushFromTarget = 2f;
        public float minForceScale = 0.5f;
        public float maxPushPenetration = 2f;
        public float pushAwaySpeedCap = 4f;
    }
}
