/*
 * Turns a dialogue timeline track into DialogueManager calls, in play mode only, one clip per
 * line. A clip whose weight rises above 0.5 starts the dialogue if none has started, otherwise
 * moves to its line; the active clip's weight dropping below 0.5 reports the line's time up once;
 * while the director is paused and all weights sum under 0.5 the open line is dismissed.
 * Destroying the playable finishes an open dialogue and resets state for a replay.
 */
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.Dialogue.Common
{
    public class TimelineDialogueMixer : PlayableBehaviour
    {
        public string node;
        
        TimelineDialogueBehaviour activeLine;

        TimelineDialogue timelineDialogue;

        private bool didFirst;
        private bool open;

        public PlayableDirector director;
        public bool locksPlayer;
        private bool firedTimeUp;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            
            int inputCount = playable.GetInputCount();

            float total = 0f;

            for (int i = 0; i < inputCount; i++)
            {
                float inputWeight = playable.GetInputWeight(i);
                var scriptPlayableInput = (ScriptPlayable<TimelineDialogueBehaviour>)playable.GetInput(i);
                var behaviourInput = scriptPlayableInput.GetBehaviour();

                total += inputWeight;

                // firedTimeUp resets whenever a line opens, so each line reports time up at most
                // once.
                if (!firedTimeUp && behaviourInput == activeLine && inputWeight < 0.5f)
                {
                    firedTimeUp = true;
                    timelineDialogue.OnLineTimeUp(behaviourInput.pauseForInput);
                }

                // No line starts while the director's speed is zero or below; a weight of exactly
                // 0.5 neither starts a line nor counts as time up.
                if (!IsPaused && inputWeight > 0.5f && behaviourInput != activeLine)
                {
                    if (!didFirst)
                    {
                        timelineDialogue = MonoSingleton<DialogueManager>.Instance.StartTimelineDialogue(node, director, locksPlayer, behaviourInput.pauseForInput);
                        didFirst = true;
                        open = true;
                        firedTimeUp = false;
                    }
                    else
                    {
                        timelineDialogue.NextLine(behaviourInput.pauseForInput);
                        open = true;
                        firedTimeUp = false;
                    }
                    
                    activeLine = behaviourInput;
                }
            }

            if (IsPaused && total < 0.5f && open)
            {
                open = false;
                activeLine = null;
                timelineDialogue.DismissLine();
            }
        }

        /// <summary>
        /// Needs director, which the track sets from the owner's PlayableDirector, and reads the
        /// speed of its graph's first root playable.
        /// </summary>
        private bool IsPaused => director.playableGraph.GetRootPlayable(0).GetSpeed() <= 0;

        public override void OnPlayableDestroy(Playable playable)
        {
            if (open)
            {
                timelineDialogue.Finish();
            }

            timelineDialogue = null;
            open = false;
            didFirst = false;
        }
    }
}
