/*
 * Dash settings that map a direction toward the target into a dash direction, a distance and a
 * backwards flag. There are three variants: fixed forward or back, a target-relative direction,
 * and a dash that keeps a set distance from the target.
 */
using System;
using LanraRen.Common.Movement;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
[Serializable]
public abstract class DashParametersBase {
    [SerializeField]
    private bool useCurve = false;

    [FormerlySerializedAs("refreshAttackDistanceForContinuousDash")]
    public bool multiDashDistanceTracking = false;

    public abstract Vector2 CalculateDirection(Vector2 toTarget);
    public abstract float CalculateDistance(Vector2 toTarget);
    public abstract bool IsBackwards(Vector2 toTarget);

    /// <summary>
    /// Null unless useCurve is set.
    /// </summary>
    public AnimationCurve Curve => useCurve ? curve : null;
    public float speed = 1.5f;

    [SerializeField]
    private AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
}

[Serializable]
public class DashParameters : DashParametersBase {
    
    public enum Direction {
        Forward,
        Back
    }

    public Direction direction;
    public float distance = 1.5f;

    public override Vector2 CalculateDirection(Vector2 toTarget) {
        if (direction == Direction.Back) return -toTarget;
        return toTarget;
    }

    public override bool IsBackwards(Vector2 toTarget) => direction == Direction.Back;
    public override float CalculateDistance(Vector2 toTarget) => distance;
}

[Serializable]
public class DashParametersComplete : DashParametersBase {

    public float distance = 1.5f;

    public Vector2 targetSpaceDirection = new Vector2(1, 0);
    public bool randomizeParallelDirection = false;

    /// <summary>
    /// targetSpaceDirection.x scales the toward-target part and y a perpendicular part, so (1, 0)
    /// dashes straight at the target and (0, 1) sideways. With randomizeParallelDirection, the
    /// perpendicular side flips about half the time.
    /// </summary>
    public override Vector2 CalculateDirection(Vector2 targetDirection) {
        int directionFactor = randomizeParallelDirection && UnityEngine.Random.value > 0.5f ? -1 : 1;
        return targetDirection * targetSpaceDirection.x +
               targetDirection.Rot90(true) * targetSpaceDirection.y * directionFactor;
    }

    public override float CalculateDistance(Vector2 toTarget) => distance;

    public override bool IsBackwards(Vector2 toTarget) => targetSpaceDirection.x < 0;
}

[Serializable]
public class DashParametersDynamic : DashParametersBase {
    public float targetDistance = 1.5f;
    [FormerlySerializedAs("maxDistance")]
    public float maxDash = float.PositiveInfinity;
    public float targetDistanceBorder;
    [FormerlySerializedAs("minDistance")]
    public float minDash;

    /// <summary>
    /// Returns toTarget scaled by the signed dash, so a negative dash points away from the target;
    /// PerformDashFromParameters normalizes it.
    /// </summary>
    public override Vector2 CalculateDirection(Vector2 toTarget) => toTarget * CalculateDash(toTarget);
    public override bool IsBackwards(Vector2 toTarget) => CalculateDash(toTarget) < 0;

    /// <summary>
    /// Uses the magnitude clamped to minDash and maxDash, so inside the band the dash is minDash
    /// long.
    /// </summary>
    public override float CalculateDistance(Vector2 toTarget) {
        return Mathf.Clamp(Mathf.Abs(CalculateDash(toTarget)), minDash, maxDash);
    }

    /// <summary>
    /// Computes a signed dash that brings the target back into the band targetDistance ±
    /// targetDistanceBorder. For example, targetDistance 1.5 with border 0.5 gives a band of 1 to
    /// 2: at 0.6 it returns -0.4 (back off), at 3 it returns 1 (close in), and inside the band it
    /// returns minDash signed by distance - targetDistance.
    /// </summary>
    private float CalculateDash(Vector2 toTarget) {
        var distance = toTarget.magnitude;

        var minDistance = Mathf.Max(targetDistance - targetDistanceBorder, 0f);
        var maxDistance = targetDistance + targetDistanceBorder;

        if (distance < minDistance) {
            // go backwards
            return toTarget.magnitude - minDistance;
        }

        if (distance > maxDistance) {
            // go forwards
            return toTarget.magnitude - maxDistance;
        }

        return Mathf.Sign(distance - targetDistance) * minDash;
    }
}
}
