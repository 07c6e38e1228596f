/*
 * Group with no default items, so its list shows only what SetItems gives it.
 */
using System;

namespace LanraRen.Common.UI
{
    public class ManualItemElsGroup : GenericItemsElsGroup
    {
        public override IDisplayableItem[] GetDefaultItems()
        {
            return Array.Empty<IDisplayableItem>();
        }
    }
}
