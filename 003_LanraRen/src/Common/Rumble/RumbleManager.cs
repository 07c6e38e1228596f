/*
 * Plays rumble patterns on the current gamepad, keeping each one as a timed instance whose motor
 * speeds are recomputed every frame from the pattern's curves. Requests are dropped while the
 * blackboard rumble variable is false, and switching it to false stops and clears every instance.
 * Pausing stops the motors but keeps the instances, and unpausing resumes driving them from the
 * current time.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.TimeManipulation;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.Common.Rumble
{
	public class RumbleManager : ConfigurableSingleton<RumbleManager, RumbleSettings>
	{
		private struct RumbleInstance
		{
			public Gamepad gamepad;
			public float endTime;
			public RumblePattern pattern;
			public float startTime;
		}
		
		private List<RumbleInstance> activeRumbles;
		private PauseController pauseController;
		private BlackboardManager blackboardManager;
		private bool rumbleEnabled;
		private const float rumbleStrength = 1f;
		
		protected override Mode InstanceMode => Mode.local;

		public void BeginRumble() => BeginRumble(config.defaultRumblePattern);
		
		public void BeginRumble(float duration) => BeginRumble(config.defaultRumblePattern, duration);

		protected override void OnAwake()
		{
			activeRumbles = new List<RumbleInstance>();
			pauseController = PauseController.Instance;
			pauseController.PauseStateChanged += OnPauseStateChanged;
			blackboardManager = BlackboardManager.Instance;
			// The listener keeps rumbleEnabled in step with the blackboard variable, and the
			// RefreshRumble call below reads its starting value.
			blackboardManager.AddListener(config.rumbleEnabledVar, OnRumbleEnabledChanged);
			RefreshRumble();
		}

		private void OnRumbleEnabledChanged(object obj)
		{
			RefreshRumble();
			if (!config.rumbleEnabledVar.Value)
			{
				StopAllRumbles();
				activeRumbles.Clear();
			}
		}

		private void OnDestroy()
		{
			if(pauseController != null)
				pauseController.PauseStateChanged -= OnPauseStateChanged;
			StopAllRumbles();
		}

		public void BeginRumble(RumblePattern pattern, float? durationOverride = null)
		{
			if (!rumbleEnabled)
				return;
			
			if(pattern == null)
				pattern = config.defaultRumblePattern;

			var gamepad = Gamepad.current;
			if(gamepad != null)
			{
				AddNewRumble(pattern, gamepad, durationOverride);
				RefreshRumbles();
			}
			else
				Debug.LogWarning("Rumble was not activated because no gamepad was found");
		}

		private void AddNewRumble(RumblePattern pattern, Gamepad gamepad, float? durationOverride)
		{
			activeRumbles.Add(new RumbleInstance()
			{
				startTime = Time.unscaledTime,
				endTime = Time.unscaledTime + (durationOverride ?? pattern.duration),
				gamepad = gamepad,
				pattern = pattern
			});
			// Sorting by endTime puts expired instances first in RefreshRumbles, so their
			// ResetHaptics runs before later instances on the same pad set motor speeds again in
			// that pass.
			activeRumbles = activeRumbles.OrderBy(r => r.endTime).ToList();
		}

		private void Update()
		{
			RefreshRumbles();	
		}

		private void RefreshRumbles()
		{
			if (pauseController.IsPaused)
				return;
			
			for (var i = 0; i < activeRumbles.Count; i++)
			{
				var rumble = activeRumbles[i];
				// Unscaled time keeps advancing while paused, so paused time counts toward the
				// duration. RemoveAt shifts later items down, so i-- makes the loop revisit this
				// slot.
				if (Time.unscaledTime > rumble.endTime)
				{
					rumble.gamepad.ResetHaptics();
					activeRumbles.RemoveAt(i);
					i--;
					continue;
				}
				
				// Example: an instance started at 10 with duration 2 gives t 0.5 at time 11; with
				// lowFrequency 0.6, curve 1 and curveLow 0.5, the low motor gets 0.3. When several
				// instances are active, the last one in the list sets the final speeds.
				var t = Mathf.InverseLerp(rumble.startTime, rumble.endTime, Time.unscaledTime);
				var strength = rumble.pattern.curve.Evaluate(t) * rumbleStrength;
				var lowImpulse = rumble.pattern.curveLow.Evaluate(t);
				var highImpulse = rumble.pattern.curveHigh.Evaluate(t);
				rumble.gamepad.SetMotorSpeeds(
					rumble.pattern.lowFrequency * strength * lowImpulse,
					rumble.pattern.highFrequency * strength * highImpulse);
			}
		}

		private void StopAllRumbles()
		{
			foreach (var instance in activeRumbles)
			{
				instance.gamepad.ResetHaptics();
			}
		}

		private void RefreshRumble()
		{
			rumbleEnabled = config.rumbleEnabledVar.Value;
		}

		private void OnPauseStateChanged(bool isPaused)
		{
			if (isPaused)
			{
				foreach (var instance in activeRumbles)
				{
					instance.gamepad.ResetHaptics();
				}
			}
			else
			{
				if(rumbleEnabled)
					RefreshRumbles();
			}
		}
	}
}
