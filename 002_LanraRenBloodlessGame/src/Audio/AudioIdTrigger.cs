/*
 * Drives the StudioEventEmitter on the same object when an id trigger fires, and the mode decides
 * the action: start the event, stop it with a fade-out, or stop it at once.
 */
using System;
using FMODUnity;
using LanraRen.Common.IdTriggers;
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
	[RequireComponent(typeof(StudioEventEmitter))]
	public class AudioIdTrigger : IdTriggerBase
	{
		public enum Mode
		{
			Play,
			FadeOut,
			ForceStop,
		}
		
		private StudioEventEmitter emitter;

		public Mode mode;

		protected override void Awake()
		{
			base.Awake();
			emitter = GetComponent<StudioEventEmitter>();
		}

		public override void OnFired()
		{
			switch (mode)
			{
				case Mode.Play: emitter.Play(); break;
				case Mode.FadeOut:
					// AllowFadeout is set before Stop because it decides how the emitter stops.
					emitter.AllowFadeout = true;
					emitter.Stop();
					break;
				case Mode.ForceStop:
					emitter.AllowFadeout = false;
					emitter.Stop();
					break;
				default:
					throw new InvalidOperationException($"Invalid {nameof(AudioIdTrigger)} Mode {mode}");
			}
		}
	}
}
