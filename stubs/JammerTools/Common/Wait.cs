// Working replacement of the JammerTools library (JammerTools.Common.Wait): delayed calls run as coroutines on the engine's frame loop.
using System;
using System.Collections;
using UnityEngine;

namespace JammerTools.Common
{
    public static class Wait
    {
        private static WaitRunner runner;

        static Wait()
        {
            Engine.Resetting += () => runner = null;
        }

        // Hidden persistent object that runs the coroutines that have no owner; rebuilt when destroyed.
        private static MonoBehaviour Runner
        {
            get
            {
                if (runner == null)
                {
                    var go = new GameObject("[JammerTools Wait Runner]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<WaitRunner>();
                }
                return runner;
            }
        }

        private static MonoBehaviour Host(MonoBehaviour owner) => owner != null ? owner : Runner;

        // Scaled time (WaitForSeconds); with an owner the call is dropped if the owner is destroyed first.
        public static void ForSecondsThenDo(float seconds, Action action, MonoBehaviour owner = null)
        {
            Host(owner).StartCoroutine(Coroutine(seconds, action));
        }

        // Runs the action on the next frame.
        public static void OneFrameThenDo(Action action)
        {
            Runner.StartCoroutine(NextFrame(action));
        }

        // The condition is checked at once, then once a frame; the action runs when it holds.
        public static void UntilThenDo(Func<bool> condition, Action action, MonoBehaviour owner = null)
        {
            Host(owner).StartCoroutine(Until(condition, action));
        }

        public static IEnumerator Coroutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action?.Invoke();
        }

        private static IEnumerator NextFrame(Action action)
        {
            yield return null;
            action?.Invoke();
        }

        private static IEnumerator Until(Func<bool> condition, Action action)
        {
            while (!condition()) yield return null;
            action?.Invoke();
        }
    }

    internal sealed class WaitRunner : MonoBehaviour
    {
    }
}
