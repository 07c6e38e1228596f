/*
 * Blends from one ILerpable item to the next over transitionTime seconds. Each frame, while a
 * blend runs or alwaysRefresh is set, it passes the value to the subclass's Apply. A transition
 * requested before any item is current is applied instantly.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.Common.Effects
{
	public abstract partial class SmoothSwitcher<TSource, TValue> : MonoBehaviour
		where TSource : ILerpable<TValue>
	{
		public TSource startingItem;
		public bool alwaysRefresh;
		public float transitionTime = 1f;
		
		private Timer transitionTimer;
		private TSource previous;
		private TSource current;


		/// <summary>
		/// Elapsed time over transitionTime, clamped to 0..1: with transitionTime 1 and 0.25 s
		/// elapsed it is 0.25, and with no timer it is 1.
		/// </summary>
		private float T => Mathf.Clamp01((transitionTimer?.ElapsedSeconds ?? float.PositiveInfinity) / transitionTime);
		private bool TransitionActive => previous != null && transitionTimer != null;
		private bool TransitionFinished => TransitionActive && transitionTimer.ElapsedSeconds > transitionTime;


		private void Start()
		{
			if (current == null)
				TransitionInstantlyTo(startingItem);
		}
		
		private void Update()
		{
			if (TransitionActive || alwaysRefresh)
			{
				CheckTransitionEnd();
				Apply(CurrentLerpValue);
			}
		}

		public void TransitionTo(TSource item)
		{
			if (current == null)
			{
				TransitionInstantlyTo(item);
				return;
			}
			
			previous = current;
			current = item;

			transitionTimer = Timer.CreateAndStart();
		}

		public void TransitionInstantlyTo(TSource item)
		{
			previous = default;
			current = item;
			
			transitionTimer = null;
			
			Apply(CurrentLerpValue);
		}

		private void CheckTransitionEnd()
		{
			// The timer and previous item are cleared before that frame's Apply, so the finishing
			// frame applies with no previous item.
			if (TransitionFinished)
			{
				transitionTimer = null;
				previous = default;
			}
		}

		protected abstract void Apply(TValue preset);
	}
}
