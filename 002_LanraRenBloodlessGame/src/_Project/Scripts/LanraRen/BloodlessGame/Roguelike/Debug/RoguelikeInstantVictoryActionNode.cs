/*
 * Debug action button node that triggers a roguelike victory at once through the roguelike runner.
 */
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame._Project.Scripts.LanraRen.BloodlessGame.Roguelike.Debug
{
    public class RoguelikeInstantVictoryActionNode : ActionButtonActionNodeBase
    {
        public override void Fire()
        {
            RoguelikeRunner.Instance.OnVictory();
        }
    }
}
