// Working replacement of the JammerTools library (JammerTools.Common.Timer): a stopwatch with an optional countdown on the engine's clock.
using UnityEngine;

namespace JammerTools.Common
{
    // The bool of the factories is "scaledTime": true (the default) counts Time.time, false counts
    // Time.unscaledTime (keeps running while Time.timeScale is 0).
    public class Timer
    {
        private readonly bool scaledTime;
        private float startTime;
        private float countdown;
        private bool stopped;

        private Timer(bool scaledTime)
        {
            this.scaledTime = scaledTime;
        }

        private float Now => scaledTime ? Time.time : Time.unscaledTime;

        public static Timer CreateAndStart(bool scaledTime = true)
        {
            var t = new Timer(scaledTime);
            t.Restart();
            return t;
        }

        public static Timer CreateStopped(bool scaledTime = true)
        {
            var t = new Timer(scaledTime);
            t.ClearAndStop();
            return t;
        }

        public static Timer CreateWithCountdown(float seconds, bool scaledTime = true)
        {
            var t = new Timer(scaledTime);
            t.StartCountdown(seconds);
            return t;
        }

        // Elapsed time is infinite, so any countdown reads as over until the next Restart/StartCountdown.
        public static Timer CreateWithInfiniteElapsed(bool scaledTime = true)
        {
            var t = new Timer(scaledTime);
            t.startTime = float.NegativeInfinity;
            return t;
        }

        public bool Stopped => stopped;
        public bool Active => !stopped;

        public float ElapsedSeconds => stopped ? 0f : Now - startTime;

        // A stopped timer's countdown is never over.
        public bool CoutdownOver => !stopped && ElapsedSeconds >= countdown;

        public float CountdownRemaining => stopped ? countdown : Mathf.Max(0f, countdown - ElapsedSeconds);

        // Starts counting from zero again, keeping the countdown length.
        public void Restart()
        {
            startTime = Now;
            stopped = false;
        }

        public void StartCountdown(float seconds)
        {
            countdown = seconds;
            Restart();
        }

        public void ClearAndStop()
        {
            countdown = 0f;
            stopped = true;
        }
    }
}
