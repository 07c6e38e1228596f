/*
 * State machine contract exposing its context and current state, with ExitTo taking the next
 * state.
 */
namespace LanraRen.Common.StateMachines
{
    public interface IStateMachine<TContext, TState> where TState : State<TContext, TState>
    {
        TContext Context { get; }

        State<TContext, TState> CurrentState { get; }

        void ExitTo(TState nextState);
    }
}
