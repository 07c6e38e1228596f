/*
 * Plays a named Animator state for a dialogue character and calls `onComplete` once the clip has
 * had time to finish. It reads the clip length only after waiting a frame, because the Animator
 * reports the newly played state from then on.
 */
using System;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.Common.Dialogue {
    public class DialogueAnimationControllerAnimator : MonoBehaviour, IDialogueAnimator {

        Animator animationController;
        public void Play(string id, bool looped, Action onComplete) {
            if (looped) {
                Debug.LogWarning("This animator doesn't allow for forced looped playback");
            }

            int idHash = Animator.StringToHash(id);
            
            animationController.Play(id);
            // Waiting one frame matters: read at once, layer 0 would still describe the previous
            // state. Dividing by speed scales the wait, so a 2 s clip at speed 0.5 waits 4 s.
            Wait.OneFrameThenDo(() => {
                var stateInfo = animationController.GetCurrentAnimatorClipInfo(0);
                var state = animationController.GetCurrentAnimatorStateInfo(0);
                Wait.ForSecondsThenDo(stateInfo[0].clip.length / state.speed, onComplete);
            });
        }


        void Awake()
        {
            animationController = GetComponent<Animator>();
        }
    }
}
