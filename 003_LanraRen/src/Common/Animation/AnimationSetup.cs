/*
 * Holds a list of id-to-clip entries, built in the editor, and turns it into a lookup keyed by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.Common.Animation
{
    [CreateAssetMenu(menuName = "Common/AnimationSetup")]
    public class AnimationSetup : ScriptableObject
    {
        public Entry[] entries;

        public Dictionary<string, AnimationClip> BuildDict()
        {
            // ToDictionary throws if two entries share an id or an id is null; each value is the
            // entry's clip.
            return entries.ToDictionary(c => c.id, c => c.clip);
        }

        [System.Serializable]
        public class Entry
        {
            public string id;
            public AnimationClip clip;
            public float speed = 1f;
        }
    }
}
