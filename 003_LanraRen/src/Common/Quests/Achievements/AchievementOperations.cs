/*
 * Extension helpers that forward achievement actions to the SteamIntegrationManager singleton. The
 * two per-node methods ignore a null node. The count and clear calls reach the manager
 * unconditionally, so that singleton must be available whenever they are called.
 */
using LanraRen.Basics;
using LanraRen.SteamIntegration;

namespace LanraRen.Common.Quests.Achievements
{
    public static class AchievementOperations
    {
        public static void MarkComplete(this AchievementNode achievement)
        {
            if (achievement != null)
                MonoSingleton<SteamIntegrationManager>.Instance.AwardAchievement(achievement);
        }

        public static void RegisterAsFinalAchievement(this AchievementNode achievement)
        {
            if (achievement != null)
                MonoSingleton<SteamIntegrationManager>.Instance.RegisterFinalAchievement(achievement);
        }

        /// <summary>
        /// Returns the manager's LockedAchievements value as is.
        /// </summary>
        public static int GetLockedAchievementCount()
        {
            return MonoSingleton<SteamIntegrationManager>.Instance.LockedAchievements;
        }

        public static void ClearAll()
        {
            MonoSingleton<SteamIntegrationManager>.Instance.ClearAchievements();
        }
    }
}
