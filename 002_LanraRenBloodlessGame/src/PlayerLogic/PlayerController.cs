/*
 * Coordinates the player character by passing input, animation keyframes, hits, counters and scene
 * or dialogue callbacks to the current state of an action state machine or a control state
 * machine, and by answering state queries from those same states. The constructor creates both
 * machines and takes initial control from whether the character is active and enabled. Init must
 * run after it: Init starts the machines, fetches the singletons, subscribes to manager events,
 * builds the actions controller and the stats refresher, and restores health and energy carried
 * over through the blackboard. External disable conditions are counted, so several lockers can
 * hold control off at once. Cleanup undoes the subscriptions.
 */
using System;
using System.Linq;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Movement;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using LanraRen.TimeManipulation;
using UnityEngine.InputSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic {
    public class PlayerController {

        /// <summary>
        /// Raised by FireDeathAnimationOverEvent, while Died is raised by FireDeathEvent, so
        /// listeners can tell the moment of death apart from the end of its animation.
        /// </summary>
        public event Action DeathShown;
        public event Action Died;
        public event Action<CounterContext> CounterFinished;
        public event Action<bool> HasControlChanged;

        public event Action<Encounter> EncounterChanged;

        public LanraRen.BloodlessGame.PlayerCharacter Player { get; private set; }
        public PlayerBody Body { get; }
        public PlayerConfigs Configs { get; }
        public BloodlessInput.IngameActions Input { get; }
        public PlayerOverridePreset OverridePreset { get; private set; }

        public Vector2 DirectionInput => Input.Move.ReadValue<Vector2>();

        public bool IsCounterActive => currentActionState.IsCounterActive;

        public bool HasCounterTag(string tag) {
            return actionStateMachine.CurrentState.HasCounterTag(tag);
        }

        public bool IsBlockActive => currentActionState.IsBlockActive;

        /// <summary>
        /// A shove is possible only while a counter is active and the shoveTimer countdown has run
        /// out.
        /// </summary>
        public bool CanBeShoved => shoveTimer.CoutdownOver && IsCounterActive;

        public Vector2 DashDirection => actionStateMachine.CurrentState.DashDirection;

        /// <summary>
        /// Without an active tea wardrobe slot this is false rather than null.
        /// </summary>
        public bool CanUseItem => gameStateManager.TeaWardrobe.ActiveSlot?.CanUseOn(this) ?? false;
        public bool IsKnockedBack => actionStateMachine.CurrentState.IsKnockedBack;

        public bool IsShoved => actionStateMachine.CurrentState.IsShoved;

        /// <summary>
        /// OnMiss restarts missTimer. Until the first miss, this reads the infinite elapsed time
        /// the timer was created with.
        /// </summary>
        public float TimeSinceLastMiss => missTimer.ElapsedSeconds;

        /// <summary>
        /// Both this and HasControlDisableCondition read the same counter of external disable
        /// conditions, in opposite senses.
        /// </summary>
        public bool IsEnabled => !disableControlConditions.IsUp;

        public bool HasControlDisableCondition => disableControlConditions.IsUp;

        public bool HasControl { get; private set; }
        public Encounter ActiveEncounter {
            get => _activeEncounter;
            // Assigning the same encounter again does nothing. EncounterChanged fires before
            // _activeEncounter is stored, so ActiveEncounter still returns the old value inside
            // its handlers. Going straight from one encounter to another fires the start triggers
            // again without EncounterOver. The config variable is updated last, to mirror whether
            // any encounter is set.
            set {
                if (_activeEncounter == value) return;
                EncounterChanged?.Invoke(value);
                if (value != null) {
                    Body.idTrigger.FireTrigger("encounter-start");
                    Body.triggers.EnteredEncounter.Invoke();
                } else {
                    Body.triggers.EncounterOver.Invoke();
                }
                _activeEncounter = value;
                Configs.hasEncounterVariable.ForceValueTo(_activeEncounter != null);
            }
        }

        public bool IsDialogueMoving => actionStateMachine.CurrentState.IsDoingDialogueMovement;

        public bool IsInvulnerable => Body.health.IsInvulnerable || actionStateMachine.CurrentState.IsInvulnerable;

        public string DebugActionStateName => actionStateMachine?.CurrentState?.DebugName ?? "null";
        public string DebugControlStateName => controlStateMachine?.CurrentState?.DebugName ?? "null";

        public float SprintTime => actionStateMachine.CurrentState.SprintTime;

        public bool IsInCombat => Configs.isInCombatVariable.IsUp;

        /// <summary>
        /// The animator controller is saved first so that ApplyOverridePreset(null) can restore it.
        /// upgrades must be set before RebuildActionsController reads it. InitializeStats caps and
        /// fills health and energy, and the stored status applied after it then overwrites those
        /// values.
        /// </summary>
        public void Init() {
            defaultAnimationController = Body.animator.runtimeAnimatorController;
            actionStateMachine.Begin(this);
            controlStateMachine.Begin(this);
            gameStateManager = BloodlessGameStateManager.Instance;
            blackboardManager = BlackboardManager.Instance;
            sceneManager = MonoSceneManager.Instance;
            timeController = TimeManipulationController.Instance;
            dialogueManager = DialogueManager.Instance;
            upgrades = PlayerUpgrades.Instance;
            upgrades.ActionsUnlockStatus.ActionsChanged += RebuildActionsController;
            Body.chargeRunner.Initialize(Configs.chargeSettings, Body.inputRunner, this);
            dialogueManager.ChatStarted += OnChatStarted;
            dialogueManager.ChatFinished += OnChatFinished;
            sceneManager.WillExitSceneByPortal += OnExitSceneByPortal;
            shoveTimer = Timer.CreateWithInfiniteElapsed();
            Body.health.Initialize();
            Body.health.Died += OnDeadByHealth;
            Body.health.OnTookDamageNonlethal.AddListener(OnTookDamage);
            inputDisableTimer = Timer.CreateWithInfiniteElapsed();
            RebuildActionsController();
            InitializeStats();

            // The carried-over status is cleared once read, so it is applied only once.
            // SetupStatus skips a null status.
            var playerStatus = blackboardManager.GetValueOrCreateDefault<PlayerStatus>("PlayerStatus", BlackboardScope.Game);
            blackboardManager.SetValue("PlayerStatus", null, BlackboardScope.Game);
            SetupStatus(playerStatus);
        }

        public void OnDirectInput(InputAction.CallbackContext obj)
        {
            actionsController.OnDirectInput(obj);
        }

        private void InitializeStats() {
            playerStatsRefrehser = new PlayerStatsRefresher(this);
            playerStatsRefrehser.Init();
        }


        /// <summary>
        /// Union keeps starting actions ahead of unlocked ones and drops duplicates. The controller
        /// is rebuilt in Init and on every ActionsChanged.
        /// </summary>
        private void RebuildActionsController()
        {
            var unlocked =
                Configs.startingActions
                    .Union(upgrades.ActionsUnlockStatus.UnlockedActions)
                    .ToArray();
            actionsController = new PlayerActionsController(this, actionStateMachine, controlStateMachine, unlocked);
        }

        private void SetupStatus(PlayerStatus status)
        {
            if (status == null) return;
            Body.health.ResetTo(status.Health);
            Body.energy.ResetTo(status.Special);
        }

        public void RefreshBaseStats()
        {
            playerStatsRefrehser.RefreshBaseStats();
        }


        public void OnTouchedScenePortal(ScenePortal scenePortal) {
            actionStateMachine.CurrentState.OnTouchedScenePortal(scenePortal);
        }

        public void OnDeathAnimationOver() {
            currentControlState.OnDeathAnimationOver();
        }

        public void OnCounterKeyframe() {
            actionStateMachine.CurrentState.OnCounterKeyframe();
        }

        public void OnCounterFinished(CounterContext counterContext) {
            CounterFinished?.Invoke(counterContext);
        }

        public void OnShootKeyframe() {
            actionStateMachine.CurrentState.OnShootKeyframe();
        }

        /// <summary>
        /// Saves current health and energy to the game-scoped blackboard entry that the next Init
        /// reads, unless the body turns that continuity off.
        /// </summary>
        private void OnExitSceneByPortal() {
            if (Body.disableStatusContinuity) {
                return;
            }
            Debug.Log("Scene transition status set");
            blackboardManager.SetValue("PlayerStatus", GenerateStatus(), BlackboardScope.Game);
        }

        /// <summary>
        /// An override flag with global scope is left raised. Any other scope is lowered.
        /// </summary>
        public void Cleanup() {
            dialogueManager.ChatStarted -= OnChatStarted;
            dialogueManager.ChatFinished -= OnChatFinished;
            sceneManager.WillExitSceneByPortal -= OnExitSceneByPortal;
            if (OverridePreset != null && OverridePreset.flag.scope != BlackboardScope.Global) {
                OverridePreset.flag.Lower();
            }

            if (playerStatsRefrehser != null) {
                playerStatsRefrehser.Cleanup();
            }

            if (gameStateManager.Upgrades != null) {
                gameStateManager.Upgrades.ActionsUnlockStatus.ActionsChanged -= RebuildActionsController;
            }
        }

        /// <summary>
        /// A zero direction keeps the previous LookVector, but the flip and the angle are still
        /// updated, with the angle at 0. The angle comes from the y component alone, so it assumes
        /// a unit-length direction: (0.7071, 0.7071) gives asin(0.7071) = 45 degrees, which goes to
        /// both the animator and the rotation pivot.
        /// </summary>
        public void SetTorsoDirection(Vector2 direction) {
            if (direction.magnitude > 0) {
                Body.LookVector = direction;
            }

            Body.UpdateBodyFlip();

            var angle = Mathf.Asin(direction.y) * Mathf.Rad2Deg;
            if (angle > 180f) {
                angle -= 360f;
            }

            Body.animator.SetFloat("attack-angle", angle);
            Body.baseRotationPivot.rotationTarget = angle;
        }

        private PlayerStatus GenerateStatus()
        {
            return new PlayerStatus {
                Health = Body.health.Current,
                Special = Body.energy.Current
            };
        }

        /// <summary>
        /// Runs on every control change. It resets any charge in progress, makes the player
        /// invulnerable while control is off, and then tells the current action state.
        /// </summary>
        public void OnHasControlChanged(bool value) {
            HasControl = value;
            HasControlChanged?.Invoke(value);
            Configs.hasControlVariable.ForceValueTo(value);
            Body.chargeRunner.Reset();
            Body.animator.SetBool("has_control", value);
            if (value) {
                Body.health.RemoveInvulnerable();
            } else {
                Body.health.AddInvulnerable();
            }

            if (value) {
                currentActionState.OnControlEnabled();
            } else {
                currentActionState.OnControlDisabled();
            }
        }

        /// <summary>
        /// CheckReset runs after the state's update. The null check covers a controller not yet
        /// built by Init.
        /// </summary>
        public void Update() {
            actionStateMachine.CurrentState.Update();
            actionsController?.CheckReset();
        }

        public void FixedUpdate() {
            actionStateMachine.CurrentState.FixedUpdate();
        }

        public void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation = null) {
            actionStateMachine.CurrentState.MoveTo(target, callback, speed, flip, animation);
        }

        public void OnBlocked(CounterableHitbox counterableHitbox, ICounterableUnit unit) {
            currentActionState.OnBlocked(counterableHitbox, unit);
        }

        public void OnHitBy(CounterableHitbox hitbox, ICounterableUnit unit, bool tookDamage) {
            actionStateMachine.CurrentState.OnHitBy(hitbox, unit, tookDamage);
        }

        public void OnEnduranceHit(EnemyEnduranceHitEventContext hitContext) {
            actionStateMachine.CurrentState.OnEnduranceHit(hitContext);
        }

        public void OnCountered(CounterContext context) {
            actionStateMachine.CurrentState.OnCountered(context);
        }

        /// <summary>
        /// Example: with health 3 of 5, Heal(2) brings it to full. The checkpoint-heal trigger
        /// fires only when health or energy actually changed.
        /// </summary>
        public void HealFromCheckpoint() {
            var anyChange = false;
            if (Body.health.Current < Body.health.Max) {
                Body.health.Heal(Body.health.Max - Body.health.Current);
                anyChange = true;
            }
            if (!Body.energy.IsFull) {
                Body.energy.RecoverToMax();
                anyChange = true;
            }
            if (anyChange) {
                Body.idTrigger.FireTrigger("checkpoint-heal");
            }
        }

        public void ShowReceiveItemAnimation(Sprite sprite, string name, Action callback, string sfxOverride = null, string extraTextLine = null) {
            currentControlState.OnItemAnimationRequest(sprite, name, callback, sfxOverride, extraTextLine);
        }

        public void OnShovedBy(IShover enemy, KnockbackPreset knockback) {
            actionStateMachine.CurrentState.OnShovedBy(enemy, knockback);
            Body.triggers.Shoved.Invoke();
        }

        private Timer missTimer = Timer.CreateWithInfiniteElapsed();

        public void OnMiss() {
            missTimer.Restart();
        }

        public void FireDeathEvent() {
            Died?.Invoke();
        }

        public void FireHitboxPing() {
            Player.FireHitboxPing();
        }


        public void FireDeathAnimationOverEvent() {
            DeathShown?.Invoke();
        }

        /// <summary>
        /// The log shows the count before the change. The control state is notified only when
        /// CountUp returns true.
        /// </summary>
        public void AddExternalDisableControlCondition() {
            Debug.Log($"Adding Disable Condition, count was {disableControlConditions.Value}");
            if (disableControlConditions.CountUp()) {
                currentControlState?.OnExternalDisableChanged(true);
            }
        }

        public void RemoveExternalDisableControlCondition() {
            Debug.Log($"Removing Disable Condition, count was {disableControlConditions.Value}");
            if (disableControlConditions.CountDown()) {
                currentControlState?.OnExternalDisableChanged(false);
            }
        }

        /// <summary>
        /// Reapplying the current preset is a no-op. The old preset's flag is lowered before the
        /// new one is raised. A null preset restores the saved animator controller and a fixed
        /// default dialogue id. The refresher runs last so that the caps use the new preset's
        /// increase counts. Init must have run first.
        /// </summary>
        public void ApplyOverridePreset(PlayerOverridePreset overridePreset) {
            if (OverridePreset == overridePreset) {
                return;
            }

            if (OverridePreset != null) {
                OverridePreset.flag.Lower();
            }

            OverridePreset = overridePreset;
            if (overridePreset != null) {
                Body.animator.runtimeAnimatorController = overridePreset.animationController;
                Body.dialogueCharacter.Id = overridePreset.characterId;
                OverridePreset.flag.Raise();
            } else {
                Body.dialogueCharacter.Id = "Tomoe";
                Body.animator.runtimeAnimatorController = defaultAnimationController;
            }
            playerStatsRefrehser.OnPlayerPresetOverrideRefresh();
        }

        /// <summary>
        /// Only wiring happens here: no events fire, and the singletons stay unset until Init.
        /// </summary>
        public PlayerController(
            LanraRen.BloodlessGame.PlayerCharacter playerCharacter, 
            PlayerBody playerBody,
            PlayerConfigs configs,
            BloodlessInput input) {
            Player = playerCharacter;
            Body = playerBody;
            Configs = configs;
            Input = input.Ingame;
            actionStateMachine = new PlayerActionStateMachine();
            controlStateMachine = new PlayerControlStateMachine();
            HasControl = playerCharacter.isActiveAndEnabled;
            configs.hasControlVariable.ForceValueTo(HasControl);
        }

        /// <summary>
        /// Each nonlethal hit refills energy by a fixed configured amount.
        /// </summary>
        private void OnTookDamage()
        {
            Body.energy.Recover(Configs.energyTookDamageFill);
        }

        /// <summary>
        /// The flag makes sure only chats that locked the player remove a condition, which keeps
        /// adds and removes paired. After such a chat, input is ignored for InputDisableTime.
        /// </summary>
        private void OnChatFinished() {
            if (lockedByDialogue) {
                lockedByDialogue = false;
                RemoveExternalDisableControlCondition();
                inputDisableTimer.StartCountdown(InputDisableTime);
            }
        }

        private void OnChatStarted() {
            if (dialogueManager.PlayerLocked) {
                lockedByDialogue = true;
                AddExternalDisableControlCondition();
            }
        }

        /// <summary>
        /// The input is dropped while time is frozen, during the post-dialogue window, or when the
        /// current state cannot act.
        /// </summary>
        public void TryReceiveComboInput(ComboInput input) {
            if (timeController.IsFrozen) return;
            if (!inputDisableTimer.CoutdownOver) return;
            if (actionStateMachine.CurrentState.CanAct) {
                actionsController.OnInput(input);
            }
        }

        /// <summary>
        /// Returns true on every path, including when the release is dropped.
        /// </summary>
        public bool TryChargeRelease(InputCommand input, float charge) {
            if (timeController.IsFrozen) return true;
            if (!inputDisableTimer.CoutdownOver) return true;
            if (actionStateMachine.CurrentState.CanAct) {
                actionsController.OnChargeRelease(input, charge);
            }

            return true;
        }

        private void OnDeadByHealth(Health health) {
            currentControlState.OnDead();
        }

        /// <summary>
        /// These null-conditional shortcuts still hand back null if a machine has no current state.
        /// </summary>
        private PlayerActionStateBase currentActionState => actionStateMachine?.CurrentState;
        private PlayerControlStateBase currentControlState => controlStateMachine?.CurrentState;
        public KiAttack CurrentAttack => currentActionState.KiAttack;

        public bool IsPerfectDisarmEnabled => Configs.perfectDisarmEnabledVariable.IsUp;
        /// <summary>
        /// While a preset is applied, its mover and animation multiplier replace the config
        /// defaults.
        /// </summary>
        public CharMovementPresetAsset DefaultMover => OverridePreset == null ? Configs.DefaultMover : OverridePreset.mover;
        public float BaseMoveAnimationSpeed => OverridePreset == null ? 1.0f : OverridePreset.moveSpeedAnimationMultiplier;

        private PlayerActionStateMachine actionStateMachine;
        private PlayerControlStateMachine controlStateMachine;

        /// <summary>
        /// Replaced by a new instance on every RebuildActionsController.
        /// </summary>
        public PlayerActionsController actionsController;
        public Timer shoveTimer;
        private BloodlessGameStateManager gameStateManager;
        private BlackboardManager blackboardManager;
        private MonoSceneManager sceneManager;
        private TimeManipulationController timeController;
        private DialogueManager dialogueManager;
        private PlayerUpgrades upgrades;

        private bool lockedByDialogue = false;
        private Encounter _activeEncounter;

        /// <summary>
        /// Seconds during which combo and charge input are ignored after a chat that locked the
        /// player.
        /// </summary>
        private const float InputDisableTime = 0.5f;
        private Timer inputDisableTimer;
        private Count disableControlConditions;
        private PlayerStatsRefresher playerStatsRefrehser;
        private RuntimeAnimatorController defaultAnimationController;
    }
}
