/*
 * Tracks counterer units in contact and treats the first one as the current target, raising
 * TargetChanged whenever that changes. Whether any target exists is tracked separately. An
 * optional trigger collider uses this to widen to onRange while engaged and shrink to offRange
 * when idle, so targets are lost farther away than they are found. The global lock adds the
 * scene's player as a target regardless of range, with an optional timed removal.
 */
using System;
using System.Linq;
using DG.Tweening;
using JammerTools.Common;
using NPBehave;
using LanraRen.Basics.Utils;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Interactables;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;
using Wait = JammerTools.Common.Wait;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class PlayerChecker : ObjectCheck<ICountererUnit> {
		public float offRange = 6.5f;
		public float onRange = 12;

		public UnityEvent OnFoundAny;

		public CircleCollider2D dynamicCollider; //optional

		public event Action<ICountererUnit> TargetChanged;
		public ICountererUnit Target { get; private set; }
		public bool HasTarget => InTouch.Any();

		TrackedVariable<bool> hasTargetCheck;

		bool _hasDynamicCollider => dynamicCollider != null;

		public override void OnAwake() {
			// Starts at false so that the first target found counts as a change.
			hasTargetCheck = new TrackedVariable<bool>(false, OnHasTargetChanged);
		}

		protected override void OnTriggered(ICountererUnit obj) {
			OnFoundAny.Invoke();
			CheckTargetUpdate();
		}

		protected override void OnExit(ICountererUnit target) {
			CheckTargetUpdate();
		}

		public void LockToPlayerGlobally() {
			var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
			AddGlobalTarget(player);
		}

		public void LockToPlayerGlobally(float duration) {
			var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
			AddGlobalTarget(player);
			Wait.ForSecondsThenDo(duration, RemovePlayerGlobalLock, this);
		}

		public void RemovePlayerGlobalLock() {
			var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
			RemoveGlobalTarget(player);
		}

		void CheckTargetUpdate() {
			// FirstOrDefault gives null once nothing is in contact, so losing every unit also
			// raises TargetChanged.
			if (InTouch.FirstOrDefault() != Target) {
				Target = InTouch.FirstOrDefault();
				TargetChanged?.Invoke(Target);
			}
			hasTargetCheck.Value = HasTarget;
		}

		void OnHasTargetChanged(bool previous, bool value) {
			// With the default values, the radius is 12 while a target is held and 6.5 after it is
			// lost.
			if (dynamicCollider != null)
				dynamicCollider.radius = value ? onRange : offRange;
		}

	}
}
