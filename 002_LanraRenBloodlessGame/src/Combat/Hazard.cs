/*
 * A counterable environmental hazard. If breakable, a counter destroys it and returns a successful
 * context with a push direction; otherwise the counter fails. Being hit raises OnHitEvent. It
 * always reports itself as a projectile with attacks enabled and no owning enemy, and subclasses
 * can change the direction reported toward a target.
 */
using LanraRen.Common.Utils;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public class Hazard : MonoBehaviour, ICounterableUnit
    {
        public UnityEvent OnHitEvent;
        public UnityEvent counteredEvent;

        public bool breakable;

        public bool IsProjectile => true;

        public Transform Transform => transform;

        public bool AttacksDisabled => false;

        public virtual CounterContext OnCounterHitBy(ICountererUnit target, bool isCriticalFrame)
        {
            if(breakable)
            {
                counteredEvent.Invoke();
                // Unity destroys the object at the end of the frame, so transform can still be
                // read below.
                Destroy(gameObject);
                var context = CounterContext.Common(false);
                context.direction = target.direction;
                // With no direction from the counterer, the vector from counterer to hazard is
                // used with Z set to 0; a hazard at (3,1,2) and a counterer at (1,1,0) give
                // (2,0,0).
                if(context.direction == Vector3.zero)
                {
                    context.direction = (transform.position - target.transform.position).WithZ(0f);
                }
                return context;
            }
            else
            {
                return CounterContext.Fail();
            }
        }

        public virtual void OnHit(ICountererUnit target)
        {
            OnHitEvent.Invoke();
        }

        protected virtual Vector3 GetDirectionToHitTarget(Vector3 target)
        {
            return target - transform.position;
        }

        EnemyImpl ICounterableUnit.FindEnemy()
        {
            return null;
        }

        Vector3 ICounterableUnit.GetDirectionTo(Vector3 target)
        {
            return GetDirectionToHitTarget(target);
        }
    }
}
