/*
 * State contract with enter and end calls, plus Init receiving its state machine.
 */
namespace LanraRen.Common.StateMachines
{
    public interface IState<TContext, TState> where TState : State<TContext, TState>
    {
        void OnEnter();

        void End();

        void Init(StateMachine<TContext, TState> stateMachine);
    }
}
