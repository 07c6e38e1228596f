/*
 * Generic state machine whose states belong to a single family, each state being bound to the
 * machine when it is entered. Begin stores the context and enters the default state. A state
 * leaves by calling its own ExitTo, which the machine turns into End on the old state, then Init
 * and OnEnter on the new one. Each state times how long it has been active since it was last
 * entered.
 */
using JammerTools.Common;
using LanraRen.Common.Timers;
using UnityEngine;

namespace LanraRen.Common.StateMachines
{
	public abstract class StateMachine<TContext, TState> : IStateMachine<TContext, TState> where TState : State<TContext, TState>
	{
		public abstract TState DefaultState { get; }
		public TState CurrentState { get; private set;}
		public TContext Context { get; private set; }
		State<TContext, TState> IStateMachine<TContext, TState>.CurrentState => CurrentState;

		public void Begin(TContext context)
		{
			Context = context;
			ChangeState(DefaultState);
		}

		void IStateMachine<TContext, TState>.ExitTo(TState nextState)
		{
			ChangeState(nextState);
		}

		/// <summary>
		/// Order matters: the old state ends before CurrentState changes, and Init binds the owner
		/// before OnEnter so Begin can already read Context and IsActive.
		/// </summary>
		private void ChangeState(TState nextState)
		{
			if (CurrentState != null)
				((IState<TContext, TState>)CurrentState).End();
			CurrentState = nextState;
			((IState<TContext, TState>)CurrentState).Init(this);
			((IState<TContext, TState>)nextState).OnEnter();
		}
	}

	public class State<TContext, TState> : IState<TContext, TState> where TState : State<TContext, TState>
	{
		private IStateMachine<TContext, TState> owner;
		protected TContext Context => owner.Context;
		private Stopwatch timer;

		protected virtual bool IsFinal => false;
		protected bool IsActive => owner.CurrentState == this;
		public float TimeInState => timer.ElapsedSeconds;
		public string DebugName => GetType().Name;

		protected void ExitTo(TState nextState)
		{
			if (IsFinal)
			{
				Debug.LogWarning("Trying to Exit a final state. This is not allowed. Ignoring it");
				return;
			}

			// A state that has already been left, for example through a late callback, only logs a
			// warning instead of switching the machine again.
			if(owner.CurrentState == this)
				owner.ExitTo(nextState);
			else
				Debug.LogWarning("Tried to move to state " + nextState.GetType().Name + " from " + GetType().Name + ", but had already changed to " + owner.CurrentState.GetType().Name);
		}

		protected virtual void Begin()
		{
		}

		protected virtual void End()
		{
		}

		void IState<TContext, TState>.End()
		{
			timer.Pause();
			End();
		}

		void IState<TContext, TState>.OnEnter()
		{
			timer = Stopwatch.CreateAndStart();
			Begin();
		}

		void IState<TContext, TState>.Init(StateMachine<TContext, TState> stateMachine)
		{
			owner = stateMachine;
		}
	}
}
