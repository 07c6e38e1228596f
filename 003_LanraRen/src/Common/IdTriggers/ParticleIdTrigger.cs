/*
 * Plays or stops the required ParticleSystem on the same object when its id trigger fires, with
 * the serialized action choosing which.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.IdTriggers
{
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleIdTrigger : IdTriggerBase
	{
		public enum Action
		{
			Play, Stop
		}

		public Action action;
		private ParticleSystem ps;

		protected override void Awake()
		{
			base.Awake();
			ps = GetComponent<ParticleSystem>();
		}

		public override void OnFired()
		{
			switch (action)
			{
				case Action.Play:
					ps.Play();
					break;
				case Action.Stop:
					ps.Stop();
					break;
				default:
					// Reached only when action holds a value outside the two named members, such
					// as an integer cast to the enum.
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
