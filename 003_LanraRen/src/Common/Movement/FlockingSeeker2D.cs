/*
 * Steers a 2D character toward an IFlockingTarget with a NavMeshAgent2D, and drives its behaviour
 * from a nested state machine whose current state receives every Update, FixedUpdate, target
 * change and public request. The follow states come from the active MovementStyle's GenerateState.
 * They mix navmesh pathing with manual Move offsets: separation from pushArea contacts,
 * oscillation or interval dashes, wind, and a pull-away when too close to the target. Dash,
 * dialogue-move and stop states override agent settings or disable the agent, then restore it in
 * End. They return to a follow state, or to NoTargetState when there is no target, and invoke
 * their callback. Awake creates the tracked style and begins the state machine, so both exist
 * before any style or target is set.
 */
using System;
using System.Collections.Generic;
using JammerTools.Common;
using LanraRen.Common.Movement.Markers;
using LanraRen.Common.StateMachines;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using System.Linq;
using LanraRen.Basics.Utils;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

namespace LanraRen.Common.Movement {

	/// <summary>
	/// Awake fetches both required components from the same GameObject.
	/// </summary>
	[RequireComponent(typeof(NavMeshAgent2D))]
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(Rigidbody2D))]
	public class FlockingSeeker2D : MonoBehaviour, IMovingChar {

		/// <summary>
		/// When true, ApplyWind moves the agent by the wind vector each frame, and
		/// IntervalFlockingFollowState hands control to the agent while any wind area is touched.
		/// </summary>
		[SerializeField]
		private bool windEnabled;

		[HeaderAttribute("Everyone")]
		[SerializeField] [FormerlySerializedAs("push")]
		private float pushForce = 5;

		/// <summary>
		/// Pull-away threshold used by GetPullAway when approach mode is off.
		/// </summary>
		[Header("Player Distance")]
		[SerializeField]
		private float minDistance = 3;

		/// <summary>
		/// Start copies this into the agent's stoppingDistance unless approach mode is already on.
		/// </summary>
		[SerializeField]
		private float maxDistance = 4;

		/// <summary>
		/// Base rate of the pull-away offset, scaled by Time.deltaTime and the penetration scale.
		/// </summary>
		[Header("Push From Player")]
		[SerializeField]
		private float pushFromTarget = 2.0f;

		/// <summary>
		/// Pull-away scale at the very edge of the threshold. The scale grows linearly as the
		/// seeker gets closer.
		/// </summary>
		[SerializeField]
		private float minForceScale = 0.5f;

		/// <summary>
		/// Penetration depth at which the pull-away scale reaches 1. The scale is not clamped, so
		/// deeper penetration gives a scale above 1.
		/// </summary>
		[SerializeField]
		private float maxPushPenetration = 2;

		/// <summary>
		/// Pull-away is applied only while the agent's velocity component away from the target is
		/// below this value.
		/// </summary>
		[SerializeField]
		private float pushAwaySpeedCap = 4;

		[Header("Oscillation")]
		[SerializeField]
		private float oscillationPauseMin = 1.25f;

		[SerializeField]
		private float oscillationPauseMax = 0.75f;

		[SerializeField]
		private float oscillationDuration = 0.3f;

		[SerializeField]
		private float oscillationAngleRange = 45f;

		/// <summary>
		/// Colliders currently touching this area are the flock neighbours that the follow states
		/// push away from.
		/// </summary>
		[Header("References")]
		[SerializeField]
		private PushArea pushArea;

		/// <summary>
		/// Supplies the wind vector and the wind areas currently touched.
		/// </summary>
		[SerializeField]
		private WindAreaChecker windChecker;

		/// <summary>
		/// Supplies the arena areas touched and the current MovementArena. It drives the avoid and
		/// required area checks.
		/// </summary>
		[SerializeField]
		private ArenaAreaChecker arenaAreaChecker;

		/// <summary>
		/// Used instead of the selected style while approach mode is on.
		/// </summary>
		[SerializeField]
		private MovementStyle approachStyle;

		/// <summary>
		/// Fallback whenever the style chosen by RefreshMovementStyle is null.
		/// </summary>
		[SerializeField]
		private MovementStyle defaultMovementStyle;
		/// <summary>
		/// Set by SetMovementStyle. It takes effect only while approach mode is off.
		/// </summary>
		private MovementStyle selectedStyle;

		/// <summary>
		/// Created in Awake with OnStyleChange as its change callback. ActiveMovementStyle reads
		/// its Value.
		/// </summary>
		private TrackedVariable<MovementStyle> movementStyle;

		#region State Machine 
		StateMachine stateMachine = new StateMachine();

		/// <summary>
		/// Forwards each event straight to CurrentState, so every method assumes a state has been
		/// entered.
		/// </summary>
		public class StateMachine : StateMachine<FlockingSeeker2D, State> {

			public override State DefaultState => new NoTargetState();

			/// <summary>
			/// Null when no state is active.
			/// </summary>
			public string StateName => CurrentState?.GetType().Name;

			public void OnTargetChanged() {
				CurrentState.OnTargetChanged();
			}

			public void FixedUpdate() {
				CurrentState.FixedUpdate();
			}

			public void Update() {
				CurrentState.Update();
			}

			/// <summary>
			/// Reorders the arguments to match State.DashRequest, which takes the callback before
			/// isBackwards.
			/// </summary>
			public void DashRequested(Vector3 direction, float distance, float speed, AnimationCurve positionCurve, bool isBackwards, Action callback) {
				CurrentState.DashRequest(direction, distance, speed, positionCurve, callback, isBackwards);
			}

			public void StopRequested(float seconds,Vector3 lookDireciton,Action callback) {
				CurrentState.StopRequested(seconds,lookDireciton, callback);
            }

			public void DoDialogueMoveTo(Vector3 target, float? speed, bool flip, Action<bool> callback) {
				CurrentState.DoDialogueMoveTo(target, speed, flip, callback);
            }
		}

		/// <summary>
		/// Base for every state. By default a dash request enters a dash state, a stop request
		/// enters StoppedState, and a dialogue move enters NonCollisionDashState.
		/// </summary>
		public abstract class State : State<FlockingSeeker2D, State> {

			/// <summary>
			/// Follow states that drive movement manually override this, because the agent's
			/// velocity is zeroed in that mode.
			/// </summary>
			public virtual Vector2 Velocity => Context._navMeshAgent.velocity;

			public virtual void OnTargetChanged() {

			}

			public virtual void FixedUpdate() {
            }

			public virtual void Update() {
            }

			/// <summary>
			/// The agent is disabled while a NonCollisionDashState runs. A dash requested from
			/// there uses IntoCollisionDashState, which moves the transform until it is back on the
			/// navmesh.
			/// </summary>
			public virtual void DashRequest(Vector3 direction, float distance, float speed, AnimationCurve positionCurve,Action callback, bool isBackwards) {
				if(Context._navMeshAgent.enabled)
					ExitTo(new DashState(direction, distance, speed, positionCurve, callback, isBackwards));
				else {
					ExitTo(new IntoCollisionDashState(direction, distance, speed, positionCurve, callback, isBackwards));
				}
				
			}

			/// <summary>
			/// Builds a fresh follow state from the active style's GenerateState and switches to
			/// it.
			/// </summary>
			public void ResetToFollow() {
				ExitTo(Context.ActiveMovementStyle.GenerateState());
			}

			public virtual void StopRequested(float seconds, Vector3 lookDireciton, Action callback) {
				ExitTo(new StoppedState(lookDireciton,seconds,callback));
            }

            /// <summary>
            /// Returns a displacement already scaled by Time.deltaTime, not a velocity. Within the
            /// threshold the scale is penetration / maxPushPenetration * (1 - minForceScale) +
            /// minForceScale. For example, minDistance 3, distance 2, penetration 2, minForceScale
            /// 0.5 gives 1/2*0.5+0.5 = 0.75. With pushFromTarget 2 and deltaTime 0.02, the offset
            /// is 0.03 units away from the target.
            /// </summary>
            protected Vector2 GetPullAway() {
				Vector2 desiredPushVelocity = Vector2.zero;
				// In approach mode the threshold follows the agent's stoppingDistance, which
				// DirectToTargetState sets, rather than minDistance.
				float comparisonDistance = Context._approachModeOn ? Context._navMeshAgent.stoppingDistance : Context.minDistance;
				float fromTargetMag = Context.FromTarget.magnitude;
				if (fromTargetMag < comparisonDistance) {
					if (Vector2.Dot(Context._navMeshAgent.velocity, Context.FromTarget.normalized) < Context.pushAwaySpeedCap) {
						float speedDifference = (comparisonDistance - fromTargetMag) / Context.maxPushPenetration * (1f - Context.minForceScale) + Context.minForceScale;

						if (Context.IsInUndesiredArea()) {
							var anotherdir = GetBestEscapeDirection();
						}
						// The push always points straight away from the target.
						var chosenDirection = Context.FromTarget.normalized;

						desiredPushVelocity += chosenDirection * (Context.pushFromTarget * Time.deltaTime * speedDifference);
					}
				}

				return desiredPushVelocity;
			}

			
			/// <summary>
			/// Candidates are straight back from the target and the two perpendiculars. The one
			/// picked by WithMaxValue is chosen by its dot product with the offset to the agent's
			/// current destination.
			/// </summary>
			Vector2 GetBestEscapeDirection() {
				var toDestination = (Vector2)Context._navMeshAgent.destination - (Vector2)Context.transform.position;
				var fromTarget = Context.FromTarget.normalized;

				var potentialDirections = new[] {
								-fromTarget,
								-fromTarget.Rot90(true),
								-fromTarget.Rot90(false)
							};

				return potentialDirections.WithMaxValue(o => Vector2.Dot(o, toDestination), true);
			}

			/// <summary>
			/// Called when the movement style changes, so the follow state is rebuilt from the new
			/// style.
			/// </summary>
			public void RefreshFollowState() {
				ExitTo(Context.ActiveMovementStyle.GenerateState());
			}

			/// <summary>
			/// Moves in a straight line, ignoring the navmesh, at the given speed or else the
			/// agent's speed. The wrapper always reports true, because NonCollisionDashState fires
			/// its callback both on completion and when left early. A zero offset gives a zero
			/// duration, so the state exits on its first Update.
			/// </summary>
			public virtual void DoDialogueMoveTo(Vector3 target, float? speed, bool flip, Action<bool> callback) {
				var offset = target - Context.transform.position;
				var direction = offset.normalized;
				var distance = offset.magnitude;
				var actualSpeed = speed ?? Context._navMeshAgent.speed;
				ExitTo(new NonCollisionDashState(direction, distance, actualSpeed,flip,null, onComplete: () => {
					callback?.Invoke(true);
                }));
            }

			/// <summary>
			/// Only follow states override this to rebuild themselves.
			/// </summary>
			public virtual void MovementStyleChanged() { }

			public virtual void OnDrawGizmos() { }
		}

		/// <summary>
		/// Runs a wait-then-move cycle. It waits a random countdown between intervalMin and
		/// intervalMax, then picks a direction and returns a velocity along speedCurve for the
		/// preset duration, then resets. Reset must run before the first UpdateVelocity, because it
		/// creates the timer.
		/// </summary>
		public abstract class IntervalDash {

			protected abstract Vector2 CalculateDirection();

			private Timer timer;
			private Vector2 direction;
			private bool moving;
			protected FlockingSeeker2D seeker;

			private PresetBase _preset;

			[Serializable]
			public abstract class PresetBase {
				public abstract IntervalDash Build(FlockingSeeker2D s);
				/// <summary>
				/// For example, distance 1 and speed 5 give a 0.2 s dash.
				/// </summary>
				public float duration => distance / speed;

				public float intervalMin = 1;
				public float intervalMax = 2;
				public float speed = 5;
				public float distance = 1;
				/// <summary>
				/// Multiplier evaluated at elapsed time / duration, so 0 to 1 across the dash,
				/// slightly past 1 on the last frame.
				/// </summary>
				public AnimationCurve speedCurve = AnimationCurve.Constant(0, 1, 1);
			}

			protected IntervalDash(PresetBase preset,FlockingSeeker2D seeker) {
				_preset = preset;
				this.seeker = seeker;
			}

			/// <summary>
			/// When this is false at the end of a wait, the timer is cleared and stopped. Each
			/// later frame then asks again.
			/// </summary>
			public virtual bool ShouldMove => true;

			/// <summary>
			/// The frame that starts a dash only picks the direction and restarts the timer, so it
			/// returns zero. Motion begins on the next frame.
			/// </summary>
			public Vector2 UpdateVelocity() {
				if (timer.CoutdownOver || timer.Stopped) {
					if (moving) {
						return GetMovementVelocity();
					}
					else if (ShouldMove) {
						moving = true;
						direction = CalculateDirection();
						timer.Restart();
					}
					else {
						timer.ClearAndStop();
					}
				}

				return Vector2.zero;
			}

			Vector2 GetMovementVelocity() {
				var stateT = timer.ElapsedSeconds / _preset.duration;
				var speed = _preset.speedCurve.Evaluate(stateT) * _preset.speed;
				// The velocity for the frame that passes the duration is still returned. Reset
				// only starts the next wait.
				if (timer.ElapsedSeconds > _preset.duration) {
					Reset();
				}

				return direction * speed;
            }

			public void Reset() {
				// Lerp with a random value in 0 to 1 gives a wait anywhere between intervalMin and
				// intervalMax.
				timer = Timer.CreateWithCountdown(Mathf.Lerp(_preset.intervalMin, _preset.intervalMax, UnityEngine.Random.value), false);
				moving = false;
			}
		}

		/// <summary>
		/// Dashes sideways relative to the target.
		/// </summary>
		public class OscillationDash : IntervalDash {

			[Serializable]
			public class Preset : PresetBase {

				public override IntervalDash Build(FlockingSeeker2D s) => new OscillationDash(this, s);

				public int oscillationAngleRange = 60;
			}

			Preset preset;
			public OscillationDash(Preset preset, FlockingSeeker2D seeker) : base(preset, seeker) {
				this.preset = preset;
			}

			protected override Vector2 CalculateDirection() {
				// Takes the perpendicular of the direction to the target, rotated by
				// RotatedByRandom with the preset range, and flips it half the time. With no
				// target, ToTarget is zero.
				var result = seeker.ToTarget.Rot90(true).RotatedByRandom(preset.oscillationAngleRange).normalized;

				if (UnityEngine.Random.value > 0.5f) {
					result = -result;
				}

				return result;
			}
		}

		/// <summary>
		/// Keeps the seeker between targetRangeMin and targetRangeMax from the target, and within
		/// targetAngleMax of the horizontal.
		/// </summary>
		public class PositioningDash : IntervalDash {

			[Serializable]
			public class Preset : PresetBase {
				public override IntervalDash Build(FlockingSeeker2D s) => new PositioningDash(this, s);
				public float targetRangeMin = 2f;
				public float targetRangeMax = 4f;
				public float dashAngleRange = 15;
				[Range(15,90)]
				public float targetAngleMax = 45;
			}

			Preset preset;
			public PositioningDash(Preset preset, FlockingSeeker2D seeker) : base(preset, seeker) {
				this.preset = preset;
			}

			/// <summary>
			/// For example, with a range of 2 to 4, a seeker 1.5 away dashes away from the target,
			/// one 5 away dashes toward it, and one 3 away falls through to the angle check.
			/// </summary>
			protected override Vector2 CalculateDirection() {
				var targetRange = CalculateRangeDirection();

				if (targetRange != 0) {
					return seeker.ToTarget.RotatedByRandom(preset.dashAngleRange).normalized * targetRange;
				}

				// C# % keeps the sign of the dividend, so the result lies between -90 and 90. For
				// example, 120 becomes 30.
				float signedAngleFromRightTarget = Vector2.SignedAngle(seeker.FromTarget, Vector2.right) % 90;
                if (Mathf.Abs(signedAngleFromRightTarget) > preset.targetAngleMax) {

					var outAngle = Mathf.Tan(signedAngleFromRightTarget);

					// The sign of Mathf.Tan of that value picks which perpendicular of FromTarget
					// to dash along.
					var targetRightDir = seeker.FromTarget.Rot90(true).normalized;
					if(outAngle < 0) {
						targetRightDir = -targetRightDir;
                    }

					return targetRightDir.RotatedByRandom(preset.dashAngleRange);
                }

				// Inside both limits the direction is a random point in the unit circle, so this
				// dash can also be shorter and slower.
				return UnityEngine.Random.insideUnitCircle;
			}

			float CalculateRangeDirection() {
				var targetMag = seeker.ToTarget.magnitude;
				
				if(targetMag < preset.targetRangeMin) {
					return -1;
				}
                else if (targetMag > preset.targetRangeMax) {
					return 1;
                }

				return 0;
            }
		}

		/// <summary>
		/// Dashes along the navmesh with Move while agent steering is suppressed. Begin saves
		/// avoidance and acceleration and zeroes them, and End restores them.
		/// </summary>
		private class DashState : State {
			private Vector3 direction;
			private float distance;
			private float speed;
			private AnimationCurve speedCurve;
			private ObstacleAvoidanceType avoidance;
			private float acel;
			private float duration;
			private Action callback;
			private bool isBackwards;

			Stopwatch timeInState;

			public DashState(Vector3 direction, float distance, float speed, AnimationCurve positionCurve, Action callback,bool isBackwards) {
				this.direction = direction;
				this.distance = distance;
				this.speed = speed;
				// The stored curve is the derivative of positionCurve and is used as a speed
				// multiplier. Without a curve the speed is constant.
				speedCurve = positionCurve != null ? positionCurve.Derivative() : null;
				duration = distance / speed;
				this.callback = callback;
				this.isBackwards = isBackwards;
				UnityEngine.Debug.Log($"<color='red'>Started Dash dir: {direction}, dist: {distance}, speed: {speed}</color>");
            }

			protected override void Begin() {
				Context._navMeshAgent.isStopped = true;
				Context._navMeshAgent.velocity = Vector3.zero;
				avoidance = Context._navMeshAgent.obstacleAvoidanceType;
				acel = Context._navMeshAgent.acceleration;
				Context._navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				Context._navMeshAgent.acceleration = 0;
                timeInState = Stopwatch.CreateAndStart();

				// A backwards dash keeps facing opposite to the motion.
				Context.LookDirection = isBackwards ? -direction : direction;
            }

			public override void Update() {
				var stateT = timeInState.ElapsedSeconds / duration;
				// Zeroed every frame so only the Move below displaces the agent.
				Context._navMeshAgent.velocity = Vector3.zero;
				var delta = GetDelta(stateT);
				Context._navMeshAgent.Move(direction * delta);

                // The state ends once elapsed time passes the duration. It returns to following,
                // or to NoTargetState without a target.
                if (timeInState.ElapsedSeconds > duration) {
					if(Context.Target == null) {
						ExitTo(new NoTargetState());
					}
                    else {
						ResetToFollow();
					}
                }
			}
			/// <summary>
			/// Distance for this frame. For example, speed 5 at a deltaTime of 0.02 gives 0.1
			/// units, times the curve value when one is set.
			/// </summary>
			private float GetDelta(float t) {
                if(speedCurve == null) {
					return speed * Time.deltaTime;
                }

				return speedCurve.Evaluate(t) * speed * Time.deltaTime;
            }

			/// <summary>
			/// The callback fires on every exit, whether the dash finished or was interrupted.
			/// </summary>
			protected override void End() {
				Context._navMeshAgent.velocity = Vector3.zero;
				Context._navMeshAgent.obstacleAvoidanceType = avoidance;
				Context._navMeshAgent.acceleration = acel;
				callback?.Invoke();
            }
		}

		/// <summary>
		/// Holds the seeker at _approachRange from the target.
		/// </summary>
		public class DirectToTargetState : FollowStateBase {
			DirectToTarget directToTarget;
			public DirectToTargetState(DirectToTarget directToTarget) {
				this.directToTarget = directToTarget;
			}
			protected override void Begin() {
				if(Context.Target == null) {
					ExitTo(new NoTargetState());
				}
			}

			public override void Update() {
                // Inside the range, the destination is the point _approachRange from the target on
                // the seeker's side, so the seeker backs off. For example, with range 2 and a
                // seeker 1 away, the destination is 2 away. Outside the range, it paths to the
                // target and stops at the range.
                if (Context.ToTarget.magnitude < Context._approachRange) {
					Context._navMeshAgent.isStopped = false;
					Context._navMeshAgent.stoppingDistance = 0;
                    Context._navMeshAgent.SetDestination((Vector2)Context.Target.position - Context.ToTarget.normalized * Context._approachRange);
                }
                else {
					Context._navMeshAgent.isStopped = false;
					Context._navMeshAgent.SetDestination(Context.Target.position);
					Context._navMeshAgent.stoppingDistance = Context._approachRange;
                }

				// Faces the target.
				Context.LookDirection = -Context.FromTarget;
            }
		}

		/// <summary>
		/// Each frame it paths toward the arena-influenced target and gathers manual offsets in
		/// manualMove: flock push and oscillation only outside approach mode, plus the pull-away.
		/// It applies them with one Move. Wind moves the agent separately through ApplyWind.
		/// </summary>
		public class FlockingFollowState : FollowStateBase {
			
			Vector2 oscillationDirection;
			Timer oscilationTimer;
			FlockingFollow asset;
			Vector2 manualMove;

			public FlockingFollowState(FlockingFollow asset) {
				this.asset = asset;
			}

            protected override void Begin() {
				base.Begin();

				RefreshOscillation();
			}

			public override void Update() {

				Context._navMeshAgent.isStopped = false;
				Context._navMeshAgent.SetDestination(GetArenaInfluencedMovementTarget());
				Context._navMeshAgent.stoppingDistance = 0;

				manualMove = Vector2.zero;

				Debug.DrawLine(Context.transform.position, Context._navMeshAgent.path.corners[0], Color.red);

                Context.LookDirection = -Context.FromTarget;

                if (!Context._approachModeOn) {
                    PushFromFlock();

                    // Adds oscillation once the countdown is over, until ElapsedSeconds passes
                    // oscillationDuration. Then RefreshOscillation picks a new pause and
                    // direction.
                    if (oscilationTimer.CoutdownOver) {
                        ApplyOscillation();
                    }
                }

                Context.ApplyWind();
				manualMove += GetPullAway();

				Context._navMeshAgent.Move(manualMove);
            }

			Timer cornersCheckCooldown;
			bool foundCorners;

			const float DefaultCornerCheckCoolDown = 0.2f;
			/// <summary>
			/// Recomputes the path to the target at most once per cooldown and flags paths with
			/// more than three corners.
			/// </summary>
			void CheckForCorners() {
				if (cornersCheckCooldown.CoutdownOver) {

					foundCorners = false;

					var path = new NavMeshPath2D();
					if(Context._navMeshAgent.CalculatePath(Context.Target.position, path)) {
						DrawDebugPath(path);
						if(path.corners.Length > 3) {
							foundCorners = true;
                        }
					}

					cornersCheckCooldown.StartCountdown(DefaultCornerCheckCoolDown);
				}
			}

			void DrawDebugPath(NavMeshPath2D p) {
				
				var prev = Context.transform.position;
				foreach(var c in p.corners) {
					Debug.DrawLine(prev, c, Color.green, DefaultCornerCheckCoolDown);

					prev = c;
                }
            }

			void ApplyOscillation() {

				// The offset per frame is the direction times pushForce times Time.deltaTime.
				manualMove += oscillationDirection * (asset.pushForce * Time.deltaTime);

                if (oscilationTimer.ElapsedSeconds > asset.oscillationDuration) {
                    RefreshOscillation();
                }
            }

            private void RefreshOscillation() {
                // The angle is uniform within plus or minus the range around the perpendicular of
                // ToTarget. Adding 180 half the time switches sides. For example, range 45 and a
                // roll of 30 gives 30 or 210 degrees.
                oscilationTimer = Timer.CreateWithCountdown(Mathf.Lerp(asset.oscillationPauseMin, asset.oscillationPauseMax, UnityEngine.Random.value), false);
                float angle = UnityEngine.Random.Range(-asset.oscillationAngleRange, asset.oscillationAngleRange);
                if(UnityEngine.Random.value > 0.5) {
                    angle += 180;
                }
                Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                oscillationDirection = rotation * Context.ToTarget.Rot90(true).normalized;
            }

            /// <summary>
            /// Adds a pushForce * deltaTime step away from each touching neighbour, so the total
            /// grows with the number of neighbours.
            /// </summary>
            void PushFromFlock() {
                foreach (var hit in Context.pushArea.InTouch) {
                    var diff = (Vector2)(Context.transform.position - hit.transform.position);

                    // Coincident positions get a random direction, because a zero vector has no
                    // direction to push along.
                    if (diff.sqrMagnitude == 0) {
                        diff = UnityEngine.Random.insideUnitCircle;
                    }

                    diff.Normalize();

                    // insideUnitCircle can return a vector too short to normalise, and Normalize
                    // then leaves it zero. Vector2.left is the final fallback.
                    if (diff.sqrMagnitude == 0) {
                        diff = Vector2.left;
                    }

                    manualMove += diff * (asset.pushForce * Time.deltaTime);
                }
            }

			public override void FixedUpdate() {

            }

			public override void OnTargetChanged() {
                if (Context.Target == null) {
					ExitTo(new NoTargetState());
                }
            }

            public override void MovementStyleChanged() {
				RefreshFollowState();
            }

            
        }

		/// <summary>
		/// Shared target guard: entering or receiving a target change with no target switches to
		/// NoTargetState. Subclasses call base.Begin first.
		/// </summary>
		public abstract class FollowStateBase : State {
			public override void OnTargetChanged() {
				if (Context.Target == null) {
					ExitTo(new NoTargetState());
				}
			}

			protected override void Begin() {
				if (Context.Target == null) {
					ExitTo(new NoTargetState());
				}
			}

			/// <summary>
			/// In an undesired area, it heads for the closest point of the desired area's collider.
			/// Otherwise it aims past the target against the wind. For example, wind (1,0) and
			/// target (5,5) with WindCorrection 1.5 give (3.5,5).
			/// </summary>
			protected Vector2 GetArenaInfluencedMovementTarget() {
				if(Context.IsInUndesiredArea()) {
					var collider = Context.Arena.DesiredArea.Collider;
					return collider.ClosestPoint(Context.transform.position);
				}

				var target = (Vector2)Context.Target.position;

				var windShift = -Context.windChecker.GetWindVector();
                return target + windShift * WindCorrection;
			}
		}

		/// <summary>
		/// Switches each frame between agent pathing and manual velocity. The agent paths when the
		/// route has more than three corners, when the target is at or beyond directFollowRange, or
		/// when wind is enabled and touched. Otherwise the flock push, dash velocities and
		/// pull-away are summed and applied with Move.
		/// </summary>
		public class IntervalFlockingFollowState : FollowStateBase {

			DashingFlockingFollow asset;

			List<IntervalDash> dashes;

			const float DefaultCornerCheckCoolDown = 0.2f;

			Timer cornersCheckCooldown;
			bool foundCorners;
			Vector2 velocity;
			Vector2 flockPush;
			/// <summary>
			/// In manual mode the agent's velocity is zeroed, so the computed velocity is reported
			/// instead.
			/// </summary>
			public override Vector2 Velocity => controlledByAgent ? base.Velocity : velocity;

			bool controlledByAgent;

			public IntervalFlockingFollowState(DashingFlockingFollow asset) {
				this.asset = asset;
			}

			protected override void Begin() {
				base.Begin();

				Context._navMeshAgent.stoppingDistance = asset.directFollowRange;

				dashes = new List<IntervalDash>();
				// Both dashes run at once and their velocities add.
				dashes.Add(asset.oscillationDash.Build(Context));
				dashes.Add(asset.positionDash.Build(Context));

				// The first check is jittered by up to 0.05 s. Later checks use the fixed 0.2 s
				// cooldown.
				cornersCheckCooldown = Timer.CreateWithCountdown(DefaultCornerCheckCoolDown + UnityEngine.Random.Range(-0.05f,0.05f), false);

				foreach (var d in dashes) {
					d.Reset();
				}
			}

			public override void Update() {
				Context.LookDirection = -Context.FromTarget;

                Context.ApplyWind();
                // Must run before the mode choice, because the manual branch reads flockPush.
                PushFromFlock();

				CheckForCorners();

				// && binds tighter than ||, so wind only counts when windEnabled is set.
				var ignoreForceReasons = foundCorners || Context.ToTarget.magnitude >= asset.directFollowRange || Context.windEnabled && Context.windChecker.InTouch.Any();

				controlledByAgent = ignoreForceReasons;

				if (!controlledByAgent) {
                    //agent manual velocity mode
                    Context._navMeshAgent.velocity = Vector2.zero;
					Context._navMeshAgent.isStopped = true;
					// Clears the path so the agent does not steer against the manual Move.
					Context._navMeshAgent.ResetPath();

					velocity = flockPush;
					foreach (var d in dashes) {
						velocity += d.UpdateVelocity();
					}

					if (Time.deltaTime > 0) {
						// GetPullAway returns a displacement, so dividing by deltaTime turns it
						// into a velocity. The guard skips a zero deltaTime, such as while paused.
						velocity += GetPullAway() / Time.deltaTime;
					}

					Context._navMeshAgent.Move(velocity * Time.deltaTime);
				}
				else {
                    //agent pathing mode
                    Context._navMeshAgent.isStopped = false;
					Context._navMeshAgent.SetDestination(GetArenaInfluencedMovementTarget());

					foreach (var d in dashes) {
						// Dashes restart with a fresh wait each time manual mode resumes.
						d.Reset();
					}
				}
			}

			/// <summary>
			/// Recomputes the path to the target at most once per cooldown and flags paths with
			/// more than three corners as needing the agent.
			/// </summary>
			private void CheckForCorners() {
				if (cornersCheckCooldown.CoutdownOver) {

					foundCorners = false;

					var path = new NavMeshPath2D();
					if (Context._navMeshAgent.CalculatePath(Context.Target.position, path)) {
						DrawDebugPath(path);
						if (path.corners.Length > 3) {
							foundCorners = true;
						}
					}

					cornersCheckCooldown.StartCountdown(DefaultCornerCheckCoolDown);
				}
			}

			void DrawDebugPath(NavMeshPath2D p) {

				var prev = Context.transform.position;
				foreach (var c in p.corners) {
					Debug.DrawLine(prev, c, Color.green, DefaultCornerCheckCoolDown);

					prev = c;
				}
			}

			/// <summary>
			/// Neighbours on opposite sides cancel out. For example, two equal pushes from left and
			/// right sum to zero.
			/// </summary>
			void PushFromFlock() {
				flockPush = Vector2.zero;
				foreach (var hit in Context.pushArea.InTouch) {
					var diff = (Vector2)(Context.transform.position - hit.transform.position);

					if (diff.sqrMagnitude == 0) {
						diff = UnityEngine.Random.insideUnitCircle;
					}

					diff.Normalize();

					if (diff.sqrMagnitude == 0) {
						diff = Vector2.left;
					}

					// In agent mode the push goes through the agent's velocity; in manual mode through
					// flockPush.
					Context._navMeshAgent.velocity += diff * asset.pushForce * Time.deltaTime;
					// flockPush is a velocity without deltaTime, because the manual branch
					// multiplies the final sum by Time.deltaTime.
					flockPush += diff * asset.pushForce;
				}
			}

			public override void FixedUpdate() {

			}

			public override void OnTargetChanged() {
				if (Context.Target == null) {
					ExitTo(new NoTargetState());
				}
			}

			public override void MovementStyleChanged() {
				RefreshFollowState();
			}

			/// <summary>
			/// Draws directFollowRange and the positioning range circles around the seeker. It also
			/// draws lines from the target at plus and minus targetAngleMax to each side, which are
			/// the bounds PositioningDash compares against.
			/// </summary>
			public override void OnDrawGizmos() {
                var pos = Context.transform.position;

                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(pos, asset.directFollowRange);
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(pos, asset.positionDash.targetRangeMax);
                Gizmos.DrawWireSphere(pos, asset.positionDash.targetRangeMin);
                var targPos = Context.Target.position;
                var halfRot = Quaternion.AngleAxis(asset.positionDash.targetAngleMax, Vector3.forward);
                var len = Vector3.right * asset.positionDash.targetRangeMax;
                Gizmos.DrawLine(targPos, targPos + Quaternion.Inverse(halfRot) * len);
                Gizmos.DrawLine(targPos, targPos + halfRot * len);
                Gizmos.DrawLine(targPos, targPos + Quaternion.Inverse(halfRot) * -len);
                Gizmos.DrawLine(targPos, targPos + halfRot * -len);
            }
		}

		/// <summary>
		/// Used when a dash is requested while the agent is disabled. It moves the transform
		/// directly until past collisionsCheckThreshold of the dash and a navmesh point lies within
		/// 0.1. Then it re-enables and warps the agent and continues with Move.
		/// </summary>
		private class IntoCollisionDashState : State {
			private Vector3 direction;
			private float distance;
			private float speed;
			private AnimationCurve speedCurve;
			private ObstacleAvoidanceType avoidance;
			private float acel;
            private float duration;
            private Action callback;

            Stopwatch timeInState;
			private bool isBackwards;
			bool wasRegularExit;

			bool collisionsEnabled;

			float collisionsCheckThreshold = 0.5f;

			public IntoCollisionDashState(Vector3 direction, float distance, float speed, AnimationCurve positionCurve, Action callback, bool isBackwards) {
				this.direction = direction;
				this.distance = distance;
				this.speed = speed;
				speedCurve = positionCurve != null ? positionCurve.Derivative() : null;
				duration = distance / speed;
				this.callback = callback;
				this.isBackwards = isBackwards;
				UnityEngine.Debug.Log($"<color='red'>Started Dash dir: {direction}, dist: {distance}, speed: {speed}</color>");
			}

			protected override void Begin() {
				timeInState = Stopwatch.CreateAndStart();

				Context.LookDirection = isBackwards ? -direction : direction;
			}

			public override void Update() {

				// A zero duration would otherwise give 0/0 for stateT.
				if (duration == 0) {
					PerformRegularExit();
					return;
				}

				var stateT = timeInState.ElapsedSeconds / duration;
				var delta = GetDelta(stateT);

				if (!collisionsEnabled) {
                    Context.transform.position += direction * delta;

                    if (stateT > collisionsCheckThreshold) {
                        TryEnableCollisions();
                    }
                }
                else {
                    Context._navMeshAgent.Move(direction * delta);
                }

				if (timeInState.ElapsedSeconds > duration) {
					PerformRegularExit();
				}
			}

			void TryEnableCollisions() {
				// Until a navmesh point is found, the transform keeps moving without the agent.
				if (NavMesh.SamplePosition(Context.transform.position, out var hit, 0.1f, NavMesh.AllAreas)) {
					EnableCollisions();
                }
				else {
				    //keep pushing until we are back on the navmesh
                }
			}

			void EnableCollisions() {
				collisionsEnabled = true;
				Context._navMeshAgent.enabled = true;
				Context._navMeshAgent.Warp(Context.transform.position);
            }

            /// <summary>
            /// The flag is set before ExitTo, so End does not fire the callback again. The callback
            /// fires here after the transition is requested.
            /// </summary>
            void PerformRegularExit() {
				wasRegularExit = true;
				if (Context.Target == null) {
					ExitTo(new NoTargetState());
				}
				else {
					ResetToFollow();
				}

                FireCallback();
            }

			private float GetDelta(float t) {
				if (speedCurve == null) {
					return speed * Time.deltaTime;
				}

				return speedCurve.Evaluate(t) * speed * Time.deltaTime;
			}

			/// <summary>
			/// Always re-enables and warps the agent to the current position. The callback fires
			/// here only for an interrupted dash, so it fires exactly once.
			/// </summary>
			protected override void End() {
				Context._navMeshAgent.velocity = Vector3.zero;
				EnableCollisions();

				if (!wasRegularExit) {
					FireCallback();
				}
			}

			void FireCallback() {
				callback?.Invoke();
			}

			/// <summary>
			/// Replaces the base choice with DashState, which runs on the agent.
			/// </summary>
			public override void DashRequest(Vector3 direction, float distance, float speed, AnimationCurve positionCurve, Action callback, bool isBackwards) {
				ExitTo(new DashState(direction, distance, speed, positionCurve, callback, isBackwards));
			}
		}

		/// <summary>
		/// Disables the agent and moves the transform straight along the direction, ignoring the
		/// navmesh.
		/// </summary>
		private class NonCollisionDashState : State {
			private Vector3 direction;
			private float distance;
			private float speed;
			private bool flip;
			private AnimationCurve speedCurve;
			private ObstacleAvoidanceType avoidance;
			private float acel;
			private float duration;
			private Action callback;

			Stopwatch timeInState;
			bool wasRegularExit;

			public NonCollisionDashState(Vector3 direction, float distance, float speed,bool flip, AnimationCurve positionCurve, Action onComplete) {
				this.direction = direction;
				this.distance = distance;
				this.speed = speed;
				this.flip = flip;
				speedCurve = positionCurve != null ? positionCurve.Derivative() : null;
				duration = distance / speed;
				this.callback = onComplete;
				UnityEngine.Debug.Log($"<color='red'>Started Dash dir: {direction}, dist: {distance}, speed: {speed}</color>");
			}

			protected override void Begin() {
				// isStopped is only set while the agent is on the navmesh.
				if (Context._navMeshAgent.isOnNavMesh) {
                    Context._navMeshAgent.isStopped = true;
                }
                Context._navMeshAgent.enabled = false;
				timeInState = Stopwatch.CreateAndStart();

				// flip mirrors the horizontal facing.
				Context.LookDirection = flip ? direction.WithX(-direction.x) : direction;
			}

			public override void Update() {

				// A zero distance gives a zero duration, so the state exits at once.
				if (duration == 0) {
					PerformRegularExit();
					return;
                }

				var stateT = timeInState.ElapsedSeconds / duration;
				var delta = GetDelta(stateT);

				Context.transform.position += direction * delta;

				if (timeInState.ElapsedSeconds > duration) {
					PerformRegularExit();
				}
			}

			/// <summary>
			/// The flag is set before ExitTo, so End skips the callback and it fires only once.
			/// </summary>
			void PerformRegularExit() {
				wasRegularExit = true;
				if (Context.Target == null) {
					ExitTo(new NoTargetState());
				}
				else {
					ResetToFollow();
				}

                FireCallback();
            }

			private float GetDelta(float t) {
				if (speedCurve == null) {
					return speed * Time.deltaTime;
				}

				return speedCurve.Evaluate(t) * speed * Time.deltaTime;
			}

			protected override void End() {
                //I want a permanent position change so I am going to store the position and enable NavMesh agent before Warping into the position.
                var p = Context.transform.position;
                Context._navMeshAgent.velocity = Vector3.zero;
                Context._navMeshAgent.enabled = true;
                Context._navMeshAgent.Warp(p);

				if (!wasRegularExit) {
					FireCallback();
				}
			}

			void FireCallback() {
				callback?.Invoke();
			}
		}

		/// <summary>
		/// Idles until the target changes. Any change builds a follow state, and that state's Begin
		/// returns here if the new target is null.
		/// </summary>
		private class NoTargetState : State {
			public override void OnTargetChanged() {
				ResetToFollow();
			}
		}

		/// <summary>
		/// Holds the agent still facing a given direction for a duration. Avoidance and
		/// acceleration are saved and restored as in DashState.
		/// </summary>
		private class StoppedState : State {

			private Vector3 direction;
			private float duration;
			private Action callback;
			private ObstacleAvoidanceType avoidance;
			private float acel;

			Stopwatch timeInState;

			public StoppedState(Vector3 lookDirection,float duration,Action callback) {
                direction = lookDirection;
				this.duration = duration;
				this.callback = callback;
			}

			protected override void Begin() {
				Context._navMeshAgent.isStopped = true;
				Context._navMeshAgent.velocity = Vector3.zero;
				avoidance = Context._navMeshAgent.obstacleAvoidanceType;
				acel = Context._navMeshAgent.acceleration;
				Context._navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				Context._navMeshAgent.acceleration = 0;
				timeInState = Stopwatch.CreateAndStart();

				Context.LookDirection = direction;
			}

			public override void Update() {
				var stateT = timeInState.ElapsedSeconds / duration;
				Context._navMeshAgent.velocity = Vector3.zero;

				if (timeInState.ElapsedSeconds > duration) {
					if (Context.Target == null) {
						ExitTo(new NoTargetState());
					}
					else {
						ResetToFollow();
					}
				}
			}

			protected override void End() {
				Context._navMeshAgent.velocity = Vector3.zero;
				Context._navMeshAgent.obstacleAvoidanceType = avoidance;
				Context._navMeshAgent.acceleration = acel;
				// Fires on every exit, including one caused by a dash request.
				callback?.Invoke();
			}

			/// <summary>
			/// A stop during a stop fires the previous callback immediately and adds the new
			/// seconds to the total. For example, 0.5 s into a 2 s stop, a new 1 s stop ends 2.5 s
			/// later.
			/// </summary>
			public override void StopRequested(float seconds, Vector3 lookDireciton, Action callback) {
				this.callback?.Invoke();
				this.callback = callback;
				this.direction = lookDireciton;
				Context.LookDirection = direction;
				this.duration += seconds;
            }
		}
		#endregion

		private Rigidbody2D _rigidbody;

		private IFlockingTarget _target;

		private NavMeshAgent2D _navMeshAgent;

		/// <summary>
		/// Zero when there is no target, so direction-based code gets zero vectors.
		/// </summary>
		Vector2 FromTarget => Target == null ? Vector2.zero : (Vector2)(transform.position - Target.position);
		Vector2 ToTarget => -FromTarget;

		public IFlockingTarget Target {
			get { return _target; }
			set {
				// Assigning the same target raises no change.
				if (value == _target) return;
				_target = value;
				OnTargetChanged();
			}
		}

		void OnTargetChanged() {
			stateMachine.OnTargetChanged();
		}

		public void DoDialogueMoveTo(Vector3 target, float? speed, bool flip,Action<bool> callback) {
			stateMachine.DoDialogueMoveTo(target, speed, flip,callback);
        }

		/// <summary>
		/// Falls back to zero before a state exists.
		/// </summary>
		public Vector2 Velocity => stateMachine?.CurrentState?.Velocity ?? Vector2.zero;
		/// <summary>
		/// Positive while moving toward the target. Zero without a target.
		/// </summary>
		public float RadialVelocity => Vector2.Dot(Velocity,ToTarget.normalized);

		public Vector2 LookDirection { get; private set; }

		public MovementStyle ActiveMovementStyle => movementStyle.Value;

		private void Awake() {
			_rigidbody = GetComponent<Rigidbody2D>();
			_navMeshAgent = GetComponent<NavMeshAgent2D>();

			// Starts with null, so the first assignment in RefreshMovementStyle passes null as the
			// previous style.
			movementStyle = new TrackedVariable<MovementStyle>(null, OnStyleChange);

			// The state machine must exist before RefreshMovementStyle, because OnStyleChange
			// calls CurrentState.
			stateMachine.Begin(this);

			
			RefreshMovementStyle();
		}

		private void OnStyleChange(MovementStyle previousValue, MovementStyle newValue) {
			previousValue?.OnDeactivate(this);
			newValue?.OnActivate(this);

			stateMachine.CurrentState.MovementStyleChanged();
		}

		/// <summary>
		/// Approach mode picks approachStyle, switches the pull-away threshold to stoppingDistance,
		/// and turns off flock push and oscillation in FlockingFollowState.
		/// </summary>
		bool _approachModeOn;
		float _approachRange;
		/// <summary>
		/// OnEnable also runs before Start. This flag limits the warp to later re-enables.
		/// </summary>
		bool started;

		public void SetMovementStyle(MovementStyle style) {
			selectedStyle = style;
			RefreshMovementStyle();
		}

		/// <summary>
		/// The range is read by DirectToTargetState. It defaults to 0.
		/// </summary>
		public void SetToApproachMode(float range = 0) {
			_approachModeOn = true;
			_approachRange = range;
			RefreshMovementStyle();
		}

		public void StopApproachMode() {
            _approachModeOn = false;
			RefreshMovementStyle();
		}

		void RefreshMovementStyle() {
			// The approach style wins while approach mode is on. A null choice falls back to
			// defaultMovementStyle.
			movementStyle.Value = (_approachModeOn ? approachStyle : selectedStyle) ?? defaultMovementStyle;
		}

		private void OnEnable() {
			if (started) {
				_navMeshAgent.Warp(transform.position);
			}
		}

		/// <summary>
		/// Captured in Start. The override methods scale from these values.
		/// </summary>
		float _defaultSpeed;
		float _defaultAccel;

		private void Start() {
			_defaultSpeed = _navMeshAgent.speed;
			_defaultAccel = _navMeshAgent.acceleration;

            if (!_approachModeOn) {
                _navMeshAgent.stoppingDistance = maxDistance;
            }
			started = true;
		}

		private void FixedUpdate() {
			stateMachine.FixedUpdate();
		}

		/// <summary>
		/// Keeps the state machine to one step per frame, even when TriggerEarlyUpdate has already
		/// run it.
		/// </summary>
		FrameChecker updateFrameChecker;
		private void Update() {
			if (!updateFrameChecker.HasTriggeredThisFrame) {
                stateMachine.Update();
                updateFrameChecker.OnTriggered();
            }
		}

		private void OnDrawGizmos() {
			stateMachine?.CurrentState?.OnDrawGizmos();
		}

		public void ResetSpeedAndAccelOverride() {
			_navMeshAgent.speed = _defaultSpeed;
			_navMeshAgent.acceleration = _defaultAccel;
		}

		public void SetSpeedOverride(float speed) {
			_navMeshAgent.speed = speed;
		}

		/// <summary>
		/// A null multiplier restores the defaults captured in Start.
		/// </summary>
		public void SetSpeedAndAccelOverrideByMultiplier(float? mutltiplier) {
			_navMeshAgent.speed = (mutltiplier ?? 1) * _defaultSpeed;
			_navMeshAgent.acceleration = (mutltiplier ?? 1) * _defaultAccel;
		}

		public bool IsInAreaOfType(ArenaArea.AreaType type) {
			return arenaAreaChecker.InTouch.Any(t => t.type == type);
		}

		/// <summary>
		/// Undesired means inside an avoid area or outside a required one.
		/// </summary>
		public bool IsInUndesiredArea() {
			
			var inAvoidArea = IsInAreaOfType(ArenaArea.AreaType.AvoidArea);
			var missingRequiredArea = IsMissingRequiredArea();

			return inAvoidArea || missingRequiredArea;
		}

		//if there is no required area don't return missing
		bool IsMissingRequiredArea() {
			// A null Arena also counts as having no required area, since ?. yields null.
			if (Equals(Arena?.RequiredArea, null)) {
				return false;
			}

			return !IsInAreaOfType(ArenaArea.AreaType.RequiredArea);
		}

		Vector2 IMovingChar.GetWindVector() {
			return Vector2.zero;
		}

		/// <summary>
		/// Scales the opposite-wind shift in GetArenaInfluencedMovementTarget.
		/// </summary>
		const float WindCorrection = 1.5f;

		string CurrentStateName => stateMachine.StateName;

		Rigidbody2D IMovingChar.Rigidbody => _rigidbody;

		Vector2 IMovingChar.LookVector { get; set; }

		MovementArena Arena => arenaAreaChecker?.Arena;

        /// <summary>
        /// Moves by wind * deltaTime directly, outside any offsets the states collect.
        /// </summary>
        private void ApplyWind() {
            if (windEnabled) {
                var wind = windChecker.GetWindVector();
                _navMeshAgent.Move(wind * Time.deltaTime);
            }
        }

		public void StopFor(float seconds,Vector3 lookDireciton, Action callback = null) {
			Debug.Log($"Stopped Looking at Direction {lookDireciton}");
			stateMachine.StopRequested(seconds, lookDireciton, callback);
        }

		public void PerformDash(Vector3 direction, float distance, float speed, Action callback = null, AnimationCurve positionCurve = null, bool isBackwards = false) {
			// Flattened to the plane. The argument order differs from DashRequested.
			direction.z = 0;
			stateMachine.DashRequested(direction, distance, speed, positionCurve, isBackwards, callback);
		}

		public void PerformDashByDistanceDuration(Vector3 direction, float distance, float duration, Action callback = null, AnimationCurve positionCurve = null, bool isBackwards = false) {
			direction.z = 0;
			// For example, distance 3 over duration 0.5 gives speed 6.
			var speed = distance / duration;
			stateMachine.DashRequested(direction, distance, speed, positionCurve, isBackwards,callback);
		}
		public void SetToMaxVelocity(Vector2 direction) {
			// The direction is not normalised, so its length scales the velocity.
			_navMeshAgent.velocity = direction * _navMeshAgent.speed;
		}

		public void SetTarget(Vector3 targetPos) {
			Target = FlockingTargetHelpers.ToFlockingTarget(targetPos);
		}

		public void SetTarget(Transform targetTransform) {
			Target = FlockingTargetHelpers.ToFlockingTarget(targetTransform);
		}

		public void SetLookDirection(Vector2 direction) {
			LookDirection = direction;
		}

		/// <summary>
		/// Runs this frame's step now. The FrameChecker then skips the regular Update for the same
		/// frame.
		/// </summary>
		public void TriggerEarlyUpdate() {
            Update();
        }
    }
}
