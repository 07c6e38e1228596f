/*
 * Mirrors a blackboard condition onto the scene's player: raising it adds a disable-control
 * condition, and lowering it removes one.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class OnConditionDisablePlayer : ConditionListenerBase
    {
        private PlayerCharacter player;

        protected override void OnStart()
        {
            player = GameStructure.MonoScene.Current.GetSceneComponent<PlayerCharacter>();
        }

        protected override void OnIsDown(bool isFirstTime = false)
        {
            // The first lower is skipped because this listener has not added a condition yet, so
            // there is nothing to remove.
            if(!isFirstTime) player.RemoveDisableControlCondition();
        }

        protected override void OnIsUp(bool isFirstTime = false)
        {
            player.AddDisableControlCondition();
        }
    }

}
