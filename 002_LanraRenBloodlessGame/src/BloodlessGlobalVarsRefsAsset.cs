/*
 * Settings asset, created from the editor menu, holding blackboard variables keyed by string id, a
 * player override preset and a localized locked-gate message, all read through
 * BloodlessGlobalVarRefs.
 */
using JetBrains.Annotations;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Utils;
using LanraRen.Blackboards;
using LanraRen.Common.Debugging;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame
{
	[CreateAssetMenu(menuName = "Bloodless/Settings/Global Vars")]
	public class BloodlessGlobalVarsRefsAsset : ScriptableObject
	{
		public GenericDictionary<string, BlackboardVariable> refs;
		
		public PlayerOverridePreset TokichiroPreset;

		public LocalizedString lockedGateMessage;
	}
}
