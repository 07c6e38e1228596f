using JammerTools.Common;
using LanraRen.Common.Dialogue;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// Initial implementation of NPC with no animation or animations are external to this class
    /// </summary>
    public class NullNPC : MonoBehaviour, IDialogueAnimator, IDialogueMover
    {
        public bool IsMoving => false;
        public void LookAtDirection(Vector3 direcion) { }
        public void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            // Reports success, since there is nothing to move.
            Wait.OneFrameThenDo(() => callback?.Invoke(true));
        }

        public void WarpTo(Vector3 position, bool applyZ)
        {
        }

        public void Play(string animation, bool looped, Action callback)
        {
            Wait.OneFrameThenDo(callback);
        }
    }
}
