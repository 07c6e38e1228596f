/*
 * Dialogue NPC that stays in place and plays clips through a Unity Animator. MoveTo is rejected
 * with an error log and reports false one frame later. WarpTo sets the transform and keeps the
 * current z unless applyZ is set. Play ignores the looped flag (logging an error) and plays the
 * clip once with the callback.
 */
using System;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using Wait = JammerTools.Common.Wait;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class StationaryAnimatorNpc : MonoBehaviour, IDialogueAnimator, IDialogueMover
    {
        public Animator animator;

        public bool IsMoving => false;
        public void LookAtDirection(Vector3 direcion) { }

        public void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            Debug.LogError("Invalid Action");
            Wait.OneFrameThenDo(() => callback?.Invoke(false));
        }

        public void WarpTo(Vector3 position, bool applyZ)
        {
            transform.position = applyZ ? position : position.WithZ(transform.position.z);
        }

        public void Play(string animation, bool looped, Action callback)
        {
            if(looped)
                Debug.LogError("Looped property cannot be used for animator");
            
            animator.PlayWithCallback(animation, callback);
        }
    }
}
