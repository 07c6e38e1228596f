/*
 * Exposes the transform an implementer treats as its mouth.
 */
using UnityEngine;

namespace LanraRen.Common.Dialogue
{
    public interface ISpeaker
    {
        Transform Mouth { get; }
    }
}
