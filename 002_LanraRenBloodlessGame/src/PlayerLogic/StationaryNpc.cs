/*
 * Dialogue NPC that never moves and plays animations through a CallbackAnimationPlayer. MoveTo
 * throws InvalidOperationException at once and never calls back, so dialogue must not send moves
 * to it. WarpTo keeps the current z unless applyZ is set. Play picks looped or one-shot playback
 * from the flag and passes the callback through.
 */
using System;
using LanraRen.Common.Animation;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class StationaryNpc : MonoBehaviour, IDialogueAnimator, IDialogueMover
    {
        public CallbackAnimationPlayer animationPlayer;

        public bool IsMoving => false;
        public void LookAtDirection(Vector3 direcion) { }
        public void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            // Assume NPC should always be stationary
            throw new InvalidOperationException();
        }

        public void WarpTo(Vector3 position, bool applyZ)
        {
            transform.position = applyZ ? position : position.WithZ(transform.position.z);
        }

        public void Play(string animation, bool looped, Action callback)
        {
            if (looped)
                animationPlayer.PlayLooped(animation, callback);
            else
                animationPlayer.PlayOnce(animation, callback);
        }
    }
}
