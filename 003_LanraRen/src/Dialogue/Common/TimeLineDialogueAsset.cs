/*
 * Timeline clip asset that creates a dialogue behaviour playable for its clip and copies the
 * clip's pauseForInput setting onto it, where the track mixer reads it.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.Dialogue.Common
{
    public class TimelineDialogueAsset : PlayableAsset 
    {
        public bool pauseForInput;
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineDialogueBehaviour>.Create(graph);

            var behaviour = playable.GetBehaviour();
            behaviour.pauseForInput = pauseForInput;
            return playable;
        }
    }
}
