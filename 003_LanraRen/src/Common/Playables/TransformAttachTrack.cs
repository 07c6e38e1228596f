/*
 * Timeline track that binds a Transform and accepts TransformAttachAsset clips. Its mixer is a
 * TransformAttachMixer created with one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace LanraRen.Common.Playables
{
    [TrackBindingType(typeof(Transform))]
    [TrackClipType(typeof(TransformAttachAsset))]
    [TrackColor(0.855f, 0.8623f, 0.87f)]
    public class TransformAttachTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return ScriptPlayable<TransformAttachMixer>.Create(graph, inputCount);
        }
    }
}
