/*
 * Relays the target Health's UnityEvents to this component's own events, so listeners can be wired
 * here instead of on the Health. Forwarding starts once OnInit has run, is added again on each
 * later enable, and is removed on disable.
 */
using LanraRen.Common.Requirements;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    using UnityEngine;
    
    public class HealthTriggers : ScriptFor<Health>
    {
        public UnityEvent OnDead;
        public UnityEvent OnHealed;
        public UnityEvent OnTookDamage;
        public UnityEvent OnTookDamageNonlethal;

        bool initialized;
        bool listening;
        
        #region MonoBehaviour
        void OnEnable()
        {
            if (initialized)
                StartListening();
        }

        private void OnDisable()
        {
            StopListening();
        }       
        #endregion

        protected override void OnInit()
        {
            initialized = true;
            StartListening();
        }       

        void StartListening()
        {
            listening = true;
            // The method groups build equal delegates, so the RemoveListener calls in
            // StopListening match these. Each call adds them again, so balance relies on
            // StopListening running between enables.
            Target.OnDead.AddListener(OnDead.Invoke);
            Target.OnTookDamage.AddListener(OnTookDamage.Invoke);
            Target.OnHealed.AddListener(OnHealed.Invoke);
            Target.OnTookDamageNonlethal.AddListener(OnTookDamageNonlethal.Invoke);
        }

        void StopListening()
        {
            listening = false;

            // Covers a disable that happens before any Target was assigned.
            if (Target != null)
            {
                Target.OnDead.RemoveListener(OnDead.Invoke);
                Target.OnTookDamage.RemoveListener(OnTookDamage.Invoke);
                Target.OnHealed.RemoveListener(OnHealed.Invoke);
                Target.OnTookDamageNonlethal.RemoveListener(OnTookDamageNonlethal.Invoke);
            }
        }
    }
}
