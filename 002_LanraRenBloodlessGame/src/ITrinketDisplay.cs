using LanraRen.BloodlessGame.PlayerItems;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// What a trinket slot of the UI shows: a real trinket, or an empty placeholder.
    /// </summary>
    public interface ITrinketDisplay
    {
        Sprite sprite { get; }
        /// <summary>
        /// The trinket shown, or null for a placeholder.
        /// </summary>
        TrinketItem Trinket { get; }
        bool IsRealTrinket { get; }
        int Cost { get; }
        string DisplayName { get; }
        string Description { get; }
        string LocalizationId { get; }
    }
}
