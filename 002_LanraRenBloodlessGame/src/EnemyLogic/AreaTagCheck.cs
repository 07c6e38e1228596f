/*
 * A boolean getter that reports whether the enemy's seeker is inside a desired area or an
 * undesired area; the serialized `check` field picks which.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System;
    using LanraRen.Common.Movement;
    using LanraRen.Common.Movement.Markers;
    using LanraRen.Common.Xnode;

    public class AreaTagCheck : BooleanGetterNode<EnemyImpl>
    {
        public enum Check
        {
            DesiredArea,

            UndesiredArea
        }

        public Check check;

        protected override bool Evaluate(EnemyImpl enemy)
        {
            bool AreaCheck(ArenaArea.AreaType desiredArea) => enemy.Body.seeker.IsInAreaOfType(desiredArea);

            // `DesiredArea` asks the seeker for an area of type `DesiredArea`, while
            // `UndesiredArea` uses the seeker's own undesired-area query; any other enum value
            // throws.
            return check switch
            {
                Check.DesiredArea => AreaCheck(ArenaArea.AreaType.DesiredArea),
                Check.UndesiredArea => enemy.Body.seeker.IsInUndesiredArea(),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
