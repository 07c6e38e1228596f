/*
 * Per-clip data read by the dialogue track mixer: whether the line pauses for input.
 */
using LanraRen.Common.Dialogue;
using UnityEngine.Playables;

namespace LanraRen.Dialogue.Common
{
    public class TimelineDialogueBehaviour : PlayableBehaviour
    {
        public bool pauseForInput;
    }
}
