/*
 * Continuity step whose condition holds while the game state's active arena fight uses the
 * assigned fight asset; setup is valid only when an asset is set.
 */
using LanraRen.BloodlessGame.Arena;
using LanraRen.Common.Dialogue;
using LanraRen.Basics;
using UnityEngine;
using Yarn;

namespace LanraRen.BloodlessGame
{
	public class ArenaCurrentEncounterContinuityStepNode : ContinuityStepNodeBase
	{
		public ArenaFightAsset asset;

		protected override bool VerifyNodeSetup()
		{
			return asset != null;
		}

		public override bool VerifyCondition(ContinuityPath path)
		{
			// With no active fight the null-conditional gives null, which never equals the
			// non-null asset that setup requires.
			return MonoSingleton<BloodlessGameStateManager>.Instance.ArenaProgress.ActiveFight?.Asset == asset;
		}
	}
}
