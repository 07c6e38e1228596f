/*
 * Moves the player up or down by delta floors through the StairsWalker found among the player's
 * children.
 */
using LanraRen.Common.Floors2D;
using LanraRen.Common.UI;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame.Debugging
{
    public class PlayerChangeFloorNode : ActionButtonActionNodeBase
    {
        public int delta = 1;

        public override void Fire()
        {
            var walker = MonoScene.Current.GetSceneComponent<PlayerCharacter>().GetComponentInChildren<StairsWalker>();
            walker.SetFloor(walker.CurrentFloor + delta);
        }
    }
}
