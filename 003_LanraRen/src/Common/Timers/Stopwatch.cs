using UnityEngine;

namespace LanraRen.Common.Timers
{
    /// <summary>
    /// Measures seconds on the engine clock (Time.time, or Time.unscaledTime when built with
    /// useUnscaledTime). A countdown of n seconds makes ElapsedSeconds start at -n, so it reaches 0
    /// when the countdown is over. Pause keeps the elapsed time until Resume.
    /// </summary>
    public class Stopwatch
    {
        private readonly bool useUnscaledTime;
        /// <summary>
        /// Clock time at which ElapsedSeconds was 0 while running.
        /// </summary>
        private float origin;
        /// <summary>
        /// ElapsedSeconds while not running.
        /// </summary>
        private float stoppedElapsed;
        private bool running;
        /// <summary>
        /// Set by Pause only, so Resume continues a paused stopwatch and leaves a stopped one stopped.
        /// </summary>
        private bool paused;

        private Stopwatch(bool useUnscaledTime)
        {
            this.useUnscaledTime = useUnscaledTime;
        }

        private float Now => useUnscaledTime ? Time.unscaledTime : Time.time;

        public static Stopwatch CreateAndStart(bool useUnscaledTime = false)
        {
            var stopwatch = new Stopwatch(useUnscaledTime);
            stopwatch.Restart();
            return stopwatch;
        }

        public static Stopwatch CreateStopped(bool useUnscaledTime = false)
        {
            var stopwatch = new Stopwatch(useUnscaledTime);
            stopwatch.ClearAndStop();
            return stopwatch;
        }

        public static Stopwatch CreateWithCountdown(float seconds, bool useUnscaledTime = false)
        {
            var stopwatch = new Stopwatch(useUnscaledTime);
            stopwatch.StartCountdown(seconds);
            return stopwatch;
        }

        /// <summary>
        /// Running with an infinite elapsed time, so any countdown reads as over until the next
        /// Restart or StartCountdown.
        /// </summary>
        public static Stopwatch CreateWithInfiniteElapsed(bool useUnscaledTime = false)
        {
            var stopwatch = new Stopwatch(useUnscaledTime);
            stopwatch.origin = float.NegativeInfinity;
            stopwatch.running = true;
            return stopwatch;
        }

        /// <summary>
        /// Negative while a countdown is pending; 0 after ClearAndStop.
        /// </summary>
        public float ElapsedSeconds => running ? Now - origin : stoppedElapsed;

        public bool CountdownOver => ElapsedSeconds >= 0f;

        /// <summary>
        /// False once paused or stopped.
        /// </summary>
        public bool IsRunning => running;

        /// <summary>
        /// Counts from zero again, dropping any pending countdown.
        /// </summary>
        public void Restart()
        {
            origin = Now;
            running = true;
            paused = false;
        }

        public void StartCountdown(float seconds)
        {
            origin = Now + seconds;
            running = true;
            paused = false;
        }

        public void Pause()
        {
            if (!running)
                return;

            stoppedElapsed = Now - origin;
            running = false;
            paused = true;
        }

        /// <summary>
        /// Continues from the elapsed time kept by Pause; a stopwatch stopped by ClearAndStop stays
        /// stopped.
        /// </summary>
        public void Resume()
        {
            if (!paused)
                return;

            origin = Now - stoppedElapsed;
            running = true;
            paused = false;
        }

        public void ClearAndStop()
        {
            stoppedElapsed = 0f;
            running = false;
            paused = false;
        }
    }
}
