/*
 * Contract for playing a named, optionally looped animation with a callback.
 */
using System;

namespace LanraRen.Common.Dialogue
{
    public interface IDialogueAnimator
    {
        void Play(string animation, bool looped, Action callback);
    }
}
