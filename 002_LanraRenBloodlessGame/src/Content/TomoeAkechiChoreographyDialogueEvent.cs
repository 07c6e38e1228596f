/*
 * Plays a scripted fight as a dialogue step. RunWithCallback keeps the dialogue's callback and
 * starts a coroutine in which Akechi dashes beside Tomoe, grabs and holds her, and throws her
 * toward the best throw spot. He then closes to striking range and lands a killing blow, after
 * which the callback runs once. Each asynchronous move or animation sets a shared blocked flag
 * that its completion callback clears, and the coroutine waits on that flag with WaitUntil before
 * the next step. Akechi's inspector triggers stay registered on his IdTriggerContext for the whole
 * sequence.
 */
using System;
using System.Collections;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace LanraRen.BloodlessGame.Content
{
	public class TomoeAkechiChoreographyDialogueEvent : DialogueObject
	{
		public string idAkechi = "Akechi";
		public string idTomoe = "Tomoe";

		[Header("Dash")]
		public float dashSpeed = 15;
		public string dashAnimation;

		[Header("Grab")]
		public Vector3 grabOffset;

		public string grabAnimation = "grab";
		public string grabbedAnimation = "disabled";
		public float grabStayTime = 1.5f;

		[Header("Throw")]
		public float targetThrowDistance = 7;

		public Vector3 throwOffset;

		public string throwAnimation = "throw";
		public string thrownAnimation = "knockback";
		public string downAnimation = "knockdown-down";
		public float throwSpeed = 20;
		public Transform[] throwSpots;

		[Header("Kill")]
		public string prepAnimation = "prep";
		public string hitAnimation = "prep";
		public string dieAnimation = "prep";

		public string killHitbox = "huge-swipe";

		[FormerlySerializedAs("HitDistance")]
		public float killHitDistance = 2.5f;

		/// <summary>
		/// Keyed by trigger id; each event is invoked when Akechi's IdTriggerContext fires that id
		/// during the sequence.
		/// </summary>
		public GenericDictionary<string, UnityEvent> akechiTriggers;
		private DialogueManager dialogueManager;
		private Action endCallback;
		private DialogueCharacter tomoe;
		private DialogueCharacter akechi;
		private IdTriggerContext akechiTriggerContext;
		private IdTriggerContext tomoeTriggerContext;

		private EnemyImpl akechiEnemy;

		const string killHitTriggerId = "huge-swipe-hit";

		protected override void RunWithCallback(Action callback)
		{
			dialogueManager = DialogueManager.Instance;
			endCallback = callback;
			StartCoroutine(ChoreographyCoroutine());
		}

		IEnumerator ChoreographyCoroutine()
		{
			var blocked = false;
			tomoe = dialogueManager.GetCharacter(idTomoe);
			akechi = dialogueManager.GetCharacter(idAkechi);
			akechiEnemy = akechi.GetComponent<Enemy>().Impl;
			akechiTriggerContext = akechi.GetComponent<IdTriggerContext>();
			tomoeTriggerContext = tomoe.GetComponent<IdTriggerContext>();

			RegisterAkechiTriggers();

			//dash next to Tomoë
			var grabPos = FindGrabPosition();

			// True when Tomoe and the grab spot lie on opposite x sides of Akechi. For example,
			// Akechi at x 0, Tomoe at 5 and a grab spot at -1 give signs +1 and -1. It is
			// evaluated once, when MoveTo is called.
			bool FlipX()
			{
				var toTomoe = tomoe.transform.position - akechi.transform.position;
				var toGrab = grabPos - akechi.transform.position;
				return Mathf.Sign(toTomoe.x) != Mathf.Sign(toGrab.x);
			}

			// Set before MoveTo, so a completion callback that runs immediately clears the flag
			// instead of being overwritten afterwards.
			blocked = true;
			akechi.mover.MoveTo(grabPos, _ => blocked = false, dashSpeed, FlipX(), dashAnimation);
			yield return new WaitUntil(() => !blocked);

			//grab, lift Tomoë in the air
			blocked = true;
			akechi.LookAt(tomoe, false);
			tomoe.Animate(grabbedAnimation, true, false);
			akechi.Animate(grabAnimation, onComplete: () => blocked = false);
			yield return new WaitUntil(() => !blocked);

			yield return new WaitForSeconds(grabStayTime);

			//throw
			//need to position tomoë so she doesn't floop next to akechi first
			var throwPos = FindThrowPosition();
			akechi.mover.LookAtDirection(throwPos - akechi.transform.position);
			// Read after turning toward the throw spot, so the offset is mirrored to whichever
			// side Akechi now faces.
			var facingLeft = akechiEnemy.IsFlipped;
			var throwingOffset = akechi.transform.position + (facingLeft ? throwOffset.FlipX() : throwOffset);
			tomoe.mover.WarpTo(throwingOffset, false);
			akechi.Animate(throwAnimation, onComplete: null);
			blocked = true;
			// True when the throw spot has a greater x than Tomoe's warped position.
			var throwLeft = (throwPos - tomoe.transform.position).x > 0;
			tomoe.mover.MoveTo(throwPos,
				_ => blocked = false,
				throwSpeed,
				throwLeft,
				thrownAnimation);
			yield return new WaitUntil(() => !blocked);

			//stand still & prepare final attack
			tomoe.Animate(downAnimation);
			var killPos = FindKillPosition();
			EnsureHitboxIsRed();
			blocked = true;
			akechi.mover.MoveTo(killPos, _ => blocked = false, dashSpeed, false, prepAnimation);
			yield return new WaitUntil(() => !blocked);

			//kill
			akechi.Animate(hitAnimation);
			// blocked clears only when the huge-swipe-hit trigger fires and Tomoe's dieAnimation
			// completes inside the handler; the handler is removed right after.
			akechiTriggerContext.Register(killHitTriggerId, HandleTomoeKillingBlowClash);
			blocked = true;
			yield return new WaitUntil(() => !blocked);

			akechiTriggerContext.Remove(killHitTriggerId, HandleTomoeKillingBlowClash);

			void HandleTomoeKillingBlowClash()
			{
				tomoeTriggerContext.FireTrigger("took-hit-fake");
				tomoe.Animate(dieAnimation, false, true, () => blocked = false);
			}

			blocked = true;
			tomoe.Animate(dieAnimation, false, true, () => blocked = false);
			yield return new WaitUntil(() => !blocked);

			DeregisterAkechiTriggers();

			OnComplete();
		}

		/// <summary>
		/// Gives every sprite under the kill hitbox the container's material for
		/// CounterableHitbox.Action.Hit.
		/// </summary>
		private void EnsureHitboxIsRed()
		{
			var hitboxContainer = akechiEnemy.Body.hitboxContainer;
			var hitbox = hitboxContainer.GetHitbox(killHitbox);
			var hitboxMaterial = hitboxContainer.GetMaterial(CounterableHitbox.Action.Hit);

			var sprites = hitbox.GetComponentsInChildren<SpriteRenderer>();
			foreach (var sprite in sprites)
			{
				sprite.material = hitboxMaterial;
			}
		}

		private void RegisterAkechiTriggers()
		{
			foreach (var (guid, triggerEvent) in akechiTriggers)
			{
				akechiTriggerContext.Register(guid, triggerEvent.Invoke);
			}
		}

		private void DeregisterAkechiTriggers()
		{
			foreach (var (guid, triggerEvent) in akechiTriggers)
			{
				akechiTriggerContext.Remove(guid, triggerEvent.Invoke);
			}
		}

		/// <summary>
		/// Stops killHitDistance short of Tomoe on the line from Akechi: Akechi at (0,0), Tomoe at
		/// (10,0) and a distance of 2.5 give (7.5,0). If they are already closer than that, the
		/// result lies on Akechi's far side from Tomoe.
		/// </summary>
		private Vector3 FindKillPosition()
		{
			var tomoePos = tomoe.transform.position;
			var akechiPos = akechi.transform.position;

			var dir = (tomoePos - akechiPos).normalized;

			var distToStayAt = Vector3.Distance(tomoePos, akechiPos) - killHitDistance; // hit tomoe at this distance
			return akechiPos + dir * distToStayAt;
		}

		/// <summary>
		/// The candidates are grabOffset and its x-mirror around Tomoe; WithMinValue picks between
		/// them by distance to Akechi.
		/// </summary>
		private Vector3 FindGrabPosition()
		{
			var tomoePos = tomoe.transform.position;
			var ideal = new [] {tomoePos + grabOffset, tomoePos + grabOffset.FlipX()};
			return ideal.WithMinValue(g => Vector3.Distance(g, akechi.transform.position));
		}

		private Vector3 FindThrowPosition()
		{
			var tomoePos = tomoe.transform.position;
			return throwSpots.WithMinValue(t => GetDistanceToIdealThrow(tomoePos, t.position)).position;
		}

		/// <summary>
		/// Scores a spot by how far its distance from Tomoe is from targetThrowDistance. With a
		/// target of 7, spots 5 and 8 away score 2 and 1.
		/// </summary>
		private float GetDistanceToIdealThrow(Vector3 tomoePos, Vector3 throwPos)
		{
			return Mathf.Abs(Vector3.Distance(tomoePos, throwPos) - targetThrowDistance);
		}

		private void OnComplete()
		{
			// endCallback is cleared before invoking, so a callback that starts the event again
			// keeps the new callback it sets.
			var callback = endCallback;
			endCallback = null;
			callback();
		}
	}
}
