/*
 * Draws curved trajectory previews for an upcoming lobbed projectile. Run stores the parameters,
 * starts the prep timer and spawns howMany curve displays, all tinted from the chosen color
 * preset. Each LateUpdate then re-aims every curve at the latest SetTarget position and extends it
 * by the smoothed prep progress. OnShot or Clear destroys the whole indicator.
 */
using System;
using System.Collections.Generic;
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class CurvedProjectileIndicator : MonoBehaviour {
		[Serializable]
		public class Parameters {
			public ThrowCurvedProjectileStepComponent.Parameters curve;
			public float range;
			public float prepTime;
			public float lineWidth;
			public ColorPreset preset;

			public int howMany = 3;
		}
		
		public GenericDictionary<ColorPreset,Color> colorPresets;
		public BezierCurveTrajectoryDisplay curvePrefab;

		public AnimationCurve aimSmoothing = AnimationCurve.Linear(0, 0, 1, 1);
		
		[Header("Gradient Pattern")] 
		public float fadeExtra = 0.8f;

		public float alpha00 = .75f;
		public float alpha01 = .5f;
		public float alpha02 = 0;

		Parameters parameters;
		Timer timer;
		List<BezierCurveTrajectoryDisplay> curves;
		
		
		/// <summary>
		/// Fraction of prepTime elapsed; it is not clamped, so after prepTime it exceeds 1 and
		/// aimSmoothing is evaluated past its last key.
		/// </summary>
		public float progress => timer.ElapsedSeconds / parameters.prepTime;
		Vector3 targetPos;
		
		public enum ColorPreset {
			Red,
			White,
			/// <summary>
			/// Aliases share the underlying values, so Counterable looks up the same colorPresets
			/// entry as White.
			/// </summary>
			Counterable = White,
			Avoid = Red,
			
		}

		public void Run(Parameters parameters) {
			this.parameters = parameters;
			timer = Timer.CreateAndStart();
			SpawnLines();
		}

		void SpawnLines() {
			curves = new List<BezierCurveTrajectoryDisplay>();
			for (var i = 0; i < parameters.howMany; i++) {
				var curve = Instantiate(curvePrefab, transform);
				var color = colorPresets[parameters.preset];
				var gradient = GenerateGradient(color);
				curve.lr.colorGradient = gradient;
				curve.lr.widthMultiplier = parameters.lineWidth;
				curves.Add(curve);
			}
			RefreshPositions();
		}

		public void SetTarget(Vector3 pos) {
			targetPos = pos;
		}

		/// <summary>
		/// Alpha starts at alpha00, reaches alpha01 at the fadeExtra point and ends at alpha02,
		/// while the color stays the same along the whole line.
		/// </summary>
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
			
			for (int i = 0; i < curves.Count; i++) {
				// Curves are used in pairs: indices 0 and 1 use preset 0, and indices 2 and 3 use
				// preset 1, with odd indices passing true. For example, howMany 3 gives (0,false),
				// (0,true), (1,false).
				curves[i].preset = parameters.curve.GetPreset((int) (i/2d),i%2==1);
				curves[i].target = targetPos;
				curves[i].distanceT = aimSmoothing.Evaluate(progress);
				curves[i].Refresh();
			}
		}


		public void OnShot() {
			Clear();
		}

		public void Clear() {
			Destroy(gameObject);
		}

		/// <summary>
		/// Relies on Run having been called first, because curves, parameters and timer are only
		/// set there.
		/// </summary>
		void LateUpdate() {
			RefreshPositions();
		}
	}
}
