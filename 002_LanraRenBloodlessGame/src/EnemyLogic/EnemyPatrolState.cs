/*
 * Patrols an enemy between its patrol points while out of combat. After patrolDelay it heads to
 * the nearest point. On each arrival within 0.1 units it waits for that point's PauseTime, then
 * moves on to the next point, wrapping around the list. With a single point the enemy goes there
 * and stays, because arrival is never marked. A valid target moves it into combat idle.
 */
using System;
using System.Linq;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyPatrolState : EnemyState
    {
        private Timer timer;
        private bool patrolling;

        private int patrolIndex;
        private bool reached;

        /// <summary>
        /// Indexing needs a non-empty point list, and Update reads it from the first frame.
        /// </summary>
        private IPatrolSpot patrolPoint => Context.PatrolPoints[patrolIndex];
        private readonly float reachDistance = 0.1f;

        private float distanceToTarget => Vector3.Distance(Body.transform.position, patrolPoint.PatrolPosition);

        public bool stationaryPatrol => Context.PatrolPoints.Count == 1;

        protected override void Begin()
        {
            Context.SetIsInCombat(false);
            Context.Body.seeker.SetToApproachMode(0);
            Context.Body.seeker.SetTarget(Context.Target?.transform);
            OnMoveStateChanged();

            timer = Timer.CreateAndStart();
        }

        protected override void End()
        {
            Context.Body.seeker.StopApproachMode();
        }

        public override void Update()
        {
            Debug.DrawLine(patrolPoint.PatrolPosition, Context.Body.transform.position, Color.red);

            if (!patrolling && timer.ElapsedSeconds > Context.Configs.patrolDelay)
            {
                patrolling = true;
                patrolIndex = GetClosestPatrolPoint();
                Body.seeker.SetTarget(patrolPoint.PatrolPosition);
            }

            if (patrolling && !reached && !stationaryPatrol && distanceToTarget < reachDistance)
            {
                reached = true;
                // The same timer serves first for the start delay, then for the pause at each
                // point.
                timer.Restart();
            }

            if (reached && timer.ElapsedSeconds > patrolPoint.PauseTime)
            {
                reached = false;
                AdvancePatrolTarget();
                Body.seeker.SetTarget(patrolPoint.PatrolPosition);
            }
        }

        private void AdvancePatrolTarget()
        {
            patrolIndex++;
            // Example with three points: index 2 advances to 3 and wraps to 0.
            patrolIndex %= Context.PatrolPoints.Count;
        }

        private int GetClosestPatrolPoint()
        {
            IPatrolSpot closest = Context.PatrolPoints
                .OrderBy(p => Vector3.Distance(p.PatrolPosition, Body.transform.position))
                .First();

            // Returns the last index that holds the closest spot, so duplicate entries of the same
            // spot resolve to the later one.
            return Context.PatrolPoints.LastIndexOf(closest);
        }

        public override void OnTargetUpdated()
        {
            if (Context.IsTargetValid)
            {
                ExitTo(new EnemyCombatIdleState());
                Context.Body.seeker.SetTarget(Context.Target?.transform);
            }
            else
            {
                Context.Body.seeker.SetTarget(null);
            }
        }
    }
}
