using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public static class LayoutUtils
    {
        /// <summary>
        /// Rebuilds every layout group under root, including root's own, innermost first so that
        /// outer groups see the final sizes of their children. Inactive groups are skipped.
        /// </summary>
        public static void RefreshLayoutGroupsImmediateAndRecursive(GameObject root)
        {
            var groups = root.GetComponentsInChildren<LayoutGroup>()
                .OrderByDescending(g => Depth(g.transform, root.transform));
            foreach (var group in groups)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform) group.transform);
            }
        }

        private static int Depth(Transform t, Transform root)
        {
            int depth = 0;
            while (t != root && t != null)
            {
                depth++;
                t = t.parent;
            }

            return depth;
        }
    }
}
