/*
 * Holds the three ambience event instances that ambience players share. When the holder is
 * destroyed, it stops each one with a fade-out and releases it, so FMOD can free it after the
 * fade.
 */
using FMOD.Studio;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
	public class BloodlessAmbiences : MonoSingleton<BloodlessAmbiences>
	{
		public EventInstance generalAmbience;
		public EventInstance rainAmbience;
		public EventInstance extraAmbience;

		protected override Mode InstanceMode => Mode.Lifespan;

		private void OnDestroy()
		{
			generalAmbience.stop(STOP_MODE.ALLOWFADEOUT);
			generalAmbience.release();

			rainAmbience.stop(STOP_MODE.ALLOWFADEOUT);
			rainAmbience.release();
				
			extraAmbience.stop(STOP_MODE.ALLOWFADEOUT);
			extraAmbience.release();
		}
	}
}
