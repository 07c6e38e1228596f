/*
 * Defines the movement style assets. MovementStyle is the abstract base: each style is a factory
 * whose GenerateState returns a FlockingSeeker2D follow state, plus activation hooks for a seeker.
 * DirectToTarget creates a DirectToTargetState, and FlockingFollow creates a FlockingFollowState
 * and holds its distance, push and oscillation tuning. In both, the state receives the style
 * itself, and the activate and deactivate hooks are empty.
 */
using LanraRen.Common.Movement;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    [CreateAssetMenu(menuName = "Common/Movement/Styles/Direct To Target")]
    public class DirectToTarget : MovementStyle
    {
        public override FlockingSeeker2D.FollowStateBase GenerateState() => new FlockingSeeker2D.DirectToTargetState(this);

        public override void OnActivate(FlockingSeeker2D seeker)
        {
        }

        public override void OnDeactivate(FlockingSeeker2D seeker)
        {
        }
    }


    [CreateAssetMenu(menuName = "Common/Movement/Styles/Flocking Follow")]
    public class FlockingFollow : MovementStyle
    {
        public override FlockingSeeker2D.FollowStateBase GenerateState() => new FlockingSeeker2D.FlockingFollowState(this);

        public override void OnActivate(FlockingSeeker2D seeker)
        {
        }

        public override void OnDeactivate(FlockingSeeker2D seeker)
        {
        }

        /// <summary>
        /// The FormerlySerializedAs attribute keeps values saved under the old name push.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("push")]
        public float pushForce = 5f;

        [Header("Player Distance")]
        public float minDistance = 3f;
        public float maxDistance = 4f;

        //Tighter Circle
        [Header("Push From Player")]
        public float pushFromTarget = 2f;
        public float minForceScale = 0.5f;
        public float maxPushPenetration = 2f;
        public float pushAwaySpeedCap = 4f;

        /// <summary>
        /// Pause, duration and angle values for the oscillation of FlockingFollowState.
        /// </summary>
        [Header("Oscillation")]
        public float oscillationPauseMin = 1.25f;
        public float oscillationPauseMax = 0.75f;
        public float oscillationDuration = 0.3f;
        public float oscillationAngleRange = 45f;
    }


    /// <summary>
    /// Subclasses must provide a state factory and both hooks.
    /// </summary>
    public abstract class MovementStyle : ScriptableObject
    {
        public abstract FlockingSeeker2D.FollowStateBase GenerateState();

        public abstract void OnActivate(FlockingSeeker2D seeker);

        public abstract void OnDeactivate(FlockingSeeker2D seeker);
    }
}
