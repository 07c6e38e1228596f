/*
 * Makes animator playback awaitable. PlayAsync starts a state and completes once that state is
 * current and has reached the end of its first pass. PlayWithCallback runs it fire-and-forget and
 * then invokes an optional callback.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace LanraRen.Common.Utils {
    public static class AnimatorExtensions {

        public static async Task PlayAsync(this Animator animator, string stateName, int layer = 0) {
            animator.Play(stateName, layer);
            
            // Yields before reading the state so the Play request can take effect. Until the named
            // state is current, the first loop keeps waiting.
            await Task.Yield();
            
            var state = animator.GetCurrentAnimatorStateInfo(layer);
            while (!state.IsName(stateName)) {
                await Task.Yield();
                state = animator.GetCurrentAnimatorStateInfo(layer);
            }

            // normalizedTime reaches 1 at the end of one pass, so a looping state completes after
            // its first loop.
            while (state.normalizedTime < 1) {
                await Task.Yield();
                state = animator.GetCurrentAnimatorStateInfo(layer);
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it or catch its exceptions.
        /// </summary>
        public static async void PlayWithCallback(this Animator animator, string stateName, Action onComplete, int layer = 0) {
            await animator.PlayAsync(stateName, layer);
            onComplete?.Invoke();
        }

    }
}
