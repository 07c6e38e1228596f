/*
 * Extension helpers that turn enemy state and dash settings into seeker dashes and hit step
 * components.
 */
using System;
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using Action = System.Action;

namespace LanraRen.BloodlessGame.EnemyLogic {
public static class DashUtils {

    /// <summary>
    /// Takes the offset to the last valid target, or the body velocity when there is none.
    /// Normalizing happens before the zero check, so a zero vector still falls back to a random
    /// unit direction; with normalized false, the length is the distance to the target.
    /// </summary>
    public static Vector2 CalculateAttackVector(this EnemyImpl me, bool normalized = true) {
        Vector2 attackDirection = me.Body.rb.velocity;
        if (me.LastValidTarget != null)
            attackDirection = (Vector2) (me.LastValidTarget.transform.position - me.Body.transform.position);

        if (normalized) attackDirection.Normalize();

        if (attackDirection.sqrMagnitude == 0) attackDirection = UnityEngine.Random.insideUnitCircle.normalized;
        return attackDirection;
    }

    /// <summary>
    /// Facing is locked to toTarget before dashing, so it follows the target even when the dash
    /// direction is backward or sideways.
    /// </summary>
    public static void PerformDashFromParameters(this EnemyImpl user, DashParametersBase dash, Vector2 toTarget, Action callback = null, bool isBackwards = false) {
        user.LockCustomDirection(toTarget);

        var direction = dash.CalculateDirection(toTarget).normalized;

        var distance = dash.CalculateDistance(toTarget);

        user.Body.seeker.PerformDash(direction, distance, dash.speed, callback, dash.Curve, isBackwards);
    }

    /// <summary>
    /// A disabled dash yields a step component that stands still instead.
    /// </summary>
    public static HitActionStepComponentBase ToHitsStepComponent(this DashParameters dash, bool enabled, DashDirectionMode directionMode) {
        return enabled
            ? new DashStepComponent(directionMode, dash, 0, 0)
            : (HitActionStepComponentBase) new StandStillStepComponent();
    }
}
}
