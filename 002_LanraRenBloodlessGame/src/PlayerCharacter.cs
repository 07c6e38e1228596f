/*
 * Scene component for the player that wraps a PlayerController holding the player logic. On awake
 * it builds the controller from the shared input, its PlayerBody and configs, then initialises it.
 * Update, FixedUpdate and OnDestroy forward to the controller's Update, FixedUpdate and Cleanup.
 * Most properties, animation-keyframe callbacks and event accessors delegate to the controller.
 * The combat and dialogue interfaces are implemented explicitly on top of the same controller
 * calls.
 */
using System;
using JetBrains.Annotations;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Basics;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using LanraRen.Common.Utils;
using LanraRen.SteamIntegration;
using UnityEngine;
using LanraRen.GameStructure;
using UnityEngine.InputSystem;
using DG.Tweening;

namespace LanraRen.BloodlessGame
{
	[RequireComponent(typeof(PlayerBody))]
	public class PlayerCharacter : SceneComponent, ICountererUnit, IDialogueMover, IPinger
	{
		[SerializeField]
		private PlayerConfigs configs;

		[SerializeField]
		private Health health;

		private BloodlessInput input;

		/// <summary>
		/// These debug names fall back to the text "null" before the controller exists.
		/// </summary>
		public string ActionState => impl?.DebugActionStateName ?? "null";
		public string ControlState => impl?.DebugControlStateName ?? "null";

		public event Action<IPinger> pinged;

		public PlayerBody body { get; private set; }
		public PlayerController impl { get; private set; }

		/// <summary>
		/// These properties read impl without a null check, so they need OnAwake to have built the
		/// controller first.
		/// </summary>
		public bool IsCounterActive => impl.IsCounterActive;
		public bool IsBlockActive => impl.IsBlockActive;
		public bool IsAlive => health.IsAlive;
		public Health Health => health;
		public float TimeSinceLastMiss => impl.TimeSinceLastMiss;
		public bool CanBeShoved => impl.CanBeShoved;
		public bool IsShoved => impl.IsShoved;
		public bool IsKnockedBack => impl.IsKnockedBack;
		public bool HasControl => impl.HasControl;
		public Encounter ActiveEncounter
		{
			get => impl.ActiveEncounter;
			set => impl.ActiveEncounter = value;
		}
		public Vector2 DashDirection => impl.DashDirection;

		/// <summary>
		/// External systems add and remove control-disabling conditions through these two calls to
		/// the controller.
		/// </summary>
		public void AddDisableControlCondition()
		{
			impl.AddExternalDisableControlCondition();
		}

		public void RemoveDisableControlCondition()
		{
			impl.RemoveExternalDisableControlCondition();
		}

		public void OnTouchedScenePortal(ScenePortal scenePortal)
		{
			impl.OnTouchedScenePortal(scenePortal);
		}

		/// <summary>
		/// The dash animation keyframe reaches the controller as its counter keyframe.
		/// </summary>
		public void OnDashKeyframe()
		{
			impl.OnCounterKeyframe();
		}

		public void OnShootKeyframe()
		{
			impl.OnShootKeyframe();
		}

		public void OnDeathAnimationOver()
		{
			impl.OnDeathAnimationOver();
		}
		
		public void OnShovedBy(EnemyImpl enemy, KnockbackPreset knockbackPreset)
		{
			impl.OnShovedBy(enemy, knockbackPreset);
		}

		public void OnEnduranceHit(EnemyEnduranceHitEventContext hitContext)
		{
			impl.OnEnduranceHit(hitContext);
		}

		public void TryReceiveComboInput(ComboInput current)
		{
			impl.TryReceiveComboInput(current);
		}


		public void OnDirectInput(InputAction.CallbackContext obj)
		{
			impl.OnDirectInput(obj);
		}
		
		/// <summary>
		/// These accessors subscribe directly on the controller, so listeners must subscribe after
		/// OnAwake, as PlayerHasControlTrigger does in Start.
		/// </summary>
		public event Action<bool> HasControlChanged
		{
			add => impl.HasControlChanged += value;
			remove => impl.HasControlChanged -= value;
		}

		public event Action<Encounter> EncounterChanged
		{
			add => impl.EncounterChanged += value;
			remove => impl.EncounterChanged -= value;
		}

		public event Action Died
		{
			add => impl.Died += value;
			remove => impl.Died -= value;
		}

		public event Action DeathShown
		{
			add => impl.DeathShown += value;
			remove => impl.DeathShown -= value;
		}

		/// <summary>
		/// Needs the BloodlessInputManager singleton and its input to exist; Init runs only after
		/// the controller is constructed.
		/// </summary>
		protected override void OnAwake()
		{
			input = MonoSingleton<BloodlessInputManager>.Instance.Input;

			body = GetComponent<PlayerBody>();
			impl = new PlayerController(this, body, configs, input);
			impl.Init();
		}

		private void OnDestroy()
		{
			impl.Cleanup();
		}

		private void Update()
		{
			impl.Update();
		}

		private void FixedUpdate()
		{
			impl.FixedUpdate();
		}

		
		/// <summary>
		/// Block and counter flags map onto the controller's block and counter states.
		/// </summary>
		bool ICountererUnit.HasBlock => IsBlockActive;

		bool ICountererUnit.HasCounter => IsCounterActive;

		bool ICountererUnit.HasCounterTag(string tag) => impl.HasCounterTag(tag);

		bool ICountererUnit.IsInvulnerable => impl.IsInvulnerable;

		Transform ICountererUnit.transform => transform;

		GameObject ICountererUnit.gameObject => gameObject;

		/// <summary>
		/// The dash direction serves as the unit's direction for counter checks.
		/// </summary>
		Vector3 ICountererUnit.direction => impl.DashDirection;

		bool IDialogueMover.IsMoving => impl.IsDialogueMoving;
		bool ICountererUnit.IsEnabled => impl.IsEnabled;
		/// <summary>
		/// The critical flag is the controller's perfect-disarm flag.
		/// </summary>
		bool ICountererUnit.IsCriticalEnabled => impl.IsPerfectDisarmEnabled;

		void ICountererUnit.OnHitCounter(CounterContext result) 
			=> impl.OnCountered(result);

		void ICountererUnit.OnShovedBy(IShover shover, KnockbackPreset knockback) 
			=> impl.OnShovedBy(shover, knockback);

		void ICountererUnit.OnHitBy(CounterableHitbox hitbox, ICounterableUnit unit, bool tookDamage) 
			=> impl.OnHitBy(hitbox, unit, tookDamage);
		
		void ICountererUnit.OnBlocked(CounterableHitbox counterableHitbox, ICounterableUnit unit) 
			=> impl.OnBlocked(counterableHitbox, unit);

		/// <summary>
		/// Component lookup on this GameObject.
		/// </summary>
		T ICountererUnit.Get<T>() => GetComponent<T>();

		public void MoveTo(Vector3 target, Action<bool> callback, float? speed = null, bool flip = false, string animation = null)
			=> impl.MoveTo(target, callback, speed, flip, animation);

		/// <summary>
		/// Raises pinged with this player as the sender.
		/// </summary>
		public void FireHitboxPing()
		{
			pinged?.Invoke(this);
		}
		
		void IDialogueMover.WarpTo(Vector3 position, bool applyZ)
		{
			// Without applyZ the Z of the target is ignored and a gap over 0.1 only logs a
			// warning; e.g. warping to (3, 2, 5) from Z 0 with applyZ false lands at (3, 2, 0).
			if (!applyZ && Math.Abs(position.z - transform.position.z) > 0.1f)
			{
				TalsaVikDebugging.LogWarning("Did you intend to warp Tomoe's Z Position?", gameObject);
			}
			transform.position = position.WithZ(applyZ ? position.z : transform.position.z);
		}
		
		void IDialogueMover.LookAtDirection(Vector3 direction)
		{
			// Updates the body flip right away so the new facing shows at once.
			body.LookVector = direction;
			body.UpdateBodyFlip();
		}
	}
}
