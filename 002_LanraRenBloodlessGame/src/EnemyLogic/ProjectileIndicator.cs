/*
 * Draws a fan of straight aim lines before an enemy shot. Run spreads howMany directions across
 * arc degrees around the local right axis and spawns a tinted LineRenderer for each direction.
 * Each LateUpdate stretches the lines toward range by the smoothed prep progress. SetDirection
 * rotates the whole fan, and OnShot or Clear destroys it.
 */
using System;
using System.Collections.Generic;
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class ProjectileIndicator : MonoBehaviour {
		[Serializable]
		public class Parameters {
			public float arc = 90;
			public float range;
			public float prepTime;
			public float lineWidth;
			public ColorPreset preset;
			public string pivotOverride;

			public int howMany = 3;
		}
		
		public GenericDictionary<ColorPreset,Color> colorPresets;
		public LineRenderer lrPrefab;
		
		public AnimationCurve aimSmoothing = AnimationCurve.Linear(0, 0, 1, 1);
		[Header("Gradient Pattern")] 
		public float fadeExtra = 0.8f;

		public float alpha00 = .75f;
		public float alpha01 = .5f;
		public float alpha02 = 0;
		public bool debugMode;

		Parameters parameters;
		Timer timer;
		Vector2[] pattern;
		List<LineRenderer> lrs;
		
		
		/// <summary>
		/// Fraction of prepTime elapsed, not clamped to 1.
		/// </summary>
		public float progress => timer.ElapsedSeconds / parameters.prepTime;
		
		/// <summary>
		/// Several names alias the same two values, so colorPresets needs entries only for Red and
		/// White.
		/// </summary>
		public enum ColorPreset {
			Red,
			White,
			Counter = White,
			Counterable = White,
			Block = Red,
			Danger = Red,
			Avoid = Red,
			
		}

		public void Run(Parameters parameters) {
			this.parameters = parameters;
			timer = Timer.CreateAndStart();
			SpawnLines();
		}

		void SpawnLines() {
			pattern = MathExtensions.CreateSpreadPattern(Vector2.right, parameters.arc, parameters.howMany);
			lrs = new List<LineRenderer>();
			foreach (var lineDir in pattern) {
				var lr = Instantiate(lrPrefab, transform);
				var color = colorPresets[parameters.preset];
				var gradient = GenerateGradient(color);
				lr.colorGradient = gradient;
				lr.widthMultiplier = parameters.lineWidth;
				lrs.Add(lr);
			}
			RefreshPositions();
		}
		
		Gradient GenerateGradient(Color color) {
			var gradient = new Gradient {
				alphaKeys = new[] {
					new GradientAlphaKey(alpha00, 0), new GradientAlphaKey(alpha01, fadeExtra),
					new GradientAlphaKey(alpha02, 1)
				},
				colorKeys = new[] {new GradientColorKey(color, 0), new GradientColorKey(color, 1)}
			};
			return gradient;
		}
		
		void RefreshPositions() {
			
			for (int i = 0; i < pattern.Length; i++) {
				// Line length grows with smoothed progress. With range 10 and linear smoothing, a
				// line reaches 5 units halfway through prep.
				var range = pattern[i] * (parameters.range*aimSmoothing.Evaluate(progress));
				// Point 2 lies beyond point 1 by a factor of 1/fadeExtra: 5 / 0.8 = 6.25 units.
				// Point 0 keeps the prefab's value.
				lrs[i].SetPosition(1, range);
				lrs[i].SetPosition(2, range/fadeExtra);
			}
		}


		public void OnShot() {
			Clear();
		}

		public void Clear() {
			Destroy(gameObject);
		}

		void LateUpdate() {
			RefreshPositions();
			// Rebuilds the gradients every frame, so inspector edits to colors and alphas show up
			// immediately.
			if (debugMode) {
				foreach (var lr in lrs) {
					Color color = colorPresets[parameters.preset];
					Gradient gradient = GenerateGradient(color);
					lr.colorGradient = gradient;
				}
			}
		}

		public void SetDirection(Vector2 dir) {
			transform.rotation = Quaternion.FromToRotation(Vector2.right, dir);
		}
	}
}
