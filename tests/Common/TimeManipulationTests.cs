/*
 * Checks the time scale that the time-manipulation and pause singletons produce. It covers timed
 * modifiers that blend back and expire with a callback, counted pause requests that a
 * pause-disable overrides, and modifiers that multiply, stand still under a freeze and, when
 * untimed, last until removed.
 */
using LanraRen.TimeManipulation;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class TimeManipulationTests : EngineTest
    {
        [Fact]
        public void C5_ModifierSlowsTimeBlendsBackOverLastHalfThenExpires()
        {
            var done = false;
            TimeManipulationController.Instance.AddModifier(0.2f, 1f, 0.5f, () => done = true);
            Assert.Equal(0.2f, Time.timeScale, 3);

            // A 0.2 modifier lasting 1 s with a 0.5 blend still holds 0.2 at 0.4 s. At 0.75 s it
            // is halfway through the blend, 0.2 + 0.8 × 0.5 = 0.6, and by 1.05 s it has expired
            // and fired its callback.
            Run(0.4f);
            Assert.Equal(0.2f, Time.timeScale, 3);
            Run(0.35f);
            Assert.Equal(0.6f, Time.timeScale, 1);
            Assert.False(done);
            Run(0.3f);
            Assert.True(done);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PauseCountsRequestsAndBlocks()
        {
            var pause = PauseController.Instance;
            pause.AddPause();
            pause.AddPause();
            pause.RemovePause();
            Assert.True(pause.IsPaused);
            Assert.Equal(0f, Time.timeScale);

            pause.AddPauseDisable();
            Assert.False(pause.IsPaused);
            Assert.Equal(1f, Time.timeScale);
            pause.RemovePauseDisable();
            Assert.True(pause.IsPaused);

            pause.RemovePause();
            Assert.False(pause.IsPaused);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ModifiersMultiply_TimedOnesWaitOutAFreeze_UntimedOnesLastUntilRemoved()
        {
            var time = TimeManipulationController.Instance;
            var untimed = time.AddModifier(0.5f);
            time.AddFreeze();
            var done = false;
            time.AddModifier(0.5f, 0.5f, 1f, () => done = true);
            // The freeze holds the scale at 0, and the timed 0.5 s modifier has not run out even
            // after a full second.
            Run(1f);
            Assert.False(done);
            Assert.Equal(0f, Time.timeScale);

            time.RemoveFreeze();
            // Once unfrozen, the two 0.5 modifiers multiply to 0.25. A second removal of the
            // untimed one changes nothing more.
            Assert.Equal(0.25f, Time.timeScale, 3);
            Run(0.6f);
            Assert.True(done);
            Assert.Equal(0.5f, Time.timeScale, 3);

            time.RemoveModifier(untimed);
            time.RemoveModifier(untimed);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
