/*
 * Response node carrying a distance and a distance mode; each GenerateInstance call builds a new
 * RangeResponseAction from this node and the given enemy.
 */
using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.StanceNodes
{
    public class RangeResponseNode : ResponseAttackNode
    {
        public enum DistanceMode
        {
            FurtherThan,
            CloserThan
        }

        public float distance;
        public DistanceMode distanceMode;

        public override EnemyResponse GenerateInstance(EnemyImpl user)
        {
            return new RangeResponseAction(this, user);
        }
    }
}
