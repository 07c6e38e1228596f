/*
 * Wall layout asset: spacing offsets plus one WallElement per direction, looked up by direction
 * through the indexer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.Common.Walls
{
    [CreateAssetMenu(menuName = "Common/Level Building/Wall Preset")]
    public class WallPreset : ScriptableObject
    {
        public float baseOffset = 0.75f;
        public float heightZOffset = 0.5f;
        public float heightOffset = 1.875f;
        public WallElement[] wallElements;

        private Dictionary<WallDirection, WallElement> wallElsDict;
        /// <summary>
        /// Reads the lookup built in OnValidate; a direction with no element throws
        /// KeyNotFoundException.
        /// </summary>
        public WallElement this[WallDirection e]
        {
            get
            {
                return wallElsDict[e];
            }
        }

        private void OnValidate()
        {
            // Keyed by each element's direction, so two elements sharing a direction make
            // ToDictionary throw.
            wallElsDict = wallElements.ToDictionary((e) => e.direction);
        }
    }
}
