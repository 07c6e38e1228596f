/*
 * A ScriptableObject asset holds the player's tuning: movement preset, resource fills, combo
 * timing, shared flag variables, starting action graphs, and hit, aim-assist, shove, item and
 * sprint settings. Other code reads it through player.Configs. For example,
 * PlayerActionsController reads comboResetTime and DashStaminaCostNode reads
 * stillDisarmEnabledVariable.
 */
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Movement;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.PlayerLogic
{
[CreateAssetMenu(menuName = "Bloodless/PlayerConfigs")]
public class PlayerConfigs : ScriptableObject
{
	[System.Serializable]
	public class SprintParameters
	{
		public CharMovementPresetAsset startingMovement;
		public CharMovementPresetAsset targetMovement;
		public float timeToTarget = 2;
		public float totalCostToTarget = 40;

		/// <summary>
		/// The defaults give 40 / 2 = 20 stamina per second while building up. A timeToTarget of 0
		/// yields infinity or NaN, as float division does.
		/// </summary>
		public float buildUpCostPerSecond => totalCostToTarget / timeToTarget;
		public float targetCostPerSecond = 5;
		
		public float animationSpeedMultiplier = 1.5f;
	}
	
	[Header("Movement")]
	public CharMovementPresetAsset DefaultMover;
	/// <summary>
	/// Read live from the default preset's friction speed cap, so it follows edits to that asset.
	/// </summary>
	public float MoveSpeed => DefaultMover.frictionSettings.speedCap;
	[Header("Resources")]
	
	[FormerlySerializedAs("fillOnCounter")]
	public float staminaBase = 100;
	public float staminaIncrease = 25;
	public float staminaHitFill = 20;
	public float energyTookDamageFill = 1 / 4f;
	public float energyHitFill = 3 / 4f;
	public float energyHitFillPerfect = 3 / 2f;
	public float energyHitFillStun = 1f / 3f;
	public float energyHitFillProjectile = 1 / 4f;
	public int healthIncrease = 1;
	
	[Header("Special")]
	public int manaBase = 3;
	public int manaIncrease = 1;
	
	[Header("Attack")]
	public float comboResetTime = 0.5f;

	[Header("Flags")]
	public FlagVariable hasControlVariable;
	public FlagVariable isFreeVariable;
	public FlagVariable hasEncounterVariable;
	public FlagVariable perfectDisarmEnabledVariable;
	public FlagVariable projectileMaxStaminaRecoverVariable;
	public FlagVariable stillDisarmEnabledVariable;
	public FlagVariable isInCombatVariable;
	/// <summary>
	/// Graphs whose starting options feed the actions controller.
	/// </summary>
	public PlayerActionSetGraph[] startingActions;
	public ChargeAttackRunner.Settings chargeSettings;

	[Header("Hit")]
	public float HitKnockbackTime = 1;
	public float HitStunTime = 1.25f;
	public float HitKnockbackDistance = 1;
	public float HitInvulnerableTime = 2;
	public float shoveDelay = 0.1f;
	public FloatVariable lastHitVariable;
	public KnockbackPreset defaultKnockback;
	
	[Header("Aim Assit")]
	public float aimAssistMaxAngle = 15;
	public float aimAssistMaxDistance = 4;
	
	[Header("Shove")]
	public float MinShoveInterval = 2;
	public float shoveSpeed = 6;
	
	[Header("Item")]
	public float itemUseTime;
	public bool globalAttackToDashCancel;
	public SprintParameters sprint;
}
}
