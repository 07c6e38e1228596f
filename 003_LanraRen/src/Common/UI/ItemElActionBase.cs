/*
 * Click action for an item element; it returns true when it handled the click, which stops later
 * actions.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public abstract class ItemElActionBase : MonoBehaviour
    {
        public abstract bool TryRun();
    }
}
