using FMOD.Studio;

namespace LanraRen.BloodlessGame.Audio
{
    /// <summary>
    /// A music event and the bank it was loaded from, so unloading a bank can drop its events.
    /// </summary>
    public struct FmodEventData
    {
        public Bank bank;
        public EventDescription eventDescription;
    }
}
