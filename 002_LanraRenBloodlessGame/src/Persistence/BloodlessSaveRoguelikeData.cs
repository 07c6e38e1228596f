using System;

namespace LanraRen.BloodlessGame.Persistence
{
    /// <summary>
    /// Roguelike progress shown on a slot. A struct, so a slot info always holds one and its fields
    /// can be set directly.
    /// </summary>
    [Serializable]
    public struct BloodlessSaveRoguelikeData
    {
        public int maxDefeatedChallenge;
    }
}
