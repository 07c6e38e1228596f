/*
 * A second state machine over the player controller, tracking whether the player has control
 * rather than which action runs. ResetState and DefaultState both choose ExternalDisableState
 * while a disable condition exists and PlayerHasControlState otherwise. Inspect, death and item
 * display requests exit to their own states, and each subclass must decide how to react to
 * external disable changes.
 */
using System;
using LanraRen.Common.StateMachines;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class PlayerControlStateBase : State<PlayerController, PlayerControlStateBase>
    {
        public PlayerBody Body => Context.Body;

        public void ResetState()
        {
            if (Context.HasControlDisableCondition)
            {
                ExitTo(new ExternalDisableState());
            }
            else
            {
                ExitTo(new PlayerHasControlState());
            }
        }

        public void OnInspectTrigger()
        {
            ExitTo(new InspectingState());
        }

        public abstract void OnExternalDisableChanged(bool v);

        public virtual void OnDeathAnimationOver()
        {
            // Only states that override this react to the end of the death animation; all others
            // just log.
            Debug.LogWarning("Death Animation Trigger Ignored because state is " + GetType().Name);
        }

        public virtual void OnDead()
        {
            ExitTo(new DeadState());
        }

        public virtual void OnItemAnimationRequest(Sprite sprite, string name, Action callback, string sfxOverride, string extraMessage)
        {
            ExitTo(new ShowingItemState(sprite, name, callback, sfxOverride, extraMessage));
        }
    }

    public class PlayerControlStateMachine : StateMachine<PlayerController,PlayerControlStateBase>
    {
        public override PlayerControlStateBase DefaultState
        {
            get
            {
                if (Context.HasControlDisableCondition)
                {
                    return new ExternalDisableState();
                }

                return new PlayerHasControlState();
            }
        }
    }
}
