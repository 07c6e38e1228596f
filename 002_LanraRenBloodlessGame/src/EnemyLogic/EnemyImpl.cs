/*
 * Runs one enemy at runtime. EnemyImpl tracks its stance progression, target, facing, attack tells
 * and ki-critical window, and forwards hits, counters, stuns, defeat and dialogue moves to
 * whatever state EnemyStateMachine holds at the time. Setup must run before Init, Update or any
 * forwarding method, because it creates the state machine, blackboard, tracked variables and
 * stopwatches they all read. The tracked variables turn per-frame readings such as moving, flip,
 * target and combat into change callbacks, so the side effects fire only on transitions.
 * EnemyStaggerArmorCalculator keeps a "StaggerArmor" stat equal to the stance's base plus a timed
 * bonus, and fires buff triggers when the stat rises above that base.
 */
using DG.Tweening;
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.AI;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using System;
using System.Collections.Generic;
using UnityEngine;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using FMODUnity;
using LanraRen.Blackboards;
using System.Linq;
using Action = System.Action;
using Blackboard = NPBehave.Blackboard;

namespace LanraRen.BloodlessGame.EnemyLogic
{
	public class EnemyImpl : IShover
	{
		public event Action Defeated;
		public event Action KiHitBraced;
		public event Action<EnemyStanceInstance> StanceEntered;
		public event Action<EnemyChainBall> BallChanged;
		public event Action<EnemyEnduranceHitEventContext> TookEnduranceHit;
		public event Action<EnemyCounterHitEventContext> TookCounterHit;

		public Enemy facade { get; private set; }
		public readonly EnemyConfig Configs;
		public readonly EnemyBody Body;
		public CombatManager combatManager { get; private set; }
		private EnemyStateMachine stateMachine;

		public int StanceIndex => stanceIndex;
		public bool WasDefeated { get; private set; }
		public bool IsMoving => isMoving.Value;
		private TrackedVariable<bool> isFlippedVar;
		private TrackedVariable<bool> hasTarget;
		private TrackedVariable<bool> isInCombat;
		private TrackedVariable<bool> isMoving;
		private TrackedVariable<int> radialMoveDirection;
		private float baseScale;
		private Stopwatch aliveTimer;
		private Stopwatch kiCriticalWindow;
		private float critEnd;
		private EnemyStaggerArmorCalculator staggerCalculator;
		private FlagVariable kiCounterEnabled;
		private CooldownTimer staggerArmorHitBonusTimer;
		private bool directionLocked;
		public bool HasPlayerInRange => Body.playerChecker.HasTarget && Body.playerChecker.Target.IsAlive;
		private int stanceIndex;
		private bool initialized;
		private Count invulnerabilityConditions;
		private IStat _regenOnHitVar;

		/// <summary>
		/// Invulnerability is a counter rather than a flag, so each source that calls
		/// AddInvulnerableCondition needs a matching RemoveInvulnerableCondition.
		/// </summary>
		public bool IsInvulnerable => invulnerabilityConditions.IsUp;
		public ICounterableUnit counterableImpl => facade;

		public ICountererUnit Target { get; private set; }
		public ICountererUnit LastValidTarget { get; private set; }
		public ActionQueueActor ActionQueueActor { get; private set; }
		public EnemyChainBall ActiveBall { get; private set; }
		public EnemyStanceInstance CurrentStance { get; private set; }
		public EnemyStanceInstance LastStance { get; private set; }
		/// <summary>
		/// After TriggerDefeated clears CurrentStance, this falls back to the stance that was
		/// active when the enemy was defeated.
		/// </summary>
		public EnemyStanceInstance LatestValidStance => CurrentStance ?? LastStance;
		public NPBehave.Debugger BTdebugger { get; private set; }
		public bool IsAnimationLocked { get; set; }
		public void Stun() => stateMachine.CurrentState.ForceStun();
		public float AliveTime => aliveTimer.ElapsedSeconds;
		public bool DirectionLocked => directionLocked;
		public Blackboard Blackboard { get; private set; }
		public EnemyAIContext AIContext { get; private set; }
		/// <summary>
		/// Every condition must hold: a PlayerCharacter is in the shove area, the current state is
		/// a combat state that allows shoving, shove cancel is enabled in config, the player can be
		/// shoved and is closer than shoveTriggerRange, and the blackboard has no "counter-hit"
		/// flag. A missing blackboard counts as no counter-hit.
		/// </summary>
		public bool HasShoveCondition
		{
			get
			{
				if (!Body.shoveArea.HasTarget) return false;
				var player = Body.shoveArea.Target?.Get<PlayerCharacter>();
				if (player == null) return false;
				if (stateMachine.CurrentState.ShoveDisabled || !stateMachine.CurrentState.IsCombatState || !Configs.shoveCancelEnabled) return false;
				var distance = Vector3.Distance(player.transform.position, Body.transform.position);
				var counterHit = Blackboard?.Get<bool>("counter-hit") ?? false;
				return player.CanBeShoved && distance < Configs.shoveTriggerRange && !counterHit;
			}
		}


		/// <summary>
		/// Turns pathing and colliders on or off together, while SetCollidersActive alone leaves
		/// navigation running.
		/// </summary>
		public void SetBodyActive(bool value)
		{
			Body.agent.enabled = value;
			Body.seeker.enabled = value;
			SetCollidersActive(value);
		}
		public void SetCollidersActive(bool value)
		{
			Body.bodyCollider.enabled = value;
			foreach (var collider in Body.extraColliders)
				collider.enabled = value;
		}

		public bool HasAttackedInStance { get; set; }
		public bool Spawned { get; private set; }
		public int HitsTaken { get; set; }
		public bool IsDoingDialogueMove => stateMachine.CurrentState.IsDoingDialogueMove;
		/// <summary>
		/// Both properties use the countdown started by StartCriticalTimer: IsNearKiCritical holds
		/// while the countdown is still running, and IsVulnerableToKiCritical holds only after it
		/// ends and before critEnd seconds pass.
		/// </summary>
		public bool IsVulnerableToKiCritical => kiCriticalWindow.IsRunning && kiCriticalWindow.CountdownOver && kiCriticalWindow.ElapsedSeconds < critEnd;
		public bool IsNearKiCritical => kiCriticalWindow.IsRunning && !kiCriticalWindow.CountdownOver && kiCriticalWindow.ElapsedSeconds < critEnd;
		public float StaggerArmor => staggerCalculator.StaggerArmor;
		public bool HasRevengeStaggerArmor => staggerCalculator.HasRevengeBonus;
		Transform IShover.transform => Body.transform;

		public bool AttackHitboxesDisabled => stateMachine.CurrentState.AttackHitboxesDisabled;
		public bool IsFlipped => isFlippedVar.Value;

		/// <summary>
		/// The encounter check compares references, so an enemy with no Encounter still accepts a
		/// target whose ActiveEncounter is also null.
		/// </summary>
		public bool IsTargetValid => Target != null && Target.IsAlive && Target.IsEnabled && Target.ActiveEncounter == Encounter;

		public Encounter Encounter { get; private set; }

		public List<IPatrolSpot> PatrolPoints = new List<IPatrolSpot>();
		public int StancesMaxHealth => Configs.AllStances.Sum(s => s.Health);
		/// <summary>
		/// Adds the current stance's remaining health to the full health of every stance after
		/// StanceIndex. For example, stance healths 10, 20 and 30 at StanceIndex 0, with the
		/// current stance down to 4, give 4 + 20 + 30 = 54. After defeat the current stance counts
		/// as 0.
		/// </summary>
		public int StancesCurrentHealth
		{
			get
			{
				var nextStancesHealth = Configs.AllStances.Skip(StanceIndex + 1);
				return (CurrentStance == null ? 0 : CurrentStance.Health) + nextStancesHealth.Sum((s) => s.Health);
			}
		}
		public string CurrentStateDebugName => stateMachine?.CurrentState.DebugName ?? "";
		public bool RoguelikeFadeoutFleeEnabled => MonoSingleton<BloodlessGameStateManager>.Instance.IsRoguelike;

		public EnemyImpl(Enemy facade, EnemyConfig configs, EnemyBody enemyBody)
		{
			this.facade = facade;
			Configs = configs;
			Body = enemyBody;
		}
		/// <summary>
		/// Every forwarding method dereferences stateMachine.CurrentState, and TrackedVariable
		/// fields are only created here, so none of them may be called before Setup.
		/// </summary>
		public void Setup()
		{
			InitializePatrolData();
			Body.animationPlayer.Init();
			InitializeStats();
			Blackboard = new Blackboard(UnityContext.GetClock());
			AIContext = EnemyAIContext.From(this);
			Body.playerChecker.TargetChanged += SetTarget;
			Body.dialogueCharacter.AnimationFinished += OnDialogueAnimationFinished;
			Body.enduranceStamina.StunChanged += OnStunChanged;
			combatManager = MonoSingleton<CombatManager>.Instance;
			ActionQueueActor = Body.gameObject.AddComponent<ActionQueueActor>();
			ActionQueueActor.RegisterActorObject(this);
			stateMachine = new EnemyStateMachine();
			stateMachine.Begin(this);
			BTdebugger = (Debugger)Body.gameObject.AddComponent(typeof(Debugger));

			// An x scale of zero or less means the enemy starts flipped, and baseScale keeps only
			// the magnitude. For example, an x scale of -1.5 gives flipped true and baseScale 1.5,
			// and OnSpriteFlipChange later restores the sign from these.
			var startFace = Body.transform.localScale.x <= 0;
			isFlippedVar = new TrackedVariable<bool>(startFace, OnSpriteFlipChange);
			isMoving = new TrackedVariable<bool>(false, OnIsMovingChanged);
			hasTarget = new TrackedVariable<bool>(false, OnHasTargetChanged);
			isInCombat = new TrackedVariable<bool>(false, OnIsInCombatChanged);
			radialMoveDirection = new TrackedVariable<int>(0, OnMoveDirectionChanged);
			baseScale = Mathf.Abs(Body.transform.localScale.x);
			aliveTimer = Stopwatch.CreateAndStart();

			// The window starts stopped, so both ki-critical properties read false until
			// StartCriticalTimer runs.
			kiCriticalWindow = Stopwatch.CreateStopped(false);
			staggerCalculator = new(this);
			kiCounterEnabled = Body.kiCounterEnabledFlag;
		}

		private void OnIsInCombatChanged(bool a, bool inCombat)
		{
			if (inCombat)
				combatManager.AddToCombat(facade);
			else
				combatManager.RemoveFromCombat(facade);
			// The hasTarget flag depends on combat status as well as on Target, so it is
			// recomputed here.
			RefreshHasTargetVar();
		}

		private void InitializeStats()
		{
		}

		public void OnKiHitBrace()
		{
			KiHitBraced?.Invoke();
		}

		/// <summary>
		/// Setting initialized first tells CleanupGlobalEvents that the player subscription exists.
		/// Spawned must be set by OnSpawnedByEncounter or OnSpawnedByAmbush before this call, or
		/// the state never receives OnSpawnedByEncounter.
		/// </summary>
		public void Init()
		{
			initialized = true;
			GetGlobalEvents();
			SetTarget(Body.playerChecker.Target);
			StartStance(Configs.stance);
			stateMachine.CurrentState.OnEnabled();
			if (Spawned)
				stateMachine.CurrentState.OnSpawnedByEncounter();
		}
		public void OnCleanup()
		{
			CleanupGlobalEvents();
			// Clearing only when a target is set avoids a redundant OnTargetUpdated on the state.
			if (Target != null)
				SetTarget(null);
		}
		public void OnDestroy()
		{
			stateMachine.CurrentState.OnObjectDestroy();
		}
		public void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
		{
			stateMachine.CurrentState.DoDialogueMoveTo(target, callback, speed, flip, animation);
		}

		private void GetGlobalEvents()
		{
			var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
			player.HasControlChanged += OnPlayerHasControlChanged;
		}
		private void CleanupGlobalEvents()
		{
			if (!initialized) return;
			var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
			player.HasControlChanged -= OnPlayerHasControlChanged;
		}

		/// <summary>
		/// Copies the spots of a child PatrolPattern into a new list. Without a pattern, the single
		/// spot is the spawn position with zero pause time.
		/// </summary>
		private void InitializePatrolData()
		{
			var patrolPath = Body.GetComponentInChildren<PatrolPattern>();
			if (patrolPath != null)
			{
				PatrolPoints = new List<IPatrolSpot>(patrolPath.spots);
			}
			else
			{
				PatrolPoints.Add(new SimplePatrolSpot(Body.transform.position));
			}
		}
		public void OnSpawnedByEncounter(Encounter encounter)
		{
			Spawned = true;
			SetEncounter(encounter);
		}
		/// <summary>
		/// An ambush spawn locks onto the player for the configured duration but leaves Encounter
		/// unset.
		/// </summary>
		public void OnSpawnedByAmbush()
		{
			Spawned = true;
			Body.playerChecker.LockToPlayerGlobally(Configs.ambushLockDuration);
		}
		public void SetEncounter(Encounter encounter)
		{
			Encounter = encounter;
		}
		public void LockToPlayerGlobally() => Body.playerChecker.LockToPlayerGlobally();

		public EnemyEnduranceHitEventContext OnEnduranceHit(KiAttackHitbox context) => stateMachine.CurrentState.OnEnduranceHit(context);
		public void TryStagger(int power, float duration) => stateMachine.CurrentState.TryStagger(power, duration);
		public void TryKnockback(int power, Vector2 direction, float distance, float stunDuration, float? speedOverride = null) => stateMachine.CurrentState.TryKnockback(power, direction, distance, stunDuration, speedOverride);

		/// <summary>
		/// A null unit clears Target but leaves LastValidTarget pointing at the previous target.
		/// </summary>
		public void SetTarget(ICountererUnit unit)
		{
			Target = unit;
			if (unit != null)
				LastValidTarget = unit;
			stateMachine.CurrentState.OnTargetUpdated();
			RefreshHasTargetVar();
		}

		private void RefreshHasTargetVar()
		{
			hasTarget.Value = Target != null && isInCombat.Value;
		}
		private void OnHasTargetChanged(bool a, bool newValue)
		{
			if (newValue)
				Body.hasTargetVariable.Raise();
			else
				Body.hasTargetVariable.Lower();
		}

		/// <summary>
		/// The state updates first, and then the movement trackers read the seeker. The squared
		/// threshold of 0.01 is a speed of 0.1. Mathf.Sign returns 1 for zero, so zero radial
		/// velocity reads as direction 1.
		/// </summary>
		public void Update()
		{
			stateMachine.CurrentState.Update();
			isMoving.Value = Body.seeker.Velocity.sqrMagnitude > 0.01f;
			radialMoveDirection.Value = (int)Mathf.Sign(Body.seeker.RadialVelocity);
			staggerCalculator.Update();
			if (!DirectionLocked)
				UpdateFlip();
		}
		/// <summary>
		/// Both lock methods call UpdateFlip first, so facing matches the current look direction at
		/// the moment the lock changes.
		/// </summary>
		public void DisableDirectionLock()
		{
			UpdateFlip();
			directionLocked = false;
		}
		public void LockToCurrentDirection()
		{
			UpdateFlip();
			directionLocked = true;
		}
		public void LockCustomDirection(Vector2 direction)
		{
			// An x of exactly zero faces right, since only a negative x flips the enemy.
			isFlippedVar.Value = direction.x < 0;
			directionLocked = true;
		}
		public void SetIsInCombat(bool value) => isInCombat.Value = value;
		public void SetImpactDirection(Vector2 direction)
		{
			// The rotation maps Vector2.left onto the direction, so a leftward direction leaves
			// the impacts unrotated.
			Body.impacts.rotation = Quaternion.FromToRotation(Vector2.left, direction);
		}

		public void SetActiveBall(EnemyChainBall enemyChainBall)
		{
			ActiveBall = enemyChainBall;
			BallChanged?.Invoke(ActiveBall);
		}

		public void SpawnDisarmParticles(bool isCritical, Vector3? positionOverride = null, bool useLastStance = true)
		{
			// The default reads LastStance because, after a disarm advances the stance or defeat
			// clears it, the stance that was disarmed is the previous one.
			var stance = useLastStance ? LastStance : CurrentStance;
			var prefab = isCritical ? stance.PerfectDisarmParticlePrefab : stance.DisarmParticlePrefab;
			if (prefab == null)
				return;
			var syncFlip = stance.DisarmParticlesMatchFlip;
			for (int i = 0; i < stance.asset.disarmParticleCount; i++)
			{
				var part = UnityEngine.Object.Instantiate(prefab, positionOverride ?? Body.transform.position, Quaternion.identity);
				if (isFlippedVar.Value && syncFlip)
					part.transform.localScale = part.transform.localScale.FlipX();
			}
		}

		public void ShowTell(float prepTime, bool isHeavy, bool kiCriticalEnabled = false, float? kiCriticalWindowOverride = null)
		{
			var ps = Body.tellParameters.ps;
			var mainModule = ps.main;
			// The particle lifetime equals the prep time, so the tell lasts exactly as long as the
			// wind-up. The ki gradient is used only when it is requested and the ki counter flag
			// is up.
			mainModule.startLifetime = prepTime;
			var colorModule = ps.colorOverLifetime;
			colorModule.enabled = true;
			if (kiCriticalEnabled && kiCounterEnabled.IsUp)
				colorModule.color = new ParticleSystem.MinMaxGradient(Body.tellParameters.GetGradient(isHeavy, kiCriticalWindowOverride ?? Body.kiCriticalWindow));
			else
				colorModule.color = new ParticleSystem.MinMaxGradient(Body.tellParameters.GetColor(isHeavy));
			ps.Play();
			// Heavy tells always play the red sound, while light tells play the white sound only
			// if one is assigned.
			if (isHeavy)
				Body.tellParameters.redSfx.Play();
			else if (Body.tellParameters.whiteSfx != null)
				Body.tellParameters.whiteSfx.Play();
		}

		/// <summary>
		/// Example: with prepDuration 1.0 and normalized start 0.3, the countdown is 0.3 and
		/// critEnd is 0.7. The stopwatch reads 0 when the countdown ends, so the window stays open
		/// for critEnd more seconds and closes at the end of the prep.
		/// </summary>
		public void StartCriticalTimer(float prepDuration, float? normalizedCritStart)
		{
			// When the ki counter is disabled the window is never started, so
			// IsVulnerableToKiCritical stays false.
			if (!kiCounterEnabled.IsUp)
				return;
			var critStart = prepDuration * (normalizedCritStart ?? Body.kiCriticalWindow);
			critEnd = prepDuration - critStart;
			kiCriticalWindow.StartCountdown(critStart);
			var ps = Body.tellParameters.critPS;
			var mainModule = ps.main;
			mainModule.startDelay = critStart;
			// The crit particle appears when the countdown ends and lives 1.25 times the window,
			// so the doc comment's example gives 0.875 seconds.
			mainModule.startLifetime = critEnd * 5 / 4;
			ps.Play();
		}
		public void DisableCritical() => kiCriticalWindow.ClearAndStop();
		public void OnAttackCanceled()
		{
			CancelPrepEffects();
		}
		/// <summary>
		/// Clear removes particles already emitted, so a canceled tell vanishes at once instead of
		/// fading out.
		/// </summary>
		public void CancelPrepEffects()
		{
			var ps = Body.tellParameters.ps;
			ps.Stop();
			ps.Clear();
			var crit = Body.tellParameters.critPS;
			crit.Stop();
			crit.Clear();
		}
		public void UpdateFlip()
		{
			// A look direction with zero x keeps the previous facing.
			if (Body.seeker.LookDirection.x != 0)
			{
				isFlippedVar.Value = Body.seeker.LookDirection.x < 0;
			}
			// The pitch is the arcsine of the normalized y, from -90 to 90 degrees. For example, a
			// direction of (1,1) gives 45 degrees, and a zero direction normalizes to zero and
			// gives 0.
			var dir = Body.seeker.LookDirection.normalized;
			var rotAngleY = Mathf.Asin(dir.y) * Mathf.Rad2Deg;
			if (rotAngleY > 180) rotAngleY -= 360;
			if (rotAngleY == float.NaN) rotAngleY = 0;
			Body.baseRotationPivot.rotationTarget = rotAngleY;
		}

		private void OnStunChanged(bool stunned)
		{
			stateMachine.CurrentState.OnStunChanged(stunned);
		}
		private void OnPlayerHasControlChanged(bool hasControl)
		{
			stateMachine.CurrentState.OnPlayerHasControlChanged(hasControl);
		}

		public void OnActionFinished()
		{
			stateMachine.CurrentState.OnCombatActionFinished();
		}
		private void OnDialogueAnimationFinished()
		{
			stateMachine.CurrentState.OnDialogueAnimationFinished();
		}
		public void Defeat()
		{
			stateMachine.CurrentState.Defeat();
		}
		/// <summary>
		/// The state builds the counter context before the body callbacks fire: either the perfect
		/// or the normal callback fires, and anyCounter always fires.
		/// </summary>
		public CounterContext OnCounteredBy(ICountererUnit target, bool isCriticalFrame)
		{
			var context = stateMachine.CurrentState.OnCounteredBy(target, isCriticalFrame);
			FireCounterStartCallbacks(isCriticalFrame);
			return context;
		}
		private void FireCounterStartCallbacks(bool isCriticalFrame)
		{
			if (isCriticalFrame)
				Body.callbacks.perfectCounter.Invoke();
			else
				Body.callbacks.normalCounter.Invoke();
			Body.callbacks.anyCounter.Invoke();
		}

		public void FireHitEvent(EnemyEnduranceHitEventContext eventContext) => TookEnduranceHit.Invoke(eventContext);
		public void FireCounterEvent(EnemyCounterHitEventContext eventContext) => TookCounterHit.Invoke(eventContext);

		public void OnHit(ICountererUnit target)
		{
			stateMachine.CurrentState.OnAttackHit(target);
			Body.callbacks.hitUnit.Invoke();
			PerformOnHitStaminaHeal();
		}

		/// <summary>
		/// The CurrentStance check also covers _regenOnHitVar, which is only assigned when a stance
		/// starts. The heal is the stance amount times the global multiplier, so 10 × 1.5 recovers
		/// 15.
		/// </summary>
		private void PerformOnHitStaminaHeal()
		{
			if (CurrentStance == null || Body.enduranceStamina.IsStunned)
				return;
			if (CurrentStance.asset.onHitEnduranceHeal > 0)
				Body.enduranceStamina.Recover(CurrentStance.asset.onHitEnduranceHeal * _regenOnHitVar.Value);
		}

		private void OnIsMovingChanged(bool previousValue, bool newValue)
		{
			stateMachine.CurrentState.OnMoveStateChanged();
		}
		private void OnMoveDirectionChanged(int previousValue, int newValue)
		{
			stateMachine.CurrentState.OnMoveStateChanged();
		}

		/// <summary>
		/// Only the sign of the x scale changes, with the magnitude taken from baseScale. Every
		/// transform in ignoreFlip has Flip called on each change.
		/// </summary>
		private void OnSpriteFlipChange(bool a, bool shouldFlip)
		{
			var newScale = Body.transform.localScale;
			newScale.x = shouldFlip ? -baseScale : baseScale;
			Body.transform.localScale = newScale;
			foreach (var t in Body.ignoreFlip)
				t.Flip();
		}
		/// <summary>
		/// The stance moves to LastStance before CurrentStance is cleared, so LatestValidStance and
		/// SpawnDisarmParticles still find it after defeat.
		/// </summary>
		public void TriggerDefeated()
		{
			WasDefeated = true;
			LastStance = CurrentStance;
			LastStance?.OnStanceLeft();
			CurrentStance = null;
			Defeated?.Invoke();
			Body.callbacks.defeated?.Invoke();
		}
		public void OnStaggerEnd() => staggerCalculator.OnStaggerEnd();
		public void RegisterPlayerHitForBlackboard()
		{
			Blackboard.Set("attack-has-hit", true);
		}
		public void TryShove()
		{
			Target.Get<ICountererUnit>().OnShovedBy(this, Configs.shoveKnockback);
		}
		/// <summary>
		/// stanceIndex counts the extra stances already started. With two extra stances, successive
		/// calls return true, true and then false, leaving StanceIndex at 2.
		/// </summary>
		public bool TryAdvanceStance()
		{
			if (stanceIndex < Configs.extraStances.Length)
			{
				StartStance(Configs.extraStances[stanceIndex]);
				stanceIndex++;
				return true;
			}
			return false;
		}
		/// <summary>
		/// The previous stance is left before the new one is built. Stamina is then reconfigured
		/// and refilled from the asset, with regeneration scaled by the global multiplier.
		/// StanceEntered fires last, so listeners see a fully configured stance.
		/// </summary>
		private void StartStance(EnemyStanceAsset stanceAsset)
		{
			LastStance = CurrentStance;
			LastStance?.OnStanceLeft();
			CurrentStance = stanceAsset.BuildStance(this);
			HasAttackedInStance = false;
			_regenOnHitVar = MonoSingleton<BloodlessGlobalGameParameters>.Instance.GetStat("EnemyRegenOnHitMultiplier");
			Body.enduranceStamina.SetMax(stanceAsset.enduranceStamina);
			Body.enduranceStamina.fillPerSecond = stanceAsset.enduranceStaminaRegen * MonoSingleton<BloodlessGlobalGameParameters>.Instance.GetStat("EnemyRegenMultiplier").Value;
			Body.enduranceStamina.fillCooldownAfterSpend = stanceAsset.enduranceStaminaHoldTime;
			Body.enduranceStamina.stunTime = stanceAsset.stunTime;
			Body.enduranceStamina.RecoverToMax();
			foreach (var trigger in stanceAsset.startTriggers)
				Body.IdTriggerContext.FireTrigger(trigger);
			staggerCalculator.OnStanceChange(LastStance, CurrentStance);
			StanceEntered?.Invoke(CurrentStance);
		}

		public void AddInvulnerableCondition()
		{
			invulnerabilityConditions.CountUp();
		}
		public void RemoveInvulnerableCondition()
		{
			invulnerabilityConditions.CountDown();
		}
	}

	public class EnemyStaggerArmorCalculator
	{
		private EnemyImpl owner;
		private CooldownTimer revengeBonusTimer;
		private TrackedVariable<bool> revengeBonusRefresh;
		private IStat staggerStat;
		private TrackedVariable<bool> isArmorIncreased;

		private const string staggerBuffUpId = "stagger-buff-up";
		private const string staggerBuffDownId = "stagger-buff-down";

		/// <summary>
		/// StaggerArmor truncates toward zero, so a stat of 2.7 reads as 2, and
		/// IntendedStaggerArmor keeps the fraction.
		/// </summary>
		public int StaggerArmor => (int)staggerStat.Value;
		public float IntendedStaggerArmor => staggerStat.Value;
		public bool HasRevengeBonus => revengeBonusRefresh.Value;

		public EnemyStaggerArmorCalculator(EnemyImpl owner)
		{
			this.owner = owner;
			// The revenge bonus timer uses the body's bonus duration and is restarted by
			// OnStaggerEnd.
			revengeBonusTimer = new(owner.Body.staggerArmorBonusDuration);
			revengeBonusRefresh = new(false, OnRevengeBonusActiveChanged);
			staggerStat = owner.Body.statsHolder.CreateStat("StaggerArmor", 0f);
			isArmorIncreased = new(false, OnStaggerChanged);
		}
		private void OnStaggerChanged(bool previousValue, bool newValue)
		{
			if (newValue)
				owner.Body.IdTriggerContext.FireTrigger(staggerBuffUpId);
			else
				owner.Body.IdTriggerContext.FireTrigger(staggerBuffDownId);
		}
		private void OnRevengeBonusActiveChanged(bool previousValue, bool newValue)
		{
			if (newValue)
				owner.Body.statsHolder.AddModifier("StaggerArmor", revengeBonusTimer, StatModifier.Additive(owner.Body.staggerArmorHitBonus));
			else
				owner.Body.statsHolder.RemoveModifier("StaggerArmor", revengeBonusTimer);
		}
		/// <summary>
		/// revengeBonusRefresh mirrors the timer, so the additive modifier is added when the timer
		/// starts and removed within a frame of it expiring. For example, a stance armor of 3 plus
		/// a bonus of 2 gives a stat of 5, which fires the buff-up trigger. Defeat forces the
		/// buff-down trigger.
		/// </summary>
		public void Update()
		{
			revengeBonusRefresh.Value = revengeBonusTimer.IsRunning;
			isArmorIncreased.Value = !owner.WasDefeated && staggerStat.Value > (owner.CurrentStance?.StaggerArmor ?? 0f);
		}
		public void OnStaggerEnd()
		{
			revengeBonusTimer.Begin();
		}
		/// <summary>
		/// Modifiers are keyed by the stance instance, so the previous stance's armor is removed
		/// before the current one is added. The current stance must not be null.
		/// </summary>
		public void OnStanceChange(EnemyStanceInstance prev, EnemyStanceInstance current)
		{
			var holder = owner.Body.statsHolder;
			if (prev != null)
				holder.RemoveModifier("StaggerArmor", prev);
			holder.AddModifier("StaggerArmor", current, StatModifier.Additive(current.StaggerArmor));
		}
	}
}
