/*
 * PlayerBody is a serialized hub of the player's components and scene references. Action code
 * reaches it through paths such as context.player.Body.stamina. Stamina and energy share the
 * Stamina type, so cost nodes spend both through the same CanSpend and TrySpend calls. Triggers
 * groups the UnityEvents that gameplay and animation hooks raise.
 */
using System;
using System.Collections.Generic;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Floors2D;
using LanraRen.Common.Movement;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.Utils;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.PlayerLogic
{
public partial class PlayerBody : MonoBehaviour, IMovingChar
{
	[Header("Interactions")] public ObjectInspector inspect;
	public EnemyChecker enemyChecker;
	
	[Header("Combat")]
	public Health health;
	public Stamina stamina;
	/// <summary>
	/// Energy reuses the Stamina component type, which is how EnergyCostNode can treat it like
	/// stamina.
	/// </summary>
	public Stamina energy;
	public StatsHolder stats;
	public BuffHolder buffs;
	public KiAttackHitbox dashAttackHitbox;
	public BufferedInputRunner inputRunner;
	public ChargeAttackRunner chargeRunner;
	
	[Header("Physics")]
	public Rigidbody2D rb;
	public StairsWalker stairsWalker;

	[Header("Visuals")]
	public Transform bodyFlip;
	public HierarchyRotationPivot baseRotationPivot;
	public Transform throwSpot;
	public CollectItemConfigs itemCollectRefs;
	public Animator animator;
	public DialogueAnimationControllerAnimator dialogueAnimator;
	public DialogueCharacter dialogueCharacter;
	public IdTriggerContext idTrigger;

	/// <summary>
	/// The body starts facing right; UpdateBodyFlip reads only the x part.
	/// </summary>
	public Vector2 LookVector { get; set; } = new Vector2(1, 0);
	public List<ParticleSystem> dashParticles;
	public Triggers triggers;
	/// <summary>
	/// Named transforms returned by GetPivot.
	/// </summary>
	[SerializeField]private GenericDictionary<string, Transform> pivots;

	/// <summary>
	/// Events raised from code, such as OnWalkStep, with listeners assigned in the inspector.
	/// </summary>
	[Serializable]
	public class Triggers
	{
		public UnityEvent WalkStep;
		public UnityEvent Shoved;
		public UnityEvent DashStart;
		public UnityEvent StationaryBlockStart;
		public UnityEvent AttackDashStart;
		public UnityEvent ShootAttackStart;
		public UnityEvent TriedDashWithNoStamina;
		public UnityEvent DashHit;
		public UnityEvent DashHitPartial;
		public UnityEvent DashHitPerfect;
		public UnityEvent DashHitKeyframe;
		public UnityEvent PartialDashKeyframe;
		public UnityEvent PerfectDashHitKeyframe;
		public UnityEvent ItemUseStart;
		public UnityEvent ItemUseFinish;
		public UnityEvent ItemUseCancel;
		public UnityEvent DeathAnimationStart;
		public UnityEvent EnteredEncounter;
		public UnityEvent EncounterOver;
	}

	[Serializable]
	public class CollectItemConfigs
	{
		/// <summary>
		/// The EventRef attribute marks this string as an FMOD event path picked in the inspector.
		/// </summary>
		[EventRef]
		public string defaultSfx;
		public StudioEventEmitter sfxEmitter;
		public Image itemImage;
	}

	public WindAreaChecker windCheck;
	public bool disableStatusContinuity;
	public bool DisableWind { get; set; } = false;
}
}
