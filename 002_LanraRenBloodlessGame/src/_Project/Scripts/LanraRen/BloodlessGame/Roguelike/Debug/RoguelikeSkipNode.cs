/*
 * Debug action button node that jumps a roguelike run to a chosen point near the final boss by
 * passing a count to the runner's skip method.
 */
using System;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame._Project.Scripts.LanraRen.BloodlessGame.Roguelike.Debug
{
    public class RoguelikeSkipNode : ActionButtonActionNodeBase
    {
        public enum Target
        {
            RoomBeforeFinalBoss,
            FinalBoss,
            Act4,
        }

        public Target target;

        public override void Fire()
        {
            // RoomBeforeFinalBoss passes 1, FinalBoss passes 0 and Act4 passes 4 to
            // SkipToRoomBeforeFinalBossMinus.
            switch (target)
            {
                case Target.RoomBeforeFinalBoss:
                    RoguelikeRunner.Instance.SkipToRoomBeforeFinalBossMinus(1);
                    break;
                case Target.FinalBoss:
                    RoguelikeRunner.Instance.SkipToRoomBeforeFinalBossMinus(0);
                    break;
                case Target.Act4:
                    RoguelikeRunner.Instance.SkipToRoomBeforeFinalBossMinus(4);
                    break;
                default:
                    // Any value outside the three targets throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
