/*
 * Holds the WallPreset that WallElements read from their nearest parent group.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Walls
{
    public class WallGroup : MonoBehaviour
    {
        public WallPreset wallPreset;
    }
}
