/*
 * Projectile that drifts out along its launch direction, then aims at the player and fires itself
 * along the locked aim. After prepDelay a prep phase tracks the player with an indicator until
 * aimLockNormalizedTime of prepDuration has passed. When prepDuration ends it turns solid and
 * opaque, raises redirectEvent and launches along the locked direction. The stopped flag guards
 * each delayed callback, so a projectile stopped earlier never starts these phases.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public class RedirectToTargetProjectile : ProjectileBase
    {
        [Serializable]
        public class MoveParams
        {
            public float range = 16f;
            public float speed = 12f;

            /// <summary>
            /// Seconds needed to cover range at speed, e.g. 16 / 12 ≈ 1.33 s.
            /// </summary>
            public float Duration => range / speed;
        }

        public float prepDelay = .25f;
        public float prepDuration = .5f;
        public float prepLineWidth = .25f;
        [Range(0, 1)]
        public float aimLockNormalizedTime = .5f;
        public CounterableHitbox hitbox;

        public MoveParams prepMovement;

        public MoveParams throwMovement;

        public bool faceDirection = true;
        public Vector3 spriteDirection = Vector3.left;

        public ParticleSystem prepParticles;
        public ProjectileIndicator indicator;
        public SpriteRenderer sr;

        public UnityEvent redirectEvent;

        private Rigidbody2D rb;
        private Stopwatch prepTimer;
        private bool runningPrep;
        private Vector2 lockedPosition;
        private PlayerCharacter player;
        private bool lockedAim;
        private bool throwStarted;
        /// <summary>
        /// Recomputed from the current position on each read, so it keeps shifting while the
        /// projectile moves, even after the aim locks.
        /// </summary>
        public Vector2 lockedDirection => (lockedPosition - (Vector2)transform.position).normalized;

        private Color colorBase;

        public override float displayRange => base.displayRange;

        private void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            col = GetComponent<Collider2D>();
            // Until the throw starts the projectile is half transparent and has no collider, so
            // the prep phase cannot hit anything.
            indicator.gameObject.SetActive(false);
            colorBase = sr.color;
            sr.color = colorBase.WithAlpha(colorBase.a * .5f);
            col.enabled = false;
        }

        public override void Shoot(Vector2 targetPos, Vector2 dir)
        {
            // Assumes a PlayerCharacter is registered with the current scene; Update reads its
            // position during prep.
            player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            StartCoroutine(Wait.Coroutine(prepDelay, RunPrep));
            Throw(dir, prepMovement.speed, prepMovement.range, OnPrepMovementOver);
        }

        private void Update()
        {
            if (runningPrep)
            {
                if (!lockedAim)
                {
                    lockedPosition = player.transform.position;
                    // With prepDuration 0.5 and aimLockNormalizedTime 0.5 the aim locks once 0.25
                    // s of prep have passed.
                    if (prepTimer.ElapsedSeconds / prepDuration > aimLockNormalizedTime)
                    {
                        lockedAim = true;
                    }
                }
                // This rotation ignores faceDirection and is reapplied every prep frame.
                transform.rotation = Quaternion.FromToRotation(spriteDirection, lockedDirection);
                indicator.SetDirection(lockedDirection);
            }
        }

        private void OnPrepMovementOver()
        {
            // The prep movement's timer can outlast the prep phase, e.g. 1.33 s against 0.25 + 0.5
            // s; without this check it would zero the throw's velocity.
            if (throwStarted) return;
            rb.velocity = Vector2.zero;
        }

        private void RunPrep()
        {
            if (stopped) return;
            prepTimer = Stopwatch.CreateAndStart();
            runningPrep = true;
            indicator.gameObject.SetActive(true);
            // The colour preset shows whether the hitbox takes a counter or only blocks, and the
            // indicator length matches the throw range.
            indicator.Run(new ProjectileIndicator.Parameters()
            {
                arc = 90f,
                howMany = 1,
                lineWidth = prepLineWidth,
                prepTime = prepDuration,
                preset = hitbox.HasAction(CounterableHitbox.Action.TakeCounter) ? ProjectileIndicator.ColorPreset.Counter : ProjectileIndicator.ColorPreset.Block,
                range = throwMovement.range
            });
            var main = prepParticles.main;
            main.startLifetime = new ParticleSystem.MinMaxCurve(prepDuration);
            prepParticles.Play();
            StartCoroutine(Wait.Coroutine(prepDuration, OnPrepFinished));
        }

        private void OnPrepFinished()
        {
            if (stopped) return;
            runningPrep = false;
            throwStarted = true;
            indicator.gameObject.SetActive(false);
            col.enabled = true;
            sr.color = colorBase;
            redirectEvent.Invoke();
            Throw(lockedDirection, throwMovement.speed, throwMovement.range, OnHitRange);
        }

        private void Throw(Vector2 dir, float speed, float range, Action callback)
        {
            if (faceDirection)
            {
                transform.rotation = Quaternion.FromToRotation(spriteDirection, dir);
            }
            rb.velocity = dir.normalized * speed;
            // The callback fires after the time needed to cover range at speed, not on arriving
            // anywhere.
            StartCoroutine(Wait.Coroutine(range / speed, callback));
        }

        private void OnHitRange()
        {
            // A projectile already stopped by a hit or counter neither stops twice nor raises
            // HitRangeEvent.
            if (stopped) return;
            Stop();
            HitRangeEvent?.Invoke();
        }

        public override void Stop()
        {
            indicator.gameObject.SetActive(false);
            rb.velocity = Vector2.zero;
            base.Stop();
        }
    }
}
