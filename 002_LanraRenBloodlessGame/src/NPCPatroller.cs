/*
 * Walks an NPC around the spots of a patrol pattern in a loop, driven by a small state machine.
 * Patrol starts at the spot nearest the NPC and waits patrolDelay after each enable. The NPC walks
 * to a spot, pauses for that spot's PauseTime, then advances to the next index, wrapping to 0.
 * Disabling stops the seeker and resets to the waiting state. With toggleByBusy, the dialogue
 * character's busy flag disables and re-enables the component.
 */
using System.Linq;
using JammerTools.Common;
using UnityEngine;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;

namespace LanraRen.BloodlessGame
{
    [RequireComponent(typeof(BasicNPC))]
    public class NPCPatroller : MonoBehaviour
    {
        // CLASSES
        private enum State
        {
            /// <summary>
            /// This is the default state: it counts patrolDelay from Begin before the first walk.
            /// </summary>
            Disabled,
            Patrol,
            Interval,
        }

        // CONSTANTS
        private const float reachDistance = 0.1f;

        // PARAMETERS
        [Header("Parameters")]
        public float patrolDelay = 0.5f;

        // SETTINGS
        public PatrolPattern pattern;
        public bool toggleByBusy = true;

        // ACCESSORS
        private IPatrolSpot patrolPoint => pattern.spots[patrolIndex];
        private float distanceToTarget => Vector3.Distance(transform.position, patrolPoint.PatrolPosition);
        /// <summary>
        /// With a single spot, the NPC walks there and stays in Patrol, never pausing or advancing.
        /// </summary>
        public bool stationaryPatrol => pattern.spots.Count == 1;

        // VARIABLES
        private int patrolIndex;
        private BasicNPC npc;
        private Timer timer;
        private bool startFired;
        private State state;

        // EVENT METHODS
        private void Awake()
        {
            npc = GetComponent<BasicNPC>();
        }

        private void OnBusyChanged(bool value)
        {
            if (toggleByBusy)
                enabled = !value;
        }

        private void Start()
        {
            // OnEnable runs before Start on first activation, so this flag keeps it from calling
            // Begin until the patrol index and busy hook are set up.
            startFired = true;
            patrolIndex = GetClosestPatrolPoint();
            npc.dialogueCharacter.IsBusyChanged += OnBusyChanged;
            Begin();
        }

        private void OnEnable()
        {
            if (startFired)
                Begin();
        }

        private void OnDisable()
        {
            Stop();
        }

        private void Update()
        {
            Debug.DrawLine(patrolPoint.PatrolPosition, transform.position, Color.red);

            switch (state)
            {
                case State.Disabled:
                    // The timer is started in Begin. Once patrolDelay has passed, the NPC walks
                    // toward the current spot.
                    if (timer.ElapsedSeconds > patrolDelay)
                    {
                        state = State.Patrol;
                        OnStartedWalking();
                        npc.seeker.SetTarget(patrolPoint.PatrolPosition);
                    }

                    break;
                case State.Patrol:
                    if (!stationaryPatrol && distanceToTarget < reachDistance)
                    {
                        state = State.Interval;
                        OnStoppedWalking();
                        timer.Restart();
                    }

                    break;
                case State.Interval:
                    if (timer.ElapsedSeconds > patrolPoint.PauseTime)
                    {
                        state = State.Patrol;
                        AdvancePatrolTarget();
                        OnStartedWalking();
                        npc.seeker.SetTarget(patrolPoint.PatrolPosition);
                    }

                    break;
            }
        }

        private void OnStoppedWalking()
        {
            npc.dialogueCharacter.ResetToIdle();
        }

        private void OnStartedWalking()
        {
            npc.dialogueCharacter.Animate(npc.dialogueCharacter.walkAnimation, true);
        }

        private void Begin()
        {
            npc.seeker.SetToApproachMode();
            timer = Timer.CreateAndStart(false);
        }

        private void Stop()
        {
            state = State.Disabled;
            OnStoppedWalking();
            npc.seeker.StopFor(reachDistance, npc.seeker.LookDirection);
            npc.seeker.SetTarget(transform.position);
        }

        private void AdvancePatrolTarget()
        {
            patrolIndex++;
            // Wraps back to the first spot; for example, with 3 spots, index 2 becomes 0.
            patrolIndex %= pattern.spots.Count;
        }

        private int GetClosestPatrolPoint()
        {
            // The spots are sorted by distance, and LastIndexOf maps the nearest back to an index,
            // so a spot listed twice resolves to its last entry. An empty pattern makes First
            // throw.
            var closest = pattern.spots.OrderBy(p => Vector3.Distance(p.PatrolPosition, transform.position)).First();
            return pattern.spots.LastIndexOf(closest);
        }
    }
}
