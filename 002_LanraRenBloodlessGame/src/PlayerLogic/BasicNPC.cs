/*
 * Drives a dialogue-controlled NPC. MoveTo starts a looped walk animation and hands the move to
 * the flocking seeker; the seeker's completion callback restores the idle animation, clears
 * IsMoving and forwards the result. WarpTo teleports through the 2D nav agent when it is enabled,
 * or sets the transform directly when it is not. The agent and dialogue character are fetched from
 * the same GameObject in Awake, and the seeker and animation player come from serialized fields,
 * so all of them must exist before any call.
 */
using LanraRen.Common.Animation;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Movement;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class BasicNPC : MonoBehaviour, IDialogueMover
    {
        public DialogueCharacter dialogueCharacter { get; private set; }

        public FlockingSeeker2D seeker;
        public CallbackAnimationPlayer callbackAnimationPlayer;
        public string idleAnimation => dialogueCharacter.idleAnimation;

        private bool _isMoving = false;
        public bool IsMoving => _isMoving;

        NavMeshAgent2D agent;

        private void Awake()
        {
            agent = GetComponent<NavMeshAgent2D>();
            dialogueCharacter = GetComponent<DialogueCharacter>();
        }

        private void Update()
        {
            
        }

        /// <summary>
        /// Only a null animation falls back to the character's walk animation; an empty string
        /// skips the animation change and logs a warning instead. The callback is invoked without a
        /// null check, so callers must pass one.
        /// </summary>
        public void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            _isMoving = true;
            animation = animation ?? dialogueCharacter.walkAnimation;
            if (!string.IsNullOrEmpty(animation))
            {
                callbackAnimationPlayer.PlayLooped(animation);
            }
            else
            {
                TalsaVikDebugging.LogWarning($"Missing Walk Animation for {dialogueCharacter.Id}", this.gameObject);
            }

            seeker.DoDialogueMoveTo(target, speed, flip, a =>
            {
                ResetToIdle();
                _isMoving = false;
                callback(a);
            });

        }

        private void ResetToIdle()
        {
            callbackAnimationPlayer.PlayLooped(idleAnimation);
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IDialogueMover
        /// reference.
        /// </summary>
        void IDialogueMover.WarpTo(Vector3 position, bool applyZ)
        {
            if(agent.enabled)
            {
                if (applyZ)
                {
                    agent.WarpZ(position.z);
                }
                
                agent.Warp(position);
            }
            else
            {
                transform.position = position.WithZ(applyZ ? position.z : transform.position.z);
            }
        }

        public void LookAtDirection(Vector3 direction) => seeker.SetLookDirection(direction);
    }
}
