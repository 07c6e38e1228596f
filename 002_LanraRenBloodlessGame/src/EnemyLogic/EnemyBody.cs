/*
 * Holds an enemy's scene components, tuning values and UnityEvent callbacks, filled in the
 * inspector and read by the enemy logic. Its own behaviour is small. Awake wires two callbacks to
 * fire named id triggers, and GetPivot looks up named transforms. TellParameters builds the colour
 * gradient for an attack tell, and EditorFlip mirrors the hierarchy. The defeated callback doubles
 * as this object's ITriggerProvider trigger.
 */
using System;
using FMODUnity;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Animation;
using LanraRen.Common.Dialogue;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Movement;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using LanraRen.Blackboards;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyBody : MonoBehaviour, ITriggerProvider
    {
        /// <summary>
        /// Events raised by the enemy logic; other components, such as the counter sound player,
        /// subscribe to them in their Start.
        /// </summary>
        public Callbacks callbacks;
        public CallbackAnimationPlayer animationPlayer;
        public SpriteRenderer spriteRenderer;
        public Rigidbody2D rb;
        public Collider2D bodyCollider;
        public Collider2D[] extraColliders;
        public FlockingSeeker2D seeker;
        public NavMeshAgent2D agent;
        public PlayerChecker playerChecker;
        public PlayerChecker shoveArea;
        public HitboxContainer hitboxContainer;
        public CounterableHitbox stunHitbox;
        public LocalFreezeFrame freezeFrame;
        public IdTriggerContext IdTriggerContext;
        public StatsHolder statsHolder;
        public HierarchyRotationPivot baseRotationPivot;
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the older field names after a rename, here
        /// and on the fields below.
        /// </summary>
        [FormerlySerializedAs("stamina")] public Stamina enduranceStamina;
        public DialogueCharacter dialogueCharacter;
        /// <summary>
        /// Named attachment points, looked up through GetPivot.
        /// </summary>
        [SerializeField] private GenericDictionary<string, Transform> pivots;
        public Transform impacts;
        /// <summary>
        /// Transforms that EditorFlip flips again after the root.
        /// </summary>
        public Transform[] ignoreFlip;
        
        [Header("Flags")] 
        public FlagVariable hasTargetVariable;
        public FlagVariable kiCounterEnabledFlag;

        [Header("Disarm Hit")] 
        [FormerlySerializedAs("HitStaggerTime")]
        public float DisarmStaggerTime = 1f;
        [FormerlySerializedAs("HitKnockbackDistance")]
        public float DisarmKnockbackDistance = 5f;
        [FormerlySerializedAs("HitKnockbackSpeed")]
        public float DisarmKnockbackSpeed = 7f;

        [Header("Stun Hit")] 
        public float StunKnockbackSpeed = 7f;
        public float StunKnockbackDistance = 3f;
        
        [Header("Stagger Hit")] 
        public float StaggerTime = 0.5f;
        [FormerlySerializedAs("staggerArmorBonus")]
        public int staggerArmorHitBonus = 1;
        public float staggerArmorBonusDuration = 3f;

        [Header("Ki Critical")] 
        public float kiCriticalWindow = 0.7f;
        public AnimationCurve pushedCurve = AnimationCurve.Linear(0f,0f,1,1);

        public TellParameters tellParameters;
        public GameObject aoeIndicatorPrefab;
        public ProjectileIndicator projectileIndicatorPrefab;
        public CurvedProjectileIndicator curvedProjectileIndicatorPrefab;
        public FleeParameters fleeParameters;
        public ArriveParameters arriveParameters;
        public AnimationParameters animationParameters;
        public Light2D bodyLight;

        /// <summary>
        /// Listeners of this provider's trigger fire when the enemy is defeated.
        /// </summary>
        UnityEvent ITriggerProvider.Trigger => callbacks.defeated;

        [Serializable]
        public class Callbacks
        {
            public UnityEvent perfectCounter;
            [FormerlySerializedAs("countered")] 
            public UnityEvent normalCounter;
            public UnityEvent anyCounter;
            public UnityEvent responseTriggered;
            public UnityEvent attackPreparation;
            public UnityEvent stanceChanged;
            public UnityEvent defeated;
            public UnityEvent stunOn;
            public UnityEvent stunOff;
            
            public UnityEvent hitUnit;
            
            public UnityEvent kiHitNoStun;
            public UnityEvent kiHitStun;
            public UnityEvent kiHitImpact;
            public UnityEvent kiHitBraced;
            public UnityEvent kiHitAny;
            public UnityEvent kiCritical;

            /// <summary>
            /// Id trigger names fired by the listeners that RegisterIdCallbacks adds. The lambdas
            /// read them when the event fires, so a changed name applies to later triggers.
            /// </summary>
            public string anyCounterId = "countered";
            public string stunOnId = "stun-on";
        }

        [Serializable]
        public class AnimationParameters
        {
            public SpriteChain chainBallChain;
            public bool alwaysBreakChain;
            
            /// <summary>
            /// Default clip names for defeat, stun and knockback reactions; each prefab can
            /// override them.
            /// </summary>
            public string defeat = "disarm-react";
            public string defeatPerfect = "disarm-react-perfect";
            public string stun = "knockback";
            public string stunRecover = "";
            public string recoverAnimation = "recover";
            public bool loopKnockback = true;
            public string knockback = "knockback";

            public string armedKnockback = "knockback-armed";
        }


        /// <summary>
        /// Particle systems, colours, blink settings and sounds for an attack tell; GetGradient and
        /// GetColor pick the heavy or regular colour from isHeavy.
        /// </summary>
        [Serializable]
        public class TellParameters
        {
            public ParticleSystem ps;
            public ParticleSystem critPS;
            public Color heavy;
            public Color regular;
            public bool blink = true;
            public Color blinkColor;
            public float blinkTime = 0.1f;
            public StudioEventEmitter whiteSfx;
            public StudioEventEmitter redSfx;


            /// <summary>
            /// Builds a new stepped gradient on each call: the attack colour from 0, a key at t,
            /// the blink colour at t plus blinkTime, then the attack colour again. With t 0.5 and
            /// blinkTime 0.1 the keys sit at 0, 0.5, 0.6 and 1 when blink is on; with blink off the
            /// last key moves to time 0. Fixed mode makes the colour jump at keys instead of
            /// blending.
            /// </summary>
            public Gradient GetGradient(bool isHeavy, float t)
            {
                var gradient = new Gradient
                {
                    mode = GradientMode.Fixed,
                    colorKeys = new[]
                    {
                        new GradientColorKey(isHeavy ? heavy : regular, 0),
                        new GradientColorKey(isHeavy ? heavy : regular, t),
                        new GradientColorKey(blinkColor, t + blinkTime),
                        new GradientColorKey(isHeavy ? heavy : regular, blink ? 1 : 0),
                    },
                };

                return gradient;
            }
 
            public Color GetColor(bool isHeavy)
            {
                return isHeavy ? heavy : regular;
            }
        }

        /// <summary>
        /// Groups the particle systems of one tell with whether it counts as heavy.
        /// </summary>
        [Serializable]
        public class TellParticle
        {
            public ParticleSystem[] particleSystems;
            public bool isHeavy;
        }

        /// <summary>
        /// Indexes pivots directly by id.
        /// </summary>
        public Transform GetPivot(string pivotID)
        {
            return pivots[pivotID];
        }
        

        /// <summary>
        /// Registered in Awake, so the forwarding is in place before other components subscribe in
        /// their Start.
        /// </summary>
        private void Awake()
        {
            RegisterIdCallbacks();
        }

        private void RegisterIdCallbacks()
        {
            callbacks.anyCounter.AddListener(() =>
            {
                IdTriggerContext.FireTrigger(callbacks.anyCounterId);
            });

            callbacks.stunOn.AddListener(() =>
            {
                IdTriggerContext.FireTrigger(callbacks.stunOnId);
            });
        }

        /// <summary>
        /// Flips the root transform, then each ignoreFlip transform in array order.
        /// </summary>
        public void EditorFlip()
        {
            transform.Flip(true);
            
            foreach (var t in ignoreFlip)
            {
                t.Flip(true);
            }
        }
    }
}
