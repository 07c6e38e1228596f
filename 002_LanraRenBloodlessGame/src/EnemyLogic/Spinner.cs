/*
 * Moves this object around an ellipse centred on a transform or a fixed point, making one
 * revolution every period seconds. radialT scales the orbit from the centre at 0 to the full range
 * ellipse at 1, and DoRadialT tweens that value.
 */
using System;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;
using Timer = JammerTools.Common.Timer;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class Spinner : MonoBehaviour {
		[Range(0,1)]
		public float radialT;
		public Vector2 range;
		public float period;
		
		Transform transformTarget;
		Vector3 vectorTarget;
		public Timer timer;

		public void StartSpin(Transform center) {
			transformTarget = center;
			timer = Timer.CreateAndStart();
		}

		public void StartSpin(Vector3 center) {
			vectorTarget = center;
			transformTarget = null;
			timer = Timer.CreateAndStart();
		}

		void Awake() {
			timer = Timer.CreateAndStart();
			vectorTarget = transform.position;
		}

		void Update() {
			UpdateSpin();
		}

		void UpdateSpin() {
			var newPosition = EllipseVector(angle, range);
			transform.position = center + newPosition * radialT;
		}

		/// <summary>
		/// A transform centre takes precedence over the stored point, and z is kept at this
		/// object's own depth.
		/// </summary>
		Vector3 center
			=> (transformTarget?.position ?? vectorTarget).WithZ(transform.position.z);

		public float angle => timer.ElapsedSeconds * rotationSpeed;

		/// <summary>
		/// Degrees per second; for example, a period of 2 gives 180 degrees per second.
		/// </summary>
		public float rotationSpeed => 360f / period;

		/// <summary>
		/// range.x is the horizontal radius and range.y the vertical one.
		/// </summary>
		static Vector3 EllipseVector(float angle, Vector2 range) {
			float x = range.x * Mathf.Cos(Mathf.Deg2Rad * angle);
			float y = range.y * Mathf.Sin(Mathf.Deg2Rad * angle);
			return new Vector3(x, y, 0);
		}

		public Tween DoRadialT(float target, float duration) {
			return DOTween.To(() => radialT, t => radialT = t, target, duration);
		}

	}
}
