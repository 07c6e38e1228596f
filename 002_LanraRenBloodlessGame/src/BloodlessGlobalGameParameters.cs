/*
 * Singleton holding the global game parameters as stats. OnAwake adds a StatsHolder component and
 * creates one stat per configured starting value, then caches the StaminaCostsModifier stat in a
 * static property. The other methods forward to the holder, and modifierId is the key that
 * RemoveModifier later uses.
 */
using LanraRen.Basics;
using LanraRen.Common.Utils;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class BloodlessGlobalGameParameters : ConfigurableSingleton<BloodlessGlobalGameParameters, BloodlessGlobalGameParameterConfigs>
	{
		private StatsHolder statsHolder;

		public static IStat StaminaCostModCache { get; private set; }

		
		protected override Mode InstanceMode => Mode.Singleton;

		protected override void OnAwake()
		{
			base.OnAwake();
			
			statsHolder = gameObject.AddComponent<StatsHolder>();
			foreach (var startingVar in config.startingVars)
			{
				statsHolder.CreateStat(startingVar.Key, startingVar.Value);
			}
			
			StaminaCostModCache = statsHolder.GetStat("StaminaCostsModifier");
		}

		public void Reset()
		{
			statsHolder.ResetAll();
		}

		public IStat GetStat(string id) => statsHolder.GetStat(id);
		
		public void AddModifier(string statId, object modifierId, StatModifier modifier) => statsHolder.AddModifier(statId, modifierId, modifier);
		/// <summary>
		/// This overload passes a duration through to the holder along with the modifier.
		/// </summary>
		public void AddModifier(string statId, object modifierId, StatModifier modifier, float duration) => statsHolder.AddModifier(statId, modifierId, modifier, duration);
		public void RemoveModifier(string statId, object modifierId) => statsHolder.RemoveModifier(statId, modifierId);
	}
}
