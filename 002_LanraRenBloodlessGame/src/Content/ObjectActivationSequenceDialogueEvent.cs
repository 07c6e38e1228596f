/*
 * As a dialogue step, reveals the objects in objectSequence over time and completes when all are
 * shown. RunWithCallback starts a timer and stores the callback; Update works only while a
 * callback is stored, mapping elapsed time through curve to a count of active objects.
 * FireCallback clears the callback before calling it, so refreshing stops and the callback fires
 * once.
 */
using System;
using LanraRen.Common.Dialogue;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class ObjectActivationSequenceDialogueEvent : DialogueObject
    {
        public GameObject[] objectSequence;
        public float intervalBase = 0.5f;
        [Tooltip("Progress through the current sequence as predicated by your animation curve. 0 is first object in sequence, progressing to 1. When you hit 1, you are done.")]
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
        [Tooltip("If this is true, we disable all objects on awake.")]
        public bool hideObjectsOnAwake = true;

        private Action callback;
        private Timer timer;

        protected override void OnAwake()
        {
            if (hideObjectsOnAwake)
            {
                for (int i = 0; i < objectSequence.Length; i++)
                {
                    objectSequence[i].SetActive(false);
                }
            }
        }

        protected override void RunWithCallback(Action callback)
        {
            timer = Timer.CreateAndStart();
            this.callback = callback;
        }

        private void Update()
        {
            if (callback != null)
            {
                RefreshTargets();
            }
        }

        void RefreshTargets()
        {
            // With intervalBase 0.5 and four objects the total is 2 seconds; at 1 second a linear
            // curve gives 0.5 and a count of 2, so indices 0 to 2 are active.
            var visibleCount = Mathf.FloorToInt(calculateT() * objectSequence.Length);

            for (int i = 0; i < objectSequence.Length; i++)
            {
                objectSequence[i].SetActive(visibleCount >= i);
            }

            // The count reaches the array length only once the curve value reaches 1, so a curve
            // that stays below 1 never finishes.
            if(visibleCount >= objectSequence.Length)
            {
                FireCallback();
            }

            float calculateT()
            {
                return curve.Evaluate(timer.ElapsedSeconds / calculateTotalDuration());
            }

            float calculateTotalDuration()
            {
                return intervalBase * objectSequence.Length;
            }
        }

        void FireCallback()
        {
            var callback = this.callback;
            this.callback = null;
            callback();
        }
    }
}
