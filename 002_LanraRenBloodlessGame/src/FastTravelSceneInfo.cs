/*
 * Read-only view that joins a scene's static node data with the live FastTravel progress. Unlock
 * state and active-scene checks are evaluated on each access, so they always reflect the current
 * set. CanTravel depends on the total number of unlocked stations, not on this scene.
 */
using XNode;

namespace LanraRen.BloodlessGame
{
    public class FastTravelSceneInfo
    {
        private readonly BloodlessMapProgress.FastTravel fastTravelProgress;
        private readonly FastTravelSceneInfoNode infoNode;

        public FastTravelSceneInfo(BloodlessMapProgress.FastTravel fastTravelProgress,FastTravelSceneInfoNode infoNode)
        {
            this.fastTravelProgress = fastTravelProgress;
            this.infoNode = infoNode;
        }
        public int UnlockPrice => infoNode.unlockPrice;
        public string SceneId => infoNode.scene;
        public bool IsUnlocked => fastTravelProgress.IsSceneUnlocked(SceneId);
        public bool StartsUnlocked => infoNode.startUnlocked;
        public string SceneDisplayName => infoNode.displayName.GetLocalizedString();

        public bool IsActiveScene => fastTravelProgress.ActiveSceneId == SceneId;

        public bool CanTravel => fastTravelProgress.HasTarget;
    }
}
