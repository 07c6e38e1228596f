// Working replacement of the JammerTools library (JammerTools.Common.FrameChecker, FrameIntervalChecker): per-frame gates on Time.frameCount.
using UnityEngine;

namespace JammerTools.Common
{
    // A struct: its default value has not triggered yet.
    public struct FrameChecker
    {
        private bool triggered;
        private int frame;

        public bool HasTriggeredThisFrame => triggered && frame == Time.frameCount;

        public void OnTriggered()
        {
            triggered = true;
            frame = Time.frameCount;
        }
    }

    // The code only constructs one.
    public class FrameIntervalChecker
    {
        public FrameIntervalChecker(int interval, int offset) { }
    }
}
