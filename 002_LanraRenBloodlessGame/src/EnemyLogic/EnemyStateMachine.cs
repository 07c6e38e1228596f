/*
 * State machine for enemies whose default is a fresh disabled state.
 */
using LanraRen.Common.StateMachines;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyStateMachine : StateMachine<EnemyImpl, EnemyState>
    {
        public override EnemyState DefaultState => new EnemyDisabledState();
    }
}
