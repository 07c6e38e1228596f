/*
 * A Hazard that drops from above onto a target point. Drop puts the root on the target, shows a
 * ground indicator and moves the hitbox down from a raised offset in a DOTween sequence, which
 * starts the fall, enables the hitbox partway through and then ends the fall. Once fallen, the
 * hitbox uses afterFallenHitboxActions and the listed colliders are enabled. Break destroys the
 * object after a delay. While falling, the direction reported toward a target is straight down.
 */
using DG.Tweening;
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Combat
{
    public class FallHazard : Hazard
    {
        public CounterableHitbox hitbox;
        public SpriteRenderer hitboxSprite;
        public GameObject fallTargetIndicator;
        public Collider2D[] enableAfterFall;

        [FormerlySerializedAs("breakDelay")]
        public float breakDestroyDelay;

        /// <summary>
        /// Start of the fall, measured above the target along Y; fallZHeight adds the offset along
        /// Z.
        /// </summary>
        public float fallHeight = 6f;
        public float fallZHeight = 2f;
        public float fallTime = 0.5f;
        [FormerlySerializedAs("fallDelay")]
        public float fallDelayBase = 0.5f;
        [Range(0f, 1f)]
        public float hitboxActivateTime = 0.5f;

        /// <summary>
        /// When set, Start skips the drop and applies the fallen state at once.
        /// </summary>
        public bool startFallen;

        public CounterableHitbox.Action fallHitboxActions = CounterableHitbox.Action.Hit;
        public CounterableHitbox.Action afterFallenHitboxActions = CounterableHitbox.Action.TakeCounter;

        public UnityEvent spawnedEvent;
        public UnityEvent fallStartedEvent;
        public UnityEvent fallEndedEvent;
        public UnityEvent hitboxEnabledEvent;
        public UnityEvent breaktriggeredEvent;
        public UnityEvent breakEvent;

        private bool isFalling;
        private bool broken;

        private void Start()
        {
            if(startFallen)
            {
                OnFallEnded();
            }
        }

        public void Drop(Vector3 targetPosition, float extraFallDelay = 0f)
        {
            // The root stays on the target for the whole fall; only the hitbox moves, ending at
            // this position.
            transform.position = targetPosition;

            isFalling = true;

            // Hide hitbox and show indicator
            hitbox.gameObject.SetActive(false);
            fallTargetIndicator.gameObject.SetActive(true);

            Vector3 hitboxTargetPos = transform.position + Vector3.up * fallHeight + Vector3.forward * fallZHeight; // falling from sky
            hitbox.transform.position = hitboxTargetPos;
            hitbox.enabled = false;

            // Example: fallDelayBase 0.5, extraFallDelay 0.2 and fallTime 0.5 give a fall start at
            // 0.7 s, hitbox enabled at 0.95 s and fall end at 1.2 s.
            float delay = fallDelayBase + extraFallDelay;
            Sequence s = DOTween.Sequence();
            s.AppendInterval(delay);
            s.Append(hitbox.transform.DOMove(transform.position, fallTime).SetEase(Ease.Linear));
            // InsertCallback places callbacks at absolute times in the sequence, so they fire at
            // those points; AppendCallback runs after the move completes.
            s.InsertCallback(delay, OnFallStart);
            s.InsertCallback(delay + (fallTime * hitboxActivateTime), EnableHitbox);
            s.AppendCallback(OnFallEnded);

            spawnedEvent.Invoke();
        }

        private void EnableHitbox()
        {
            hitbox.enabled = true;
            hitbox.actions = fallHitboxActions;
            hitboxEnabledEvent.Invoke();
        }

        private void OnFallStart()
        {
            // Show hitbox and hide indicator
            hitbox.gameObject.SetActive(true);
            fallTargetIndicator.gameObject.SetActive(false);
            fallStartedEvent.Invoke();
        }

        private void OnFallEnded()
        {
            isFalling = false;
            if(hitbox != null)
            {
                hitbox.actions = afterFallenHitboxActions;
            }
            fallEndedEvent.Invoke();
            foreach(var col in enableAfterFall)
            {
                col.enabled = true;
            }
        }

        public void Break()
        {
            // Later calls return here, so breaktriggeredEvent fires once and only one delayed
            // destroy is scheduled.
            if (broken) return;
            broken = true;
            breaktriggeredEvent.Invoke();
            Wait.ForSecondsThenDo(breakDestroyDelay, () =>
            {
                // The object may already be destroyed when the delay ends, for example by
                // Hazard.OnCounterHitBy; in that case neither breakEvent nor Destroy runs.
                if (gameObject != null)
                {
                    breakEvent.Invoke();
                    Destroy(gameObject);
                }
            }, this);
        }

        protected override Vector3 GetDirectionToHitTarget(Vector3 target)
        {
            // While falling, hits are reported as coming from above, whatever the target's
            // position.
            if (isFalling)
            {
                return Vector3.down;
            }
            else
            {
                return target - transform.position;
            }
        }
    }
}
