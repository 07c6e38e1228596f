/*
 * Base class for the traps of a TrapSet. GenerateCommand wraps a subclass's action command between
 * activeEvent and inactiveEvent, so listeners see when the trap starts and finishes. OnShoot
 * raises shootEvent.
 */
using JammerTools.Commands;
using LanraRen.Common;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public abstract class TrapBase : MonoBehaviour
    {
        public Transform shootPivot;

        public UnityEvent shootEvent;
        public UnityEvent activeEvent;
        public UnityEvent inactiveEvent;

        protected abstract Command GenerateActionCommand();

        public Command GenerateCommand()
        {
            // The subclass builds a new command on each call, so each firing runs its own command.
            var actionCommand = GenerateActionCommand();
            
            return Command.Sequence(
                Command.FromInstantAction(activeEvent.Invoke),
                actionCommand,
                Command.FromInstantAction(inactiveEvent.Invoke)
            );
        }

        public void OnShoot()
        {
            shootEvent.Invoke();
        }
    }
}
