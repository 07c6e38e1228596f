/*
 * Timeline track for dialogue clips whose mixer receives the track's node name, player-lock flag
 * and the PlayableDirector on the bound object.
 */
using LanraRen.Common.Dialogue;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace LanraRen.Dialogue.Common
{
    [TrackClipType(typeof(TimelineDialogueAsset))]
    [TrackColor(0.855f, 0.8623f, 0.870f)]
    public class TimelineDialogueTrack : TrackAsset
    {
        public string node;
        public bool locksPlayer = true;
 
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var playable = ScriptPlayable<TimelineDialogueMixer>.Create(graph, inputCount);
            var mixer = playable.GetBehaviour();
            mixer.node = node;
            mixer.locksPlayer = locksPlayer;
            // GetComponent returns null when the owner has no PlayableDirector, and the mixer's
            // pause check reads this director.
            mixer.director = go.GetComponent<PlayableDirector>();
            return playable;
        }

        private void OnValidate()
        {
            // Each inspector edit passes the node name through
            // DialogueUtils.VerifyDialogueNodeName and keeps its result.
            node = DialogueUtils.VerifyDialogueNodeName(node);
        }
    }
}
