/*
 * Hazard that plays a telegraphed dash. After prepDelay it shows an aim indicator, optionally
 * lunges toward the player, and tracks the player until part of prepDuration has passed. It then
 * plays the hit animation and enables its hitboxes around an instant teleport of range units along
 * the locked aim, then disables them. Sprites in flippables mirror on x to face the aim.
 */
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public class YukakoInstaDashClone : Hazard
    {
        [Header("Prep")]
        public float prepDash = 1f;

        public float prepDashSpeed = 15f;
        public string prepAnimation = "prep";
        public float prepDelay = .25f;
        public float prepDuration = .5f;
        public float prepLineWidth = .75f;
        [Range(0, 1)]
        public float aimLockNormalizedTime = .5f;

        [Header("Hit")]
        public string hitAnimation = "hit";
        public float dashDelay = .2f;
        public float hitDuration = .1f;
        public float range = 5f;

        [Header("Events")]
        public UnityEvent dashAnimationStartEvent;
        public UnityEvent dashTimeEvent;
        public UnityEvent hitFinishedEvent;

        [Header("References")]
        public CounterableHitbox trailHitbox;
        public CounterableHitbox smearHitbox;
        public ProjectileIndicator indicator;
        public ParticleSystem prepParticles;

        public Transform[] flippables;
        private Animator animator;
        private Stopwatch prepTimer;
        private bool runningPrep;
        private Vector2 lockedPosition;
        private PlayerCharacter player;
        private bool lockedAim;
        private Vector2 LockedDirection => (lockedPosition - (Vector2)transform.position).normalized;
        private Vector3[] baseScales;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            // Scales are captured once, so every flip starts from the original, never from an
            // already flipped scale.
            baseScales = flippables.Select(f => f.localScale).ToArray();
            indicator.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Assumes a PlayerCharacter is registered in the current scene; the first aim point is
            // its position at Start.
            player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            trailHitbox.gameObject.SetActive(false);
            lockedPosition = player.transform.position;
            LookAtAimDirection();
            StartCoroutine(Wait.Coroutine(prepDelay, RunPrep));
        }

        private void Update()
        {
            if (!runningPrep) return;
            UpdateAim();
            RefreshIndicator();

            void RefreshIndicator()
            {
                indicator.SetDirection(LockedDirection);
            }
        }

        private void UpdateAim()
        {
            if (!lockedAim)
            {
                lockedPosition = player.transform.position;
                // With prepDuration 0.5 and aimLockNormalizedTime 0.5, tracking stops after 0.25
                // s; facing is refreshed only while tracking.
                if (prepTimer.ElapsedSeconds / prepDuration > aimLockNormalizedTime)
                {
                    lockedAim = true;
                }
                LookAtAimDirection();
            }
        }

        private void LookAtAimDirection()
        {
            Debug.Log("Look Update");
            for (int i = 0; i < flippables.Length; i++)
            {
                // A negative x aim mirrors each flippable; otherwise its base scale is restored.
                flippables[i].transform.localScale =
                    LockedDirection.x < 0f ? baseScales[i].FlipX() : baseScales[i];
            }
        }

        private void RunPrep()
        {
            animator.Play(prepAnimation);
            prepTimer = Stopwatch.CreateAndStart();
            runningPrep = true;
            indicator.gameObject.SetActive(true);
            // The indicator colour reflects whether the trail hitbox takes a counter, and its
            // length equals the dash range.
            indicator.Run(new ProjectileIndicator.Parameters()
            {
                arc = 90f,
                howMany = 1,
                lineWidth = prepLineWidth,
                prepTime = prepDuration,
                preset = trailHitbox.HasAction(CounterableHitbox.Action.TakeCounter) ? ProjectileIndicator.ColorPreset.Counter : ProjectileIndicator.ColorPreset.Block,
                range = range
            });

            //Dash toward player
            if (prepDash > 0.01)
            {
                // Lunge of prepDash units toward the player's current position, tweened over
                // prepDash / prepDashSpeed seconds, e.g. 1 / 15 ≈ 0.067 s; 0.01 or less skips it.
                Vector3 toPlayerDir = player.transform.position - transform.position;
                toPlayerDir.Normalize();
                var adjustedTarget = transform.position + toPlayerDir * prepDash;
                transform.DOMove(adjustedTarget, prepDash / prepDashSpeed);
            }

            var main = prepParticles.main;
            main.startLifetime = new ParticleSystem.MinMaxCurve(prepDuration);
            prepParticles.Play();
            StartCoroutine(Wait.Coroutine(prepDuration, OnPrepFinished));
        }

        private void OnPrepFinished()
        {
            runningPrep = false;
            indicator.gameObject.SetActive(false);
            StartCoroutine(DashCoroutine());
        }

        /// <summary>
        /// Timeline: trail hitbox and hit animation at once, then smear hitbox and teleport after
        /// dashDelay, then both hitboxes off after hitDuration more, e.g. 0.2 s then 0.1 s.
        /// </summary>
        private IEnumerator DashCoroutine()
        {
            dashAnimationStartEvent.Invoke();
            trailHitbox.gameObject.SetActive(true);
            animator.Play(hitAnimation);
            yield return new WaitForSeconds(dashDelay);
            smearHitbox.gameObject.SetActive(true);
            dashTimeEvent.Invoke();
            MoveToTargetPos();
            yield return new WaitForSeconds(hitDuration);
            hitFinishedEvent.Invoke();
            trailHitbox.gameObject.SetActive(false);
            smearHitbox.gameObject.SetActive(false);
        }

        private void MoveToTargetPos()
        {
            var pos = transform.position;
            // LockedDirection is measured from the current position, after any lunge: at (0,0)
            // aiming at (3,4) with range 5, the target is (3,4).
            Vector2 targetPos = (Vector2)pos + LockedDirection * range;
            // When NavMesh2D.SamplePosition finds a point within 1 unit, the clone moves there;
            // otherwise it lands on the raw target point.
            if (NavMesh2D.SamplePosition(targetPos, out NavMeshHit2D hit, 1f))
            {
                targetPos = hit.position;
            }

            transform.position = targetPos.To3D(pos.z);
        }

        private void Cleanup()
        {
            Destroy(gameObject);
        }
    }
}
