/*
 * Asset holding parallel arrays of labels, offsets and prefabs. The indexer returns entry idx from
 * each array as one tuple, and Length bounds that index.
 */
using UnityEngine;

namespace LanraRen.Common.ObjectPlacer
{
    [CreateAssetMenu(menuName = "Common/Object Placer/Object Set")]
    public class PlaceableObjectSet : ScriptableObject
    {
        [SerializeField] string arrows = "←↖↑↗→↘↓↙";

        public string[] labels;

        public Vector3[] offsets;

        public GameObject[] prefabs;

        public (string label, GameObject prefab, Vector3 offset) this[int idx]
        {
            get
            {
                // A negative idx passes this check and is then rejected by the array access
                // itself.
                if (idx >= Length)
                    throw new System.IndexOutOfRangeException($"Attempt at access index {idx} of object sized {Length}");

                return (labels[idx], prefabs[idx], offsets[idx]);
            }
        }

        public int Length
        {
            get
            {
                if (labels is null || offsets is null || prefabs is null)
                    return 0;

                // Uses the shortest array, so every idx below Length is valid in all three. For
                // example, 3 labels, 5 offsets and 4 prefabs give 3.
                return System.Math.Min(labels.Length, System.Math.Min(offsets.Length, prefabs.Length));
            }
        }
    }
}
