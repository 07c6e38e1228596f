/*
 * A trap whose action presses, waits timeToTrigger seconds and then activates. Each step sends the
 * state to every child Animator as the integer "trapState" and raises onPress or onActivated.
 * Rearm puts it back to Idle.
 */
using JammerTools;
using JammerTools.Commands;
using LanraRen.Common.Utils;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public class SpikeTrap : TrapBase
    {
        public UnityEvent onPress;
        public UnityEvent onActivated;

        public float timeToTrigger;

        private Animator[] animators;

        /// <summary>
        /// Declaration order fixes the integers the animators receive: Idle 0, Pressed 1, Active 2.
        /// </summary>
        private enum SpikeTrapStates { Idle, Pressed, Active }

        private void Start()
        {
            animators = GetComponentsInChildren<Animator>();
            // animators must be filled first, because SetState loops over them.
            Rearm();
        }

        public void Rearm()
        {
            SetState(SpikeTrapStates.Idle);
        }

        private void SetState(SpikeTrapStates state)
        {
            if (state == SpikeTrapStates.Pressed)
            {
                onPress.Invoke();
            }
            else if (state == SpikeTrapStates.Active)
            {
                onActivated.Invoke();
            }

            foreach (Animator animator in animators)
            {
                animator.SetInteger("trapState", (int)state);
            }
        }

        protected override Command GenerateActionCommand()
        {
            return Command.Sequence(
                Command.FromInstantAction(() => SetState(SpikeTrapStates.Pressed)),
                Command.WaitFor(timeToTrigger),
                Command.FromInstantAction(() => SetState(SpikeTrapStates.Active))
                );
        }
    }
}
