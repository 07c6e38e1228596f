using System;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.PlayerItems
{
    /// <summary>
    /// A tea container of the wardrobe: its tea type and how many sips of its capacity it holds.
    /// Icon comes from IDisplayableItem, Amount from IAmountDisplay.
    /// </summary>
    public interface ITeaSlot : IDisplayableItem, IAmountDisplay
    {
        event Action AmountChanged;
        event Action TypeChanged;

        int Index { get; }
        int Capacity { get; }
        bool IsFull { get; }
        bool IsSmall { get; }
        TeaItem TeaType { get; }

        bool CanUseOn(PlayerController player);
        void UseOn(PlayerController player);
    }
}
