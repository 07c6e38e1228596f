/*
 * Tracks a cooldown whose length is jittered around a base value, exposing whether it is active
 * and its progress.
 */
using UnityEngine;

namespace LanraRen.Common.Timers
{
    public class CooldownTimer
    {
        private Stopwatch timer;
        private float baseDuration;
        private float randomVariation;
        private float duration;

        public bool IsRunning => timer.ElapsedSeconds < duration;
        /// <summary>
        /// One second into a two-second cooldown gives 0.5.
        /// </summary>
        public float Alpha => timer.ElapsedSeconds / duration;

        public CooldownTimer(float duration, float randomVariation = 0, bool startOnCooldown = false)
        {
            baseDuration = duration;
            this.randomVariation = randomVariation;
            duration = GenerateDuration();

            timer = Stopwatch.CreateWithInfiniteElapsed();
            if (startOnCooldown)
                Begin();
        }

        private float GenerateDuration()
        {
            // Base 2 with variation 0.5 gives 1.5 to 2.5 seconds.
            return baseDuration + randomVariation * Random.Range(-1f, 1f);
        }

        public void Begin()
        {
            // Each Begin rerolls the length, so successive cooldowns differ.
            duration = GenerateDuration();
            timer.Restart();
        }
    }
}
