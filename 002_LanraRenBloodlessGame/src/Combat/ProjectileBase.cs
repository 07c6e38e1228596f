/*
 * Shared base for projectiles: subclasses implement Shoot, while hits, counters and range ends all
 * lead into Stop. Stop disables the collider, raises StoppedEvent and, with autoCleanup, schedules
 * destruction. Listeners react to blocked, hit, range and stopped moments.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public abstract class ProjectileBase : MonoBehaviour
    {
        public bool autoCleanup = true;
        public float cleanupDelay = .2f;
        public bool piercing = false;

        public UnityEvent BlockedEvent;
        public UnityEvent HitEvent;
        public UnityEvent HitRangeEvent;
        public UnityEvent StoppedEvent;

        protected Collider2D col;
        protected bool stopped;

        public abstract void Shoot(Vector2 targetPos, Vector2 dir);

        public virtual float displayRange => 0f;

        /// <summary>
        /// The offset is not normalized, so its length is the distance to target.
        /// </summary>
        public virtual Vector3 GetDirectionTo(Vector3 target)
        {
            return target - transform.position;
        }

        private void Awake()
        {
            col = GetComponent<Collider2D>();
            OnAwake();
        }

        protected virtual void OnAwake()
        {

        }

        public virtual void OnCounterHit()
        {
            Stop();
        }

        public virtual void OnCounterFinish()
        {
            BlockedEvent?.Invoke();
        }

        public virtual void OnHit()
        {
            // Piercing projectiles keep flying after a hit and raise HitEvent for each one.
            if (!piercing)
            {
                Stop();
            }
            HitEvent?.Invoke();
        }

        public virtual void Stop()
        {
            stopped = true;
            if(col != null)
            {
                col.enabled = false;
            }
            StoppedEvent.Invoke();
            if (autoCleanup) {Cleanup();}
            
        }

        public void Cleanup()
        {
            // The object lingers cleanupDelay seconds, 0.2 by default, before Unity destroys it.
            Destroy(gameObject, cleanupDelay);
        }
    }
}
