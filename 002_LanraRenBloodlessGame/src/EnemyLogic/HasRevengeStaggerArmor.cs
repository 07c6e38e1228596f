/*
 * A boolean getter exposing the enemy's revenge-stagger-armor flag.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using LanraRen.Common.Xnode;

    public class HasRevengeStaggerArmor : BooleanGetterNode<EnemyImpl>
    {
        protected override bool Evaluate(EnemyImpl item) => item.HasRevengeStaggerArmor;
    }
}
