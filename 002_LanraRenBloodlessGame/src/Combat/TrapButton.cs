/*
 * A button that fires its TrapSet when a player who has control triggers it. The set calls Init
 * from its Awake; after that, the collider is enabled only while the set is armed, and the armed
 * and disarmed events follow the set's state.
 */
using JammerTools.Commands;
using LanraRen.Basics;
using LanraRen.Common.Interactables;
using LanraRen.Common.Debugging;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    [RequireComponent(typeof(Collider2D))]
    public class TrapButton : ObjectCheck<PlayerCharacter>
    {
        private TrapSet trapSet;

        Collider2D col;

        public UnityEvent disarmedEvent;
        public UnityEvent armedEvent;
        public UnityEvent clickedEvent;

        public override void OnAwake()
        {
            col = GetComponent<Collider2D>();
        }

        public void Init(TrapSet trapSet)
        {
            this.trapSet = trapSet;

            // Nothing is applied for the current state here, so the collider keeps its own enabled
            // state until the set first changes.
            trapSet.ArmedChanged += OnTrapArmedChanged;
        }

        private void OnTrapArmedChanged(bool armed)
        {
            col.enabled = armed;

            if (armed)
            {
                armedEvent.Invoke();
            }
            else
            {
                disarmedEvent.Invoke();
            }
        }

        protected override void OnTriggered(PlayerCharacter obj)
        {
            // The collider is off while the set is disarmed, so a trigger should only arrive when
            // it is armed; the assert checks this.
            TalsaVikDebugging.Assert(trapSet.IsArmed, $"Error in Trap Behaviour. Shouldn't trigger when the trap set is disabled", gameObject);
            if (obj.HasControl)
            {
                clickedEvent.Invoke();
                trapSet.Fire();
            }
        }
    }
}
