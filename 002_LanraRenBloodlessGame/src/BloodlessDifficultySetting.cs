namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// Normal is 0, so a slot created without a choice is a normal one. Regular is the difficulty
    /// popup's name for Normal.
    /// </summary>
    public enum BloodlessDifficultySetting
    {
        Normal = 0,
        Easy = 1,
        Regular = Normal,
    }
}
