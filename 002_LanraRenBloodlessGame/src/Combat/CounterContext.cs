/*
 * Carries the outcome of one counter between the countered unit, the counterer, the hitbox and its
 * counter actions. The static factories set only the three outcome flags. CounterableHitbox fills
 * in the unit and hitbox references afterwards, and FinishCounter notifies subscribers when the
 * counter sequence ends.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    public class CounterContext
    {
        public CounterableHitbox hitbox { get; set; }
        public ICounterableUnit counteredUnit { get; set; }
        public ICountererUnit countererUnit { get; set; }
        public bool succeeded { get; set; }
        public bool critical { get; set; }
        public bool partial { get; set; }
        public Vector3 direction { get; set; }

        public static CounterContext Fail()
        {
            return new CounterContext()
            {
                succeeded = false,
                critical = false,
                partial = false,
            };
        }

        /// <summary>
        /// A successful, non-partial counter; the critical flag is passed through as given.
        /// </summary>
        public static CounterContext Common(bool critical)
        {
            return new CounterContext()
            {
                succeeded = true,
                critical = critical,
                partial = false
            };
        }
        
        public static CounterContext Partial()
        {
            return new CounterContext()
            {
                succeeded = true,
                critical = false,
                partial = true
            };
        }

        private bool finished;
        public event Action OnCounterFinished;
        /// <summary>
        /// Subscribers must attach before this call; the event is raised on every call, not only
        /// the first.
        /// </summary>
        public void FinishCounter()
        {
            finished = true;
            OnCounterFinished?.Invoke();
        }
    }
}
