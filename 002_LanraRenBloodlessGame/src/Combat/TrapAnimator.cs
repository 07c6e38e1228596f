/*
 * Plays the named Animator states when a sibling TrapBase raises its shoot, active and inactive
 * events. The listeners are added in Awake, so they are in place before any firing that happens
 * during Start, such as EternalTrapTrigger's.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(TrapBase))]
    public class TrapAnimator : MonoBehaviour
    {
        public string startId = "start";
        public string deactivateId = "deactivate";
        public string shootId = "shoot";

        Animator animator;
        TrapBase trap;

        void Awake()
        {
            animator = GetComponent<Animator>();
            trap = GetComponent<TrapBase>();
            
            trap.shootEvent.AddListener(() => { animator.Play(shootId); });
            trap.activeEvent.AddListener(() => { animator.Play(startId); });
            trap.inactiveEvent.AddListener(() => { animator.Play(deactivateId); });
        }
    }
}
