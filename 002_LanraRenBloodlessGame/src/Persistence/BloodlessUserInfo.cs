/*
 * Top-level record stored in the user info file: slot summaries for regular and roguelike modes,
 * plus options. Default gives empty, non-null arrays, so lengths can be read without null checks.
 */
using LanraRen.BloodlessGame.Options;

namespace LanraRen.BloodlessGame.Persistence
{
    [System.Serializable]
    public struct BloodlessUserInfo
    {
        public BloodlessSaveSlotInfo[] slotInfos;
        public BloodlessSaveSlotInfo[] roguelikeSlotInfos;
        public BloodlessOptions options;

        public static BloodlessUserInfo Default
        {
            get
            {
                BloodlessUserInfo info = default;
                info.slotInfos = new BloodlessSaveSlotInfo[0];
                info.roguelikeSlotInfos = new BloodlessSaveSlotInfo[0];
                info.options = default;
                return info;
            }
        }
    }
}
