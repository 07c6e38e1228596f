/*
 * Adapts the dialogue animator interface to a CallbackAnimationPlayer on the same GameObject,
 * playing an animation by id once or looped and forwarding its completion.
 */
using System;
using LanraRen.Common.Animation;
using UnityEngine;

namespace LanraRen.Common.Dialogue
{
    public class DialogueCallbackAnimator : MonoBehaviour, IDialogueAnimator
    {
        private CallbackAnimationPlayer animationController;

        public void Play(string id, bool looped, Action onComplete)
        {
            // onComplete must be non-null, since the wrapper calls it directly.
            Action actionWrapper = () => { onComplete(); };
            if (looped) animationController.PlayLooped(id, actionWrapper);
            else animationController.PlayOnce(id, actionWrapper);
        }
        private void Awake()
        {
            animationController = GetComponent<CallbackAnimationPlayer>();
        }
    }
}
