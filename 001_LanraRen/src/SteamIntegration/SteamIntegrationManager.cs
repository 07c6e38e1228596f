namespace LanraRen.SteamIntegration
{
    using System.Collections.Generic;
    using System.Linq;
    using LanraRen.Basics;
    using LanraRen.Basics.Achievements;
    using Steamworks;
    using UnityEngine;

    /// <summary>
    /// Entry point to the Steam platform. Awarded achievements are kept here for the length of the
    /// run and, while the Steam client is connected, also stored on Steam.
    /// </summary>
    public class SteamIntegrationManager : ConfigurableSingleton<SteamIntegrationManager, SteamIntegrationConfigs>
    {
        protected override Mode InstanceMode => Mode.Application;

        /// <summary>
        /// Awarded achievements by their general id.
        /// </summary>
        private readonly HashSet<string> awardedAchievements = new HashSet<string>();
        /// <summary>
        /// Every achievement this manager has been told about, awarded or registered.
        /// </summary>
        private readonly HashSet<string> knownAchievements = new HashSet<string>();

        /// <summary>
        /// True once the Steam client is running and logged in.
        /// </summary>
        public bool Connected { get; private set; }

        public bool IsRunningOnSteamDeck => Connected && SteamUtils.IsSteamRunningOnSteamDeck();

        /// <summary>
        /// Known achievements that are not awarded yet: only achievements seen through this manager
        /// count.
        /// </summary>
        public int LockedAchievements => knownAchievements.Count(id => !awardedAchievements.Contains(id));

        protected override void OnAwake()
        {
            Connected = SteamAPI.Init();
            if (!Connected)
                Debug.Log($"Steam integration not connected (game id {config.gameId}); achievements are kept locally");
        }

        /// <summary>
        /// Awarding twice is ignored.
        /// </summary>
        public void AwardAchievement(IAchievement achievement)
        {
            knownAchievements.Add(achievement.idGeneral);
            if (awardedAchievements.Add(achievement.idGeneral))
            {
                Debug.Log($"Achievement awarded: {achievement.idGeneral}");
                if (Connected && SteamUserStats.SetAchievement(achievement.idGeneral))
                    SteamUserStats.StoreStats();
            }
        }

        /// <summary>
        /// The final achievement is the one left when every other achievement is awarded; it counts
        /// as locked from here on until it is awarded.
        /// </summary>
        public void RegisterFinalAchievement(IAchievement achievement)
        {
            knownAchievements.Add(achievement.idGeneral);
        }

        public void ClearAchievements()
        {
            if (Connected)
            {
                foreach (var id in awardedAchievements)
                    SteamUserStats.ClearAchievement(id);
                SteamUserStats.StoreStats();
            }
            awardedAchievements.Clear();
            Debug.Log("Achievements cleared");
        }

        /// <summary>
        /// The platform the game runs on; Steam Input is not asked.
        /// </summary>
        public RuntimePlatform GetControllerParentPlatform()
        {
            return Application.platform;
        }
    }
}
