/*
 * Keeps a sibling TrapSet firing on its own: it fires once at Start if the set is armed, then
 * again each time the set rearms.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [RequireComponent(typeof(TrapSet))]
    public class EternalTrapTrigger : MonoBehaviour
    {
        private TrapSet trapSet;

        void Start()
        {
            trapSet = GetComponent<TrapSet>();
            trapSet.ArmedChanged += OnTrapArmedChanged;

            OnTrapArmedChanged(trapSet.IsArmed);
        }

        private void OnTrapArmedChanged(bool armed)
        {
            if (armed) 
                trapSet.Fire();
        }
    }
}
