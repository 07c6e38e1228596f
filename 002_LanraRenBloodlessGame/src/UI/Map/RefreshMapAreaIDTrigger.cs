/*
 * On trigger, stores id as the scene area id, which the map panel uses to place the player pin.
 */
using LanraRen.Basics;

namespace LanraRen.BloodlessGame.UI.Map
{
    public class RefreshMapAreaIDTrigger : JammerTools.Common.MonoTrigger
    {
        public string id;
        protected override void OnTriggered()
        {
            MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.SetSceneAreaId(id);
        }
    }
}
