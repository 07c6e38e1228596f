using UnityEngine.Playables;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// One cutscene's run of a Yarn node. The timeline's dialogue track moves it on line by line;
    /// a line that waits for input holds the timeline once its text is shown, until the player
    /// dismisses it. Holding sets the root playable's speed to 0, which the track reads as
    /// paused. Made by DialogueManager.StartTimelineDialogue; one made while another dialogue
    /// runs has no box and does nothing.
    /// </summary>
    public class TimelineDialogue
    {
        private readonly DialogueManager manager;
        private readonly DialogueBox box;
        private readonly PlayableDirector director;
        private bool holding;

        public bool IsFinished { get; private set; }

        public TimelineDialogue(DialogueManager manager, DialogueBox box, PlayableDirector director)
        {
            this.manager = manager;
            this.box = box;
            this.director = director;
        }

        /// <summary>
        /// From the box, once the line's text is fully typed.
        /// </summary>
        public void OnTextFullyShown(bool usesPrompt)
        {
            if (usesPrompt)
                Hold();
        }

        /// <summary>
        /// From the box, when the player dismissed a line that waited for input; the box has
        /// already hidden it.
        /// </summary>
        public void OnLineDimissed()
        {
            Release();
        }

        /// <summary>
        /// The active clip's time is over: a line that waits for input stays until the player
        /// dismisses it, any other line closes with its clip.
        /// </summary>
        public void OnLineTimeUp(bool pauseForInput)
        {
            if (box == null || pauseForInput) return;
            box.Hide();
        }

        /// <summary>
        /// The next clip has started: its line is the dialogue's next one.
        /// </summary>
        public void NextLine(bool pauseForInput)
        {
            if (box == null) return;
            box.timelineUsesPrompt = pauseForInput;
            box.FinishCurrentLine();
        }

        /// <summary>
        /// The timeline is held where no clip covers the time, so no line belongs there: the open
        /// line is closed and the timeline goes on.
        /// </summary>
        public void DismissLine()
        {
            if (box != null) box.Hide();
            Release();
        }

        /// <summary>
        /// The timeline's graph is gone: the box leaves timeline mode and the Yarn dialogue ends
        /// wherever it was.
        /// </summary>
        public void Finish()
        {
            if (IsFinished) return;
            IsFinished = true;
            Release();
            if (box != null)
                box.OnTimelineOver(this);
            manager.EndTimelineDialogue(this);
        }

        private void Hold()
        {
            if (box == null || !SetSpeed(0)) return;
            holding = true;
        }

        private void Release()
        {
            if (!holding) return;
            holding = false;
            SetSpeed(1);
        }

        private bool SetSpeed(double speed)
        {
            if (director == null || !director.playableGraph.IsValid()) return false;
            director.playableGraph.GetRootPlayable(0).SetSpeed(speed);
            return true;
        }
    }
}
