using FMODUnity;

namespace LanraRen.Common.Audio
{
    public static class SFXHelper
    {
        /// <summary>
        /// Plays a one-shot FMOD event, not positioned in the world.
        /// </summary>
        public static void PlaySound(string eventPath)
        {
            RuntimeManager.PlayOneShot(eventPath);
        }
    }
}
