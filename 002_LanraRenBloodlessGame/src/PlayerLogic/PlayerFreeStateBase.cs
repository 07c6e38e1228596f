/*
 * Base for states where the player acts freely. The shared isFreeVariable is raised for the
 * lifetime of the state, and the body flip is refreshed every update.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class PlayerFreeStateBase : PlayerActionStateBase
    {
        public override bool CanAct => true;
        protected override void Begin()
        {
            base.Begin();
            Context.Configs.isFreeVariable.Raise();
        }

        protected override void End()
        {
            base.End();
            Context.Configs.isFreeVariable.Lower();
        }

        public override void Update()
        {
            Body.UpdateBodyFlip();
        }
    }
}
