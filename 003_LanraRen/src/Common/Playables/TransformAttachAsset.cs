/*
 * Timeline clip asset that builds a TransformAttachBehaviour playable and fills in its pivot and
 * snapPosition.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.Common.Playables
{
    public class TransformAttachAsset : PlayableAsset
    {
        public ExposedReference<Transform> pivot;
        public bool snapPosition;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TransformAttachBehaviour>.Create(graph);
            var template = playable.GetBehaviour();
            // The exposed pivot is resolved once, against the graph's resolver, when the playable
            // is created.
            template.pivot = pivot.Resolve(graph.GetResolver());
            template.snapPosition = snapPosition;

            return playable;
        }
    }
}
