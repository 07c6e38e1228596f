using System.Linq;
using UnityEngine;

namespace LanraRen.Common.Dialogue
{
    public static class DialogueUtils
    {
        /// <summary>
        /// Yarn node names hold only letters, digits and underscores: surrounding spaces are
        /// trimmed and any other character becomes an underscore, so "Gate Guard.intro" gives
        /// "Gate_Guard_intro". Null and empty names are returned as they are.
        /// </summary>
        public static string VerifyDialogueNodeName(string node)
        {
            if (string.IsNullOrEmpty(node))
                return node;
            return new string(node.Trim().Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
        }

        /// <summary>
        /// The point a text box over this object follows: the mouth of a speaker on it, or the
        /// object itself when it is no speaker or its mouth is not set.
        /// </summary>
        public static Transform SelfOrMouth(Transform transform)
        {
            var speaker = transform.GetComponent<ISpeaker>();
            if (speaker != null && speaker.Mouth != null)
                return speaker.Mouth;
            return transform;
        }
    }
}
