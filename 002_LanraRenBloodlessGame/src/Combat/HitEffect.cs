/*
 * Scriptable hit effects. The generic base looks up a component of type T on the hit object,
 * applies the effect only when one exists, and returns whether it did.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    public abstract class HitEffect : ScriptableObject
    {
        public abstract bool OnHit(GameObject target);
    }

    public abstract class HitEffect<T> : HitEffect
    {
        protected abstract void OnHit(T t);

        public override bool OnHit(GameObject target)
        {
            var targetT = target.GetComponent<T>();
            if (targetT != null)
            {
                OnHit(targetT);
            }
            return targetT != null;
        }
    }
}
