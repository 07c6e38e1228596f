/*
 * Runs one ki attack: an optional delayed dash, a recovery window, a keyframe and optional
 * projectile shots. Attached behaviour nodes are notified at each stage through a shared context.
 * Begin prepares the context, direction, timer, speed curve and animation; Update drives the
 * speed, the once-only keyframe and the end test; hit, block and shoot callbacks from outside are
 * forwarded to the behaviours. Dash, keyframe, cancel window and end all read dashTimer, so they
 * are measured on one clock. Stop zeroes the velocity and blocks further speed updates, and End
 * calls it if nothing else has.
 */
using System;
using System.Linq;
using JammerTools.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.Timers;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using DebugConsole = LanraRen.Common.Debugging.TalsaVikDebugging;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class KiAttackState : PlayerActionStateBase
    {
        public Vector2 direction;
        public KiAttack attack;
        public ShootingAttackConfigs shootingParameters;
        private Stopwatch dashTimer;
        private float dashDuration; // to avoid calculating it more than once
        private bool hit;
        private bool stopped;
        private bool firedKeyframe;
        private bool exitToAttack;
        private AnimationCurve speedCurve;
        public bool CancelDisabled { get; set; }
        /// <summary>
        /// A zero direction counts as stationary; Begin may replace it with the look vector.
        /// </summary>
        private bool IsStationary => direction.sqrMagnitude == 0;
        /// <summary>
        /// Normalized dash progress, 0 at dash start and 1 at its end. Example: 0.25 s into a 0.5 s
        /// dash gives 0.5.
        /// </summary>
        private float DashT => dashTimer.ElapsedSeconds / dashDuration;

        private bool CanCancel
        {
            get
            {
                if (CancelDisabled)
                {
                    return false;
                }
                // Becomes true once the time left in dash plus recovery drops under
                // recoverCancelTime. Example: a 0.5 s dash, 0.3 s recoverTime and 0.2 s
                // recoverCancelTime give a 0.8 s total, so cancelling opens after 0.6 s on the
                // timer.
                return (dashDuration + attack.recoverTime) - dashTimer.ElapsedSeconds < attack.recoverCancelTime;
            }
        }

        public override bool CanAct => CanCancel;

        private AttackBehaviourNode[] attackBehaviours;
        private AttackBehaviourContext behavioursContext;
        private float animationLength;
        
        /// <summary>
        /// With no behaviours this is always false.
        /// </summary>
        public override bool IsBlockActive => attackBehaviours.Any(a => a.IsBlocking);

        public override Vector2 DashDirection => direction;
        public override KiAttack KiAttack => attack;


        public override bool IsActionAllowed(PlayerActionNodeBase action, ActionContext context)
        {
            // Beyond what the base filter allows, a dash may interrupt the attack when the global
            // config permits it. A Special action may follow only while the current action is also
            // Special.
            if(base.IsActionAllowed(action, context)) return true;
            if (action.HasType(ActionType.Dash, context) && Context.Configs.globalAttackToDashCancel) return true;
            return Context.actionsController.CurrentAction.HasType(ActionType.Special, context) &&
                   action.HasType(ActionType.Special, context);
        }
        
        

        public KiAttackState(Vector2 dir, KiAttack attack, AttackBehaviourNode[] attackBehaviours = null, ShootingAttackConfigs shootingParameters = null)
        {
            direction = dir;
            this.attack = attack;
            this.shootingParameters = shootingParameters;
            if (attackBehaviours == null)
            {
                // An empty array lets every loop and Any call run without null checks.
                this.attackBehaviours = new AttackBehaviourNode[0];
            }
            else
            {
                this.attackBehaviours = attackBehaviours;
            }
        }

        /// <summary>
        /// Called by behaviours when a projectile is spawned.
        /// A list of behaviours is kept so that they can customize projectile behaviour.
        /// </summary>
        public void OnProjectileSpawned(ProjectileBase projectile)
        {
            // The projectile is set only for the length of this callback and cleared afterwards,
            // so behaviours see it only while being told of the spawn.
            behavioursContext.projectile = projectile;
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnProjectileSpawned(behavioursContext);
            }
            behavioursContext.projectile = null;
        }

        protected override void Begin()
        {
            // Built before setup so behaviours have a context, then rebuilt below once the final
            // direction is known.
            RefreshBehaviourContext();
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnAttackSetup(behavioursContext);
            }
            // An attack that needs a direction but received none uses the direction the body is
            // looking.
            if (direction == Vector2.zero && attack.requireDirection)
            {
                direction = Body.LookVector.normalized;
            }
            // RefreshSpeed leaves the velocity alone while DashT is below zero, so until then the
            // body keeps the zero velocity set below.
            dashTimer = Stopwatch.CreateWithCountdown(attack.dashDelay, false);
            // The sign of dashDistance is applied in RefreshSpeed, so a negative distance dashes
            // backwards for the same length of time. Example: a distance of -3 at dashVel 6 gives
            // 0.5 s.
            dashDuration = Mathf.Abs(attack.dashDistance) / attack.dashVel;
            Body.rb.velocity = Vector2.zero;
            if (attack.useDashCurve)
            {
                // Built once here and sampled at DashT in RefreshSpeed to scale the dash velocity.
                speedCurve = this.attack.dashCurve.Derivative(200, 0.2f);
            }
            RefreshSpeed();
            if (!string.IsNullOrEmpty(attack.startId))
            {
                Body.idTrigger.FireTrigger(attack.startId);
            }
            Body.animator.Play(attack.animation, 0, 0);
            
            // Stands for an unknown length until the clip length is read one frame later, so
            // attacks that wait for the animation cannot end before then.
            animationLength = int.MaxValue;
            Wait.OneFrameThenDo(()=>
            {
                // Read a frame later so the animator reports the clip started by Play above.
                var clipInfo = Body.animator.GetCurrentAnimatorClipInfo(0);
                animationLength = clipInfo[0].clip.length;
                return;
            });
            
            SetupTorsoDirection();
            // Rebuilt so that OnAttackBegin sees the direction chosen above.
            RefreshBehaviourContext();
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnAttackBegin(behavioursContext);
            }

            FireTriggers();
        }

        private void FireTriggers()
        {
            if (attack.isFinisher)
            {
                Body.idTrigger.FireTrigger("ki-finisher-start");
            }
        }

        public override void Update()
        {
            UpdateBehaviours();
            RefreshSpeed();
            // The attack ends only when all three hold: dash plus recovery time has passed, the
            // animation has finished if the attack waits for it, and no behaviour asks to extend
            // the state.
            if (dashTimer.ElapsedSeconds > (dashDuration + attack.recoverTime))
            {
                if (!attack.waitForAnimation || TimeInState > animationLength)
                {
                    if (!attackBehaviours.Any(b => b.ExtendState))
                    {
                        ResetState();
                    }
                }
            }
            // firedKeyframe makes this run once. keyframeId is optional, but the input runner and
            // behaviours are told either way.
            if (!firedKeyframe && dashTimer.ElapsedSeconds > attack.keyframeTime)
            {
                if (!string.IsNullOrEmpty(attack.keyframeId))
                {
                    Body.idTrigger.FireTrigger(attack.keyframeId);
                }
                firedKeyframe = true;
                Context.Body.inputRunner.OnActionKeyframe();
                foreach (var behaviour in attackBehaviours)
                {
                    behaviour.OnActionKeyframe(behavioursContext);
                }
            }
        }

        private void UpdateBehaviours()
        {
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnUpdate(behavioursContext);
            }
        }

        protected override void End()
        {
            Body.animator.Play("idle");
            Body.idTrigger.FireTrigger("ki-attack-end");
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnAttackEnd(behavioursContext);
            }
            // Keeps the body from sliding on after an early exit.
            if (!stopped)
            {
                Stop();
            }
        }

        public override void OnEnduranceHit(EnemyEnduranceHitEventContext hitContext)
        {
            // Only hits from ki attack hitboxes count for this attack, while the base call still
            // fires the critical trigger for any hit.
            if (hitContext.hitter.isFromKiAttack)
            {
                if (!string.IsNullOrEmpty(attack.hitId))
                {
                    Body.idTrigger.FireTrigger(attack.hitId);
                }
                if (attack.stopOnHit)
                {
                    Stop();
                }
                
                // Stored on the context so OnAttackHit handlers can read what was hit.
                behavioursContext.lastHit = hitContext.hurtbox;
                behavioursContext.lastHitHitbox = hitContext.hitter;
                foreach (var behaviour in attackBehaviours)
                {
                    behaviour.OnAttackHit(behavioursContext);
                }
            }
            base.OnEnduranceHit(hitContext);
        }

        public override void OnBlocked(CounterableHitbox counterableHitbox, ICounterableUnit unit)
        {
            behavioursContext.blockedHitbox = counterableHitbox;
            behavioursContext.hitboxOwner = unit;
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnHitBlocked(behavioursContext);
            }
        }

        public override void OnShootKeyframe()
        {
            foreach (var behaviour in attackBehaviours)
            {
                behaviour.OnShootKeyframe(behavioursContext);
            }
            if (shootingParameters != null)
            {
                // A single projectile flies straight along the attack direction.
                if (shootingParameters.projectileCount == 1)
                {
                    ShootProjectile(this.direction);
                }
                else
                {
                    // Projectiles are spread evenly over the arc, centred on the direction.
                    // Example: arc 60 and count 3 give a start at -30 degrees and a step of 30, so
                    // the shots go at -30, 0 and 30.
                    var startingDir = (Quaternion.AngleAxis(-this.shootingParameters.arc / 2.0f, Vector3.forward) * this.direction);
                    var angleStep = (this.shootingParameters.arc / (this.shootingParameters.projectileCount-1));
                    for (int i = 0; i < this.shootingParameters.projectileCount; ++i)
                    {
                        Vector2 dir = Quaternion.AngleAxis(i * angleStep, Vector3.forward) * startingDir;
                        ShootProjectile(dir);
                    }
                }
            }
        }

        public void Redirect(Vector2 direction)
        {
            // The parameter is normalized before being stored as both the attack direction and the
            // look vector.
            direction.Normalize();
            this.direction = direction;
            Context.Body.LookVector = direction;
            SetupTorsoDirection();
        }

        private void Stop()
        {
            stopped = true;
            Body.rb.velocity = Vector2.zero;
        }

        private void RefreshSpeed()
        {
            // Movement stops once the dash portion is over, even with recovery time still left.
            if (DashT >= 1)
            {
                Stop();
                return;
            }

            if (DashT >= 0 && !stopped)
            {
                if (!attack.useDashCurve)
                {
                    Body.rb.velocity = this.attack.dashVel * direction * Mathf.Sign(attack.dashDistance);
                }
                else
                {
                    // Same as the plain dash, but scaled by the curve at the current progress.
                    Body.rb.velocity = attack.dashVel * direction * speedCurve.Evaluate(DashT) * Mathf.Sign(attack.dashDistance);
                }
            }
        }

        private void RefreshBehaviourContext()
        {
            behavioursContext = new AttackBehaviourContext
            {
                attackState = this,
                player = Context,
                direction = direction
            };
        }

        private void SetupTorsoDirection()
        {
            Context.SetTorsoDirection(direction);
        }

        private void ShootProjectile(Vector2 dir)
        {
            // Spawned at the configured pivot; OnProjectileSpawned lets behaviours adjust it
            // before Shoot is called.
            ProjectileBase proj = GameObject.Instantiate(this.shootingParameters.projectile, Body.GetPivot(this.shootingParameters.pivot).position, Quaternion.identity);
            OnProjectileSpawned(proj);
            proj.Shoot((Vector2)Body.transform.position + dir, dir);
            proj.GetComponentInChildren<KiAttackHitbox>().SetPlayer(Context.Player);
        }
    }
}
