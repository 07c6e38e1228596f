// Plain stand-in of the Unity engine API (animation): AnimationClip, RuntimeAnimatorController and AnimatorOverrideController keep their clips and names; no curves.
using System.Collections.Generic;

namespace UnityEngine
{

    public class Motion : Object
    {
    }

    public sealed class AnimationClip : Motion
    {
        [SerializeField] private float m_Length = 1f;

        public AnimationClip() { }

        // Nothing is animated: sampling leaves the object as it is.
        public void SampleAnimation(GameObject go, float time) { }

        // Settable in the stand-in, so a host or test gives a clip its length.
        public float length { get { return m_Length; } set { m_Length = value; } }
        public float averageDuration => m_Length;
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_AnimationClips = new AnimationClip[0];

        public RuntimeAnimatorController() { }

        // Settable in the stand-in, so a host or test gives the controller its clips (one state per clip name).
        public virtual AnimationClip[] animationClips { get { return m_AnimationClips; } set { m_AnimationClips = value ?? new AnimationClip[0]; } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        private readonly Dictionary<AnimationClip, AnimationClip> overrides = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController() { }

        private AnimationClip Original(string name)
        {
            if (m_Controller != null) foreach (var c in m_Controller.animationClips) if (c != null && c.name == name) return c;
            return null;
        }

        public AnimationClip this[string name]
        {
            get { var o = Original(name); return o == null ? null : this[o]; }
            set { var o = Original(name); if (o != null) this[o] = value; }
        }

        public AnimationClip this[AnimationClip clip]
        {
            get { return clip != null && overrides.TryGetValue(clip, out var r) && r != null ? r : clip; }
            set { if (clip != null) overrides[clip] = value; }
        }

        // The base controller's clips with the overrides applied (states keep the original clip names).
        public override AnimationClip[] animationClips
        {
            get
            {
                if (m_Controller == null) return new AnimationClip[0];
                var src = m_Controller.animationClips;
                var result = new AnimationClip[src.Length];
                for (int i = 0; i < src.Length; i++) result[i] = this[src[i]];
                return result;
            }
            set { }
        }
    }
}
