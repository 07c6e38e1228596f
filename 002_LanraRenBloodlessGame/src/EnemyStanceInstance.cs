/*
 * Holds one enemy's runtime state for a single stance asset: its health, attack plans, reaction
 * responses and the timers that pace planned actions. A caller checks CanAct and then calls
 * GetPlannedAction, which picks the highest-scoring plan, increments ActionId and tells the plan
 * it was chosen. GetResponseAction instead returns the first triggered response, taken in priority
 * order. When either kind of action ends, OnActionOver starts the cooldown. Only planned actions
 * restart the interval stopwatch and draw a new random bonus. OnStanceLeft disables the style
 * selector.
 */
using System.Linq;
using NPBehave;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Timers;
using UnityEngine;
using UnityEngine.Serialization;

public class EnemyStanceInstance {
	private EnemyImpl user;
	public EnemyStanceAsset asset { get; private set; }

	private CooldownTimer actionCooldown;
	private Stopwatch plannedActionTimer;

	private AttackPlan[] plans;
	private EnemyResponse[] responses;

	public string DisarmPaticlesSpawnPivot => asset.disarmPaticlesSpawnPivotOverride;

	public int StartingHealth => asset.Health;
	public int Health { get; set; }
	public EnemyAIStyleSelector styleSelector { get; private set; }

	public GameObject DisarmParticlePrefab => asset.disarmParticle;

	public GameObject PerfectDisarmParticlePrefab => asset.perfectDisarmParticle;

	public EnemyStanceInstance(EnemyImpl user, EnemyStanceAsset asset) {
		this.user = user;
		this.asset = asset;
		actionCooldown = new CooldownTimer(asset.cooldownTime, asset.cooldownVariation);
		// An infinitely elapsed stopwatch lets CanAct pass before any planned action has ever
		// finished.
		plannedActionTimer = Stopwatch.CreateWithInfiniteElapsed();

		this.plans = asset.GenerateAttackPlans(user);
		// Sorting by ascending Priority means responses with lower Priority values are checked
		// first in GetResponseAction.
		this.responses = asset.GenerateReponses(user).OrderBy(r => r.Priority).ToArray();

		Health = asset.Health;
		styleSelector = new EnemyAIStyleSelector(this.asset.aiRuleset,this.user,this.asset.defaultActionStyle,this.asset.defaultMovementStyle);
	}

	/// <summary>
	/// Random factor in [0,1) drawn each time a planned action ends; it is zero until then.
	/// </summary>
	float timerBonus;
	public bool CanAct {
		get {
			var actionStyle = styleSelector.ActionStyle;
			// For example, interval 2, intervalRandomBonus 1 and timerBonus 0.5 require more than
			// 2.5 seconds since the last planned action.
			return plannedActionTimer.ElapsedSeconds > actionStyle.interval + timerBonus*actionStyle.intervalRandomBonus;
		}
	}

	public float timeSinceLastAction => plannedActionTimer.ElapsedSeconds;
	public int ActionId { get; private set; }

	public bool WaitsForTurn => !string.IsNullOrEmpty(styleSelector.ActionStyle.actionQueue);
	public float StaggerArmor => asset.impactArmor;

	public int PriorityRank => asset.priorityRank;

	public bool DisarmParticlesMatchFlip => asset.disarmMatchesFlip;

	public bool HasTag(string tag) {
		return asset.tags.Contains(tag);
	}

	public Root GetPlannedAction() {
		var plan = plans
			.OrderByDescending(p => p.Score)
			.FirstOrDefault();
		if (plan == null) {
			Debug.LogWarning("No Actions available for character");
			return null;
		}
		
		Debug.LogFormat("Chose Action {0}", plan.Name);
		var action = plan?.GenerateAction();
		OnActionPlanned(plan);
		return action;
	}

	public void UpdateResponseChecks() {
		foreach (var r in responses) {
			// The trigger results are discarded here; only GetResponseAction turns a trigger into
			// an action.
			r.CheckTrigger();
		}
	}

	public Root GetResponseAction() {
		foreach (var r in responses) {
			// The first response that triggers wins and shadows later ones. The method returns
			// null when none trigger.
			if (r.CheckTrigger()) {
				return r.BuildAction();
			}
		}
		return null;
	}

	void OnActionPlanned(AttackPlan plan) {
		ActionId++;
		plan.OnChosen();
	}

	public void OnActionOver(bool isPlanned) {
		actionCooldown.Begin();
		if (isPlanned) {
			plannedActionTimer.Restart();
			timerBonus = UnityEngine.Random.value;
		}
	}

	public void OnStanceLeft() {
		styleSelector.Disable();
	}
}
