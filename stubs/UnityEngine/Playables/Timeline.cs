// Plain stand-in of the Unity engine API (Timeline): track and timeline assets and the track attributes; a timeline evaluates no tracks.
using System;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public sealed override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
    }

    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode { BasedOnClips, FixedLength }

        [SerializeField] DurationMode m_DurationMode;
        [SerializeField] double m_FixedDuration;
        // No clips are kept here, so only a fixed length gives a duration.
        public override double duration => m_DurationMode == DurationMode.FixedLength ? m_FixedDuration : 0;
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Create(graph);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;
        public TrackClipTypeAttribute(Type clipClass) : this(clipClass, true) { }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate) { inspectedType = clipClass; this.allowAutoCreate = allowAutoCreate; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        /// <summary>
        /// Unity's TrackColorAttribute keeps these values as a color property, but this stub
        /// ignores all three arguments.
        /// </summary>
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }
}
