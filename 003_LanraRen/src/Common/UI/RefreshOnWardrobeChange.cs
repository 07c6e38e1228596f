/*
 * Keeps an item element or item group on the same object in step with the wardrobe of the
 * enclosing GenericItemPanel. Start subscribes the element's Refresh or the group's RespawnItems
 * to the wardrobe's AnyChanges event, and OnDestroy removes the same handlers.
 */
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class RefreshOnWardrobeChange : MonoBehaviour
    {
        private GenericItemElement itemElement;
        private GenericItemsElsGroup elsGroup;
        private GenericItemPanel panel;
        private IWardrobe wardrobe;

        private void Start()
        {
            itemElement = GetComponent<GenericItemElement>();
            elsGroup = GetComponent<GenericItemsElsGroup>();
            // A GenericItemPanel must exist on this object or a parent, and its wardrobe is read
            // only once, here.
            panel = GetComponentInParent<GenericItemPanel>();

            wardrobe = panel.Wardrobe;

            if (itemElement != null)
            {
                // When both components are present, both handlers are added.
                wardrobe.AnyChanges += itemElement.Refresh;
            }

            if (elsGroup != null)
            {
                wardrobe.AnyChanges += elsGroup.RespawnItems;
            }
        }

        private void OnDestroy()
        {
            if (itemElement != null)
            {
                // This uses the wardrobe cached in Start, so the handlers are removed from the
                // same instance they were added to.
                wardrobe.AnyChanges -= itemElement.Refresh;
            }

            if (elsGroup != null)
            {
                wardrobe.AnyChanges -= elsGroup.RespawnItems;
            }
        }
    }
}
