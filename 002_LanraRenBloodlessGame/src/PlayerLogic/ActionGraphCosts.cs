/*
 * Three cost nodes charge the player's stamina or energy when an action graph picks an action.
 * Each node returns itself as its cost. CollectCheck asks the resource whether it can afford the
 * computed amount, and Collect spends an amount recomputed the same way, so any state that feeds
 * the calculation must not change between the two calls. Costs start from a configured integer and
 * may be scaled by a named stat. They are rounded to whole units, except in raw-stat mode. Each
 * node also supplies a default trigger id for a failed spend.
 */
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using System;
using Random = UnityEngine.Random;

namespace LanraRen.BloodlessGame.PlayerLogic
{
using UnityEngine;
using XNode;

public class DashStaminaCostNode : ActionCostNodeBase
{
	public int movingCost = 20;
	public int stillCost = 10;
	public string modifierStat;
	public override IActionCost GenerateCost()
	{
		return this;
	}

	public override string DefaultTriggerOverride => "stamina-spend-fail";

	protected override bool CollectCheck(ActionContext context)
	{
		return context.player.Body.stamina
		              .CanSpend(GetStaminaCost(context));
	}

	public override void Collect(ActionContext context)
	{
		context.player.Body.stamina.TrySpend(GetStaminaCost(context));
	}

	private int GetStaminaCost(ActionContext context)
	{
		// Standing still counts only when direction input is exactly zero and the still-disarm
		// flag is up. With the defaults, that case costs 10 and every other case costs 20.
		float cost = context.directionInput.magnitude == 0f && context.player.Configs.stillDisarmEnabledVariable.IsUp
			             ? stillCost
			             : movingCost;

		// Global stamina modifiers apply first, then the optional per-stat modifiers, and rounding
		// happens once at the end.
		cost = BloodlessGlobalGameParameters.StaminaCostModCache.ApplyAsModifiers(cost);
		if (!string.IsNullOrEmpty(modifierStat))
		{
			return Mathf.RoundToInt(
				context.player.Body.stats.GetStat(modifierStat)
				       .ApplyAsModifiers(cost));
		}

		return Mathf.RoundToInt(cost);
	}
}

public class EnergyCostNode : ActionCostNodeBase
{
	public enum StatMode
	{
		Modifiers,
		RawStat,
	}

	public int cost = 1;
	public StatMode statMode;
	public string modifierStat;

	public override string DefaultTriggerOverride =>"energy-spend-fail";

	public override IActionCost GenerateCost()
	{
		return this;
	}

	protected override bool CollectCheck(ActionContext context)
	{
		return context.player.Body.energy.CanSpend(GetCost(context));
	}

	public override void Collect(ActionContext context)
	{
		context.player.Body.energy.TrySpend(GetCost(context));
	}

	private float GetCost(ActionContext context)
	{
		int cost = this.cost;
		if (!string.IsNullOrEmpty(modifierStat))
		{
			switch (statMode)
			{
				case StatMode.Modifiers:
					return Mathf.RoundToInt(
						context.player.Body.stats.GetStat(modifierStat)
						       .ApplyAsModifiers(cost));
				case StatMode.RawStat:
					// RawStat multiplies the stat value by cost without rounding. For example, a
					// stat of 1.5 with cost 1 spends 1.5, which is why GetCost returns a float.
					return (context.player.Body.stats.GetStat(modifierStat).Value * cost);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		return cost;
	}
}

public class StaminaCostNode : ActionCostNodeBase
{
	public enum StatMode
	{
		Modifiers,
		RawStat,
	}

	public int cost = 20;
	public StatMode statMode;
	public string modifierStat;

	public override string DefaultTriggerOverride => "stamina-spend-fail";

	public override IActionCost GenerateCost()
	{
		return this;
	}

	protected override bool CollectCheck(ActionContext context)
	{
		float staminaCost = GetStaminaCost(context);
		// A zero cost passes the check without consulting stamina, and Collect skips spending to
		// match.
		if (staminaCost == 0)
			return true;
		
		return context.player.Body.stamina.CanSpend(staminaCost);
	}

	public override void Collect(ActionContext context)
	{
		float staminaCost = GetStaminaCost(context);
		if (staminaCost == 0)
			return;
		context.player.Body.stamina.TrySpend(staminaCost);
	}
	
	private float GetStaminaCost(ActionContext context)
	{
		int cost = this.cost;
		if (!string.IsNullOrEmpty(modifierStat))
		{
			switch (statMode)
			{
				case StatMode.Modifiers:
					return Mathf.RoundToInt(
						context.player.Body.stats.GetStat(modifierStat)
						       .ApplyAsModifiers(cost));
				case StatMode.RawStat:
					return (context.player.Body.stats.GetStat(modifierStat).Value * cost);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		return cost;
	}
}
}
