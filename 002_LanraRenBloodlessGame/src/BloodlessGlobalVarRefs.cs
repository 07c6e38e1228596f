/*
 * Scene-local singleton configured by the global-vars settings asset. It holds string keys for
 * frontend and blackboard variables and passes the asset's player preset and locked-gate message
 * through. It also looks up blackboard variables by key and returns them as a requested type.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Debugging;
using UnityEngine;
using LanraRen.Blackboards;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame
{
	public class BloodlessGlobalVarRefs : ConfigurableSingleton<BloodlessGlobalVarRefs, BloodlessGlobalVarsRefsAsset>
	{
		// FRONTEND VARS: START
		public const string KiCounterEnabled = "ki-counter-enabled";
		public const string ShowMannen = "show-mannen";
		// FRONTEND VARS: END
		// BLACKBOARD VARS: START
		public const string SaveInProgress = "save-in-progress";
		public const string SceneEntranceInProgress = "scene-entrance-in-progress";
		public const string DebugEnabled = "debug-enabled";
		public const string RoguelikeDisabled = "roguelike-disabled";
		// BLACKBOARD VARS: END
		
		protected override Mode InstanceMode => Mode.Local;

		public PlayerOverridePreset TokichiroPreset => config.TokichiroPreset;

		public LocalizedString lockedGateMessage => config.lockedGateMessage;
		
		/// <summary>
		/// Asserts that the key exists and that the stored variable is a T before casting; the
		/// explicit cast on return throws if the entry is not a T.
		/// </summary>
		public T GetVar<T>(string id)
			where T : BlackboardVariable
		{
			TalsaVikDebugging.Assert(config.refs.ContainsKey(id), $"No Entry for {id}", config);
			BlackboardVariable var = config.refs[id];
			TalsaVikDebugging.Assert(var is T, $"Var with id {id} is of type {var.GetType().Name}, and not {typeof(T).Name}", config);
			return (T) var;
		}
	}
}
