/*
 * Asset configuring the combat manager's action queues. defaultQueueId must match a key in
 * actionQueues, and every queue shares the two variables.
 */
using LanraRen.Common.AI;
using LanraRen.Common.Utils;
using LanraRen.Blackboards;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
	[CreateAssetMenu(menuName = "Bloodless/Settings/Combat Manager")]
	public class CombatManagerConfigs : ScriptableObject
	{
		public GenericDictionary<string, ActionQueueSetup> actionQueues;
		public string defaultQueueId = "default";

		public FloatVariable lastActionTimeGlobalVariable;

		public IntegerVariable actionsCountGlobalVariable;
	}
}
