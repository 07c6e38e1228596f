/*
 * Once an object with the required tag enters the trigger, the mover (the override transform or
 * this one) is smoothly damped toward it every frame.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class MagnetTrigger : MonoBehaviour
	{
		public float smoothPullTime = 0.5f;
		public Transform moverOverride;
		public string requiredTag;
		
		private Transform target;
		private Vector3 velocity;
		
		private Transform mover => moverOverride != null ? moverOverride : transform;

		private void OnTriggerEnter2D(Collider2D collision)
		{
			// The target is never cleared, so the pull continues after the object leaves.
			if (collision.CompareTag(requiredTag))
			{
				target = collision.transform;
			}
		}

		private void Update()
		{
			if (target != null)
			{
				mover.position = Vector3.SmoothDamp(mover.position, target.position, ref velocity, smoothPullTime);
			}
		}
	}
}
