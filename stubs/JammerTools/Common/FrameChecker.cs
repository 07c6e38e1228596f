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

    // Passes once every "interval" frames, the first time "offset" frames after creation.
    public class FrameIntervalChecker
    {
        private readonly int interval;
        private readonly int firstFrame;

        public FrameIntervalChecker(int interval, int offset)
        {
            this.interval = Mathf.Max(1, interval);
            firstFrame = Time.frameCount + offset;
        }

        public bool IsIntervalFrame
        {
            get
            {
                int f = Time.frameCount - firstFrame;
                return f >= 0 && f % interval == 0;
            }
        }
    }
}
