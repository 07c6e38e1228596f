/*
 * A boolean getter that is true when the enemy's current stance has the configured tag.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using LanraRen.Common.Xnode;

    public class HasStanceTag : BooleanGetterNode<EnemyImpl>
    {
        public string tag;

        protected override bool Evaluate(EnemyImpl item) => item.CurrentStance.HasTag(tag);
    }
}
