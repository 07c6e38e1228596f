/*
 * Enemy response whose Check returns true for any player target; the constructor only forwards its
 * description and user to the base.
 */
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class AlwaysTrueResponseAction: EnemyResponse<PlayerCharacter, AlwaysTrueResponseNode>
    {
        public AlwaysTrueResponseAction(AlwaysTrueResponseNode description, EnemyImpl user) : base(description, user)
        {
        }

        protected override bool Check(PlayerCharacter target)
        {
            return true;
        }
    }
}
