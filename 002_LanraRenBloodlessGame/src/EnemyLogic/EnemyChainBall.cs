/*
 * A ball on a chain that an enemy throws at the player. Init binds it to its owner's pivot and
 * registers it as the owner's active ball. ThrowTo sends it along an arc with tweens, while
 * SpinThrow makes it orbit the pivot through the Spinner. PullToPivot brings it back in whichever
 * mode was last used. A counter records an impact direction that later pulls bounce along, and
 * passes the hit on to the owner. Break and the cancel pullback both destroy the object, and
 * destruction clears the owner's active ball.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using UnityEngine.Events;
using Timer = JammerTools.Common.Timer;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class EnemyChainBall : MonoBehaviour, ICounterableUnit {
		enum ThrowMode {
			Regular, Spin
		}
		
		public string pivotID = "hand";
		public SpriteChain chain;
		public DashDistanceCollider chainCollider;
		public Spinner spinner;
		public UnityEvent spinEvent;
		public UnityEvent throwEvent;
		public UnityEvent anyThrowFinishedEvent;
		public UnityEvent regularThrowFinishedEvent;
		public UnityEvent spinThrowFinishedEvent;
		
		public UnityEvent pullEvent;
		public UnityEvent cancelEvent;
		public UnityEvent destroyedEvent;
		
		public float cancelPullbackTime = 0.5f;
		public float impactTime = .25f;
		public float impactPower = 2;

		public bool faceTarget = false;
		public float throwHeight = 1;
		public Vector3 lookVector = new Vector3(1, 0, 0);

		/// <summary>
		/// Chooses which return path PullToPivot takes; SpinThrow sets it and StopSpin resets it.
		/// </summary>
		ThrowMode throwMode = ThrowMode.Regular;
		
		CounterableHitbox hitbox;
		EnemyImpl owner;
		Transform pivot;
		ICounterableUnit counterableOwner;
		Coroutine pullCoroutine;
		
		/// <summary>
		/// Set by a counter hit; while it is zero, the pull coroutine adds no impact bounce.
		/// </summary>
		Vector3 impactDirection;
		public event Action<CounterableHitbox.Action> hitboxParametersChanged;
		public Transform Transform => transform;
		public CounterableHitbox.Action hitboxParameters => hitbox.actions;
		
		bool disabled;
		Vector3 throwDirection;

		bool ICounterableUnit.IsProjectile => false;
		bool ICounterableUnit.AttacksDisabled => disabled;

		void Awake() {
			hitbox = GetComponent<CounterableHitbox>();
			spinner.enabled = false;
		}

		/// <summary>
		/// Relies on Init having run, because owner is only assigned there.
		/// </summary>
		void OnDestroy() {
			owner.SetActiveBall(null);
			destroyedEvent?.Invoke();
		}

		public void Init(EnemyImpl owner) {
			this.owner = owner;
			owner.SetActiveBall(this);
			pivot = owner.Body.GetPivot(pivotID);
			counterableOwner = owner.counterableImpl;
			chain.target = pivot;
			if (chainCollider != null)
				chainCollider.firstPosOverride = pivot;
		}

		public void ThrowTo(Vector3 target, float speed, Action finished) {
			throwEvent.Invoke();
			// Puts the target at the ball's own z so that direction and travel time are measured
			// in the plane only.
			target.z = transform.position.z;
			var dir = target-transform.position;
			throwDirection = dir.normalized;
			// Travel time is distance over speed. For example, 6 units at speed 12 take 0.5 s,
			// split into a 0.25 s rise and a 0.25 s fall.
			var time = dir.magnitude / speed;
			if (faceTarget) {
				transform.rotation = Quaternion.FromToRotation(lookVector, throwDirection);
			}
			var seq = DOTween.Sequence();
			seq.Append(transform.DOBlendableMoveBy(Vector3.up * throwHeight, time/2, false).SetEase(Ease.OutSine));
			seq.Append(transform.DOBlendableMoveBy(Vector3.down * throwHeight, time/2, false).SetEase(Ease.InSine));
			seq.SetEase(Ease.Linear);
			// The planar move is a separate blendable tween running beside the vertical sequence,
			// so both offsets add together each frame.
			transform.DOBlendableMoveBy(dir, time, false);
			// Completion is tied to the vertical sequence, whose total length equals the planar
			// move's duration.
			seq.SetEase(Ease.Linear).OnComplete(() => {
				finished();
				anyThrowFinishedEvent.Invoke();
				regularThrowFinishedEvent.Invoke();
			});
		}
		
		public void SpinThrow(Vector2 range, float period, float throwTime, AnimationCurve curve, Action finished) {
			throwMode = ThrowMode.Spin;
			spinner.enabled = true;
			spinner.period  = period;
			spinner.range   = range;
			spinner.StartSpin(pivot);

			throwEvent.Invoke();
			spinEvent.Invoke();
			// Starts collapsed onto the pivot and widens to the full orbit over throwTime.
			spinner.radialT = 0;
			spinner.DoRadialT(1, throwTime)
			       .SetEase(curve)
			       .OnComplete(() => {
				       finished();
				       anyThrowFinishedEvent.Invoke();
				       spinThrowFinishedEvent.Invoke();
			       });
		}

		public void StopSpin() {
			throwMode = ThrowMode.Regular;
			spinner.enabled = false;
		}

		public void PullToPivot(float time, Action finished)
		{
			if (throwMode == ThrowMode.Spin) {
				PullWithSpin(time, finished);
				return;
			}
			pullEvent.Invoke();
			pullCoroutine = StartCoroutine(RegularPullToPivotCoroutine(time, finished));
		}

		void PullWithSpin(float time, Action finished) {
			pullEvent.Invoke();
			// Only shrinks the orbit radius to zero; the spinner keeps running until StopSpin is
			// called.
			spinner.DoRadialT(0, time)
			       .SetEase(Ease.Linear)
			       .OnComplete(finished.Invoke);
		}
		
		IEnumerator RegularPullToPivotCoroutine(float duration, Action callback)
		{
			var timer = Timer.CreateAndStart();
			var start = transform.position;
			while (true)
			{
				// progress controls the return over duration, while progress2 controls the short
				// impact bounce over impactTime.
				float progress = Mathf.Min(timer.ElapsedSeconds / duration, 1);
				float progress2 = Mathf.Min(timer.ElapsedSeconds / impactTime, 1);
				// A triangle peaking at progress2 = 0.5, passed through sine: 0 at both ends and
				// about 0.84 (sin 1) at the peak.
				float impactCurveValue = Mathf.Sin((1-Mathf.Abs((progress2 - 0.5f) * 2)));
				if (impactDirection.magnitude == 0) {
					impactCurveValue = 0;
				}
				
				// The pivot position is read again every frame, so the ball follows a moving hand.
				var movementVector = Vector3.Lerp(start, pivot.position, progress) - start;
				var impactVector = impactDirection * impactPower * impactCurveValue;
				// The curve value weights the impact offset against the pull path. Once impactTime
				// has passed, the value is back to 0 and only the pull path moves the ball.
				transform.position = start + movementVector * (1-impactCurveValue) + impactVector * impactCurveValue;
				if (progress == 1) {
					break;
				}

				yield return null;
			}
			callback();
		}

		/// <summary>
		/// Cancelling first stops the hitbox and any pulls before the chain spawns its break pieces
		/// and the ball is destroyed.
		/// </summary>
		public void Break() {
			OnCancel();

			chain.Break();
			Destroy(gameObject);
		}

		public void DoCancelPullback() {
			StopSpin();
			OnCancel();
			// Returns to the pivot over cancelPullbackTime, then destroys the ball.
			pullCoroutine = StartCoroutine(RegularPullToPivotCoroutine(cancelPullbackTime, OnCancelPullBack));
		}

		void OnCancel() {
			// This must run before canceled is set, because SetParameters ignores every call once
			// canceled is true.
			SetParameters(CounterableHitbox.Action.NoAction, false);
			canceled = true;
			hitbox.enabled = false;
			cancelEvent.Invoke();
			CancelActivePulls();
		}
		
		void OnCancelPullBack() {
			Destroy(gameObject);
		}

		void CancelActivePulls() {
			if (pullCoroutine != null)
				StopCoroutine(pullCoroutine);
			if (throwMode == ThrowMode.Spin) {
				StopSpin();
			}
		}
		
		bool canceled;

		public void SetParameters(CounterableHitbox.Action parameters, bool? isOnCriticalFrame = null)
		{
			if (canceled)
				return;
			hitbox.actions = parameters;
			// A null flag keeps the current critical-frame state.
			hitbox.isOnCriticalFrame = isOnCriticalFrame ?? hitbox.isOnCriticalFrame;
			hitboxParametersChanged(parameters);
		}

		public CounterContext OnCounterHitBy(ICountererUnit target, bool isCriticalFrame) {
			var impactDir = target.direction;
			// A counterer with no direction falls back to pushing the ball straight away from that
			// counterer.
			if (impactDir.magnitude == 0) {
				impactDir = (transform.position - target.transform.position).normalized;
			}
			impactDirection = impactDir;
			disabled = true;
			// The running pull is stopped; a pull started afterwards will include the bounce away
			// from the counterer.
			CancelActivePulls();
			
			// The counter result comes from the owning enemy's counterable implementation.
			return counterableOwner.OnCounterHitBy(target, isCriticalFrame);
		}

		public void OnHit(ICountererUnit target) {
			counterableOwner.OnHit(target);
		}

		Vector3 ICounterableUnit.GetDirectionTo(Vector3 target) {
			// Once a regular throw has set a direction, that direction is returned whatever the
			// target is.
			if (throwDirection != Vector3.zero) {
				return throwDirection;
			}
			return target - transform.position;
		}

		EnemyImpl ICounterableUnit.FindEnemy() {
			return owner;
		}
	}
}
