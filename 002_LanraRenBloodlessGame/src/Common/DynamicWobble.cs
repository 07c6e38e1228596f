/*
 * Moves a transform's local position back and forth along direction around the spot it held in
 * Awake. Each frame it either snaps to the cosine offset or eases toward it with SmoothDamp,
 * capped at maxDampSpeed.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Common
{
	public class DynamicWobble : MonoBehaviour
	{
		public Vector3 direction = new Vector3(0, 1, 0);
		public float range = 0.5f;
		public float period = 0.5f;

		private float speed => 2 * Mathf.PI / period;

		public bool useSmoothDamp;
		public float smoothTime = 0.1f;
		public float maxDampSpeed = 0.5f;
		
		private float t = 0;
		private Vector3 startingPos;

		private Vector3 targetOffset;
		private Vector3 smoothDampVel;

		private void Awake()
		{
			startingPos = transform.localPosition;
		}

		private void Update()
		{
			// The phase is accumulated rather than taken from elapsed time, so period can change
			// at runtime without a jump. A period of 0.5 gives about 12.57 radians per second.
			t += speed * Time.deltaTime;
			targetOffset = direction * range * Mathf.Cos(t);

			if (!useSmoothDamp)
			{
				transform.localPosition = startingPos + targetOffset;
			}
			else
			{
				transform.localPosition = Vector3.SmoothDamp(transform.localPosition, startingPos + targetOffset,
					ref smoothDampVel, smoothTime, maxDampSpeed);
			}
		}
	}

}
