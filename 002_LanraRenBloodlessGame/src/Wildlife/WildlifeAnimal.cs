/*
 * Drives an ambient animal with a small state machine built from an AI graph. The animal idles for
 * a random time, then runs a randomly chosen idle action node whose state may chain to follow-up
 * nodes before it returns to idle. When the player checker reports the player and running away is
 * enabled, the animal tweens away, fades out and destroys itself. States reach the cached
 * components, brain and start position through Context.
 */
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.StateMachines;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Wildlife
{
    [RequireComponent(typeof(PlayerChecker))]
    [RequireComponent(typeof(SpriteRenderer))]
    public partial class WildlifeAnimal : MonoBehaviour
    {
        /// <summary>
        /// Source of the AI brain. Awake needs it set, and the gizmo is skipped without it.
        /// </summary>
        public WildlifeAIGraph graph;

        //=======================================

        [System.Serializable]
        public class MovementSetup
        {
            public string animation = "walk";
            public float roamBaseDistance = 2;
            public float speed = 5;
            public Ease easing = Ease.Linear;
        }

        [System.Serializable]
        public class RunawaySetup
        {
            /// <summary>
            /// Running away only happens when this is on; otherwise, states that keep the default
            /// OnFoundPlayer ignore the player.
            /// </summary>
            public bool enabled = false;
            /// <summary>
            /// yOffset shifts the target along a direction perpendicular to the escape, and zOffset
            /// shifts it along world forward.
            /// </summary>
            public float yOffset = 0;
            public float zOffset = 0;
            public string animation = "walk";
            public float distance = 2;
            public float speed = 5;
            public Ease easing = Ease.Linear;
        }

        //=======================================
        private readonly StateMachine stateMachine = new StateMachine();
        public string _DebugStateName => stateMachine?.CurrentState != null ? stateMachine.CurrentState.DebugName : "null";

        /// <summary>
        /// Recorded once in Start as the home base that roaming targets are built around.
        /// </summary>
        private Vector3 startPos;
        private WildlifeAIBrainNode aiBrain;
        /// <summary>
        /// Pool that the idle state picks from at random each time its wait runs out.
        /// </summary>
        private WildlifeActionNode[] idleActionNodes;
        private Animator animator;
        private SpriteRenderer spriteRenderer;
        private PlayerChecker playerChecker;

        private PlayerCharacter player;

        void Awake()
        {
            animator = GetComponent<Animator>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            aiBrain = graph.GetBrain();
            idleActionNodes = aiBrain.GetIdleBehaviourNodes();
            playerChecker = GetComponent<PlayerChecker>();
        }

        void Start()
        {
            startPos = transform.position;

            playerChecker.TargetChanged += FoundPlayer;
            // Begin runs after the subscription and after Awake has filled the cached fields that
            // states rely on.
            stateMachine.Begin(this);
        }

        void FoundPlayer(ICountererUnit unit)
        {
            // Units that are not the player are ignored, and the current state decides how to
            // react.
            if (unit is PlayerCharacter playerChar)
            {
                player = playerChar;
                stateMachine.CurrentState.OnFoundPlayer();
            }
        }

        void Update()
        {
            stateMachine.CurrentState.Update();
        }

        void OnDrawGizmosSelected()
        {
            if (graph != null)
            {
                var ai = graph.GetBrain();

                var distance = ai.defaultMovement.roamBaseDistance;
                Gizmos.DrawWireSphere(transform.position, distance);
            }
        }
    }

    public partial class WildlifeAnimal
    {
        public class StateMachine : StateMachine<WildlifeAnimal, State>
        {
            /// <summary>
            /// A fresh IdleState is the default, so the animal starts by idling.
            /// </summary>
            public override State DefaultState => new IdleState();
        }

        public class State : State<WildlifeAnimal, State>
        {
            public virtual void Update() { }

            /// <summary>
            /// Picks a point on the far side of home from the animal, plus noise. Example: home
            /// (0,0), animal at (4,0), roamBaseDistance 2: the direction to home (-1,0) is scaled
            /// to (-2,0), giving (-2,0) plus a random offset within radius 2. When the animal is at
            /// home, the direction normalizes to zero and the point is purely random around home.
            /// </summary>
            protected Vector3 GetNextRoamDestiny()
            {
                //  Random position around the home base
                var direction = (basePosition - currPosition).WithZ(0);
                direction.Normalize();
                direction *= movement.roamBaseDistance;


                var randomPos = movement.roamBaseDistance * UnityEngine.Random.insideUnitCircle;

                return basePosition + direction + (Vector3)randomPos;
            }

            /// <summary>
            /// Left flips the sprite, Right unflips it, Opposite toggles it and Same leaves it
            /// alone.
            /// </summary>
            protected void SetFlip(LookDirection direction)
            {
                switch (direction)
                {
                    case LookDirection.Opposite:
                        Flip();
                        return;

                    case LookDirection.Left:
                        Context.spriteRenderer.flipX = true;
                        break;

                    case LookDirection.Right:
                        Context.spriteRenderer.flipX = false;
                        break;

                    case LookDirection.Same:
                        return;

                    default:
                    {
                        throw new System.ArgumentOutOfRangeException(nameof(direction), direction, null);
                    }
                }
            }

            protected void LookAt(Vector3 targetPos)
            {
                // Flips when the target is left of the animal; an equal x counts as facing right.
                Context.spriteRenderer.flipX = (targetPos.x < currPosition.x);
            }

            protected void Flip()
            {
                Context.spriteRenderer.flipX = !Context.spriteRenderer.flipX;
            }

            protected Vector3 currPosition => Context.transform.position;
            protected Vector3 basePosition => Context.startPos;
            protected MovementSetup movement => Context.aiBrain.defaultMovement;
            protected WildlifeAIBrainNode brain => Context.aiBrain;
            protected Animator Animator => Context.animator;
            protected SpriteRenderer SpriteRenderer => Context.spriteRenderer;

            protected PlayerCharacter player => Context.player;

            public enum LookDirection
            {
                Same,
                Opposite,
                Left,
                Right
            }

            /// <summary>
            /// Default reaction: switch to running away if the brain enables it, otherwise stay in
            /// the current state.
            /// </summary>
            public virtual void OnFoundPlayer()
            {
                if (brain.runawaySetup.enabled)
                {
                    ExitTo(new RunAwayState());
                }
            }
        }

        public class IdleState : State
        {
            private float interval;

            protected override void Begin()
            {
                // Random.Range with floats includes both ends, so the wait lies between the
                // brain's min and max.
                interval = UnityEngine.Random.Range(brain.idleActionIntervalMin, brain.idleActionIntervalMax);

                Animator.Play(brain.idleAnimation);
            }

            public override void Update()
            {
                //  wait and act
                if (TimeInState > interval)
                {
                    var actionNode = Context.idleActionNodes.GetRandomItem();

                    ExitTo(actionNode.GenerateState());
                }
            }
        }

        public abstract class NodeActionState : State
        {
            private WildlifeActionNode node;
            /// <summary>
            /// True only once Finish has run, which lets End tell a normal finish from an
            /// interruption.
            /// </summary>
            protected bool finished { get; private set; }

            protected NodeActionState(WildlifeActionNode node)
            {
                this.node = node;
            }

            /// <summary>
            /// Hook for undoing work when the state is left without Finish, such as when spotting
            /// the player switches to running away.
            /// </summary>
            protected virtual void OnCancel() { }

            protected void Finish()
            {
                // Set before ExitTo so that leaving the state here is not treated as a cancel.
                finished = true;

                var followupNode = node.GetFollowupActionNode();

                // With no follow-up node the chain ends and the animal goes back to idle.
                if (followupNode == null)
                {
                    ExitTo(new IdleState());
                    return;
                }

                ExitTo(followupNode.GenerateState());
            }

            protected override void End()
            {
                if (!finished)
                {
                    OnCancel();
                }
            }
        }

        public abstract class NodeActionState<T> : NodeActionState where T : WildlifeActionNode
        {
            protected T node;

            protected NodeActionState(T node) : base(node)
            {
                this.node = node;
            }
        }

        //--------------------------------------------
        

        public class RunAwayState : State
        {
            private float interval;
            private const float FadeTime = 0.5f;

            private RunawaySetup setup => brain.runawaySetup;

            protected override void Begin()
            {
                var dir = (currPosition - player.transform.position).normalized;

                Animator.Play(setup.animation);


                Vector3 perpendicular;
                // A mostly horizontal escape is offset straight up, while a mostly vertical one
                // uses the escape direction rotated by 90 degrees.
                if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y)) //  horizontal
                {
                    perpendicular = Vector3.up;
                }
                else //  vertical
                {
                    perpendicular = (Vector3)((Vector2)dir).Rot90(true);
                }

                // Example: player at (0,0), animal at (3,1), distance 2, yOffset 0.5, zOffset 0.
                // Then dir is about (0.95,0.32), which is mostly horizontal, so the target is
                // about (3,1) + (1.90,0.63) + (0,0.5) = (4.90,2.13).
                var targetPos =
                    currPosition +
                    dir * setup.distance +
                    setup.yOffset * perpendicular +
                    setup.zOffset * Vector3.forward;


                LookAt(targetPos);


                var distance = (targetPos - currPosition).magnitude;

                var seq = DOTween.Sequence();
                // The move lasts distance / speed seconds, so it runs at the configured speed.
                seq.Join(Context.transform.DOMove(targetPos, distance / setup.speed).SetEase(setup.easing));

                var duration = seq.Duration();

                TalsaVikDebugging.AssertWarning(duration > FadeTime, "Issue in Wildlife Disappear behaviour. It might fade in an odd way", Context.transform.gameObject);

                // Example: a 2 second move starts the fade at 1.5 and fades for 0.5, ending with
                // the move. A move shorter than FadeTime gets a shorter fade, and the assertion
                // above warns.
                var appearStart = duration - FadeTime;
                var fadeTime = Mathf.Min(duration, FadeTime);
                Debug.Log($"Fade Time: {fadeTime}");
                if (fadeTime < .3f)
                {
                    Debug.Log("Very fast fade");
                }

                seq.Insert(appearStart, Context.transform.GetComponent<SpriteRenderer>().DOFade(0, fadeTime));

                // This Finish is RunAwayState's own, which destroys the animal once the move and
                // fade end.
                seq.OnComplete(Finish);
            }

            private void Finish()
            {
                Object.Destroy(Context.gameObject);
            }

            /// <summary>
            /// Overridden to ignore repeated sightings so that the escape is not restarted.
            /// </summary>
            public override void OnFoundPlayer()
            {
                //  ignore
            }
        }
    }
}
