/*
 * Keeps a firefly away from a player body that has entered its trigger by easing it to a point
 * just outside minRangeFromPlayer, then eases it back to its starting world position once the
 * player leaves. Each Update picks a target and a speed cap, and UpdatePosition damps toward that
 * target. While travelling, it turns the child DynamicWobble into a fast sideways wobble and
 * doubles the animator speed. It flips the sprite toward its travel and restores the upright
 * default wobble near home or when the player is far enough.
 */
using DG.Tweening;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Common
{
	public class Firefly : MonoBehaviour
	{
		public float minRangeFromPlayer = 2f;
		public float comfyOffset = 0.5f;
		public float smoothTime = 1;
		public float leaveSpeed = 6;
		public float returnSpeed = 3;
		public float fastWobblePeriod = 1;

		private PlayerBody player;
		private Vector2 startPos;
		private DynamicWobble wobble;

		private SpriteRenderer spriteRenderer;

		private Animator animator;
		private float wobblePeriodDefault;

		private float wobblePeriodFast;

		private void Awake()
		{
			wobble = GetComponentInChildren<DynamicWobble>();
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			animator = GetComponentInChildren<Animator>();
			wobblePeriodDefault = wobble.period;
			wobblePeriodFast = fastWobblePeriod;
			speed = returnSpeed;
		}

		private void Start()
		{
			startPos = transform.position;
			targetWorldPosition = startPos;
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			var p = other.GetComponent<PlayerBody>();
			if (p != null)
			{
				player = p;
			}
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if (other.GetComponent<PlayerBody>() == player)
			{
				player = null;
			}
		}

		private Vector2 targetWorldPosition;
		private Vector2 dampVel;
		private float speed;

		private void Update()
		{
			if (player != null)
			{
				if (playerDistance < minRangeFromPlayer)
				{
					// With minRangeFromPlayer 2 and comfyOffset 0.5, the target lands 2.5 units
					// from the player's centre of mass on the firefly's side. The firefly
					// therefore settles outside the range and leaves this branch.
					targetWorldPosition = playerPosition + playerDirection * (minRangeFromPlayer + comfyOffset);
					SetFastWobble(playerDirection);
					spriteRenderer.flipX = fromPlayer.x < 0;
					speed = leaveSpeed;
				}
				else
				{
					// Outside the range, the target and speed cap from the last flee are kept, so
					// the firefly finishes the move it started.
					SetDefaultWobble();
				}
			}
			else
			{
				targetWorldPosition = startPos; // rely on the damping to return to the original position
				
				// Within 0.1 units of home the firefly counts as resting.
				if (Vector2.Distance(transform.position, startPos) < 0.1f)
				{
					SetDefaultWobble();
					spriteRenderer.flipX = false;
				}
				else
				{
					speed = returnSpeed;
					Vector2 directionToReturnPosition = (startPos - (Vector2) transform.position).normalized;
					SetFastWobble(directionToReturnPosition);
					spriteRenderer.flipX = directionToReturnPosition.x < 0;
				}
			}
			UpdatePosition(speed);
		}

		private void UpdatePosition(float speed)
		{
			Vector3 pos = transform.position;
			// Damps in 2D with speed as the maximum speed, handing the current z to To3D when
			// rebuilding the position.
			pos = Vector2.SmoothDamp(pos, targetWorldPosition, ref dampVel, smoothTime, speed).To3D(pos.z);
			
			transform.position = pos;
		}

		private void SetFastWobble(Vector3 direction)
		{
			// Rotating 90 degrees about Z makes the wobble run across the travel direction.
			wobble.direction = Quaternion.AngleAxis(90, Vector3.forward) * direction;
			wobble.period = fastWobblePeriod;
			animator.speed = 2;
		}

		private void SetDefaultWobble()
		{
			wobble.direction = new Vector3(0, 1, 0);
			wobble.period = wobblePeriodDefault;
			animator.speed = 1;
		}

		private float playerDistance => fromPlayer.magnitude;
		private Vector2 playerDirection => fromPlayer.normalized;

		private Vector2 fromPlayer => (Vector2) transform.position - playerPosition;

		/// <summary>
		/// Distances are measured from the player's rigidbody centre of mass, not from its
		/// transform.
		/// </summary>
		private Vector2 playerPosition => player.rb.worldCenterOfMass;

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.magenta;
			Gizmos.DrawWireSphere(this.transform.position, minRangeFromPlayer);
		}
	}

}
