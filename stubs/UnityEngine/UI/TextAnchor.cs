// Plain stand-in of the Unity engine API (UnityEngine namespace): TextAnchor, the alignment that layout groups use.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
