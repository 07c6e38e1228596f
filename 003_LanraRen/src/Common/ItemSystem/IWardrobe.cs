/*
 * Equip contract taking items as object, with checks and an event raised on any change.
 */
using System;

namespace LanraRen.Common.ItemSystem
{
    public interface IWardrobe
    {
        bool CanEquip(object item);
        bool IsEquipped(object item);
        void Equip(object item);
        void Unequip(object item);

        event Action AnyChanges;
    }
}
