/*
 * Extension point for components that supply item data by id and return null to let the next
 * source answer.
 */
using JammerTools;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public abstract class ItemDataFinderBase : MonoBehaviour
    {
        public abstract object TryGetData(IDisplayableItem item, string id);
    }
}
