namespace LanraRen.SteamIntegration
{
    using System.Collections.Generic;
    using System.Linq;
    using LanraRen.Basics;
    using LanraRen.Basics.Achievements;
    using UnityEngine;

    /// <summary>
    /// Entry point to the Steam platform. The Steam client is not part of this build, so the
    /// manager never connects: achievements are kept here, in memory, for the length of the run.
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
        /// True once the Steam client is running and logged in; never the case without it.
        /// </summary>
        public bool Connected { get; private set; }

        public bool IsRunningOnSteamDeck => false;

        /// <summary>
        /// Known achievements that are not awarded yet. Without Steam the full list is unknown, so
        /// only achievements seen through this manager count.
        /// </summary>
        public int LockedAchievements => knownAchievements.Count(id => !awardedAchievements.Contains(id));

        protected override void OnAwake()
        {
            Connected = false;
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
            awardedAchievements.Clear();
            Debug.Log("Achievements cleared");
        }

        /// <summary>
        /// The platform a connected controller reports through Steam Input; without Steam, the
        /// platform the game runs on.
        /// </summary>
        public RuntimePlatform GetControllerParentPlatform()
        {
            return Application.platform;
        }
    }
}
