/*
 * Per-scene registry of the enemies in combat and of the action queues they share. OnAwake builds
 * one ActionQueue for each configured setup under a child Queues object, and gives every queue the
 * same global time and count variables. Enemies register and leave through AddToCombat and
 * RemoveFromCombat, which recompute the cached highest and lowest stance rank.
 */
using System.Collections.Generic;

using LanraRen.Common.AI;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Basics;

using UnityEngine;

using System.Linq;

namespace LanraRen.BloodlessGame
{
	public class CombatManager : ConfigurableSingleton<CombatManager, CombatManagerConfigs>
	{
		private List<Enemy> activeEnemies;

		private Dictionary<string, ActionQueue> actionQueues = new Dictionary<string, ActionQueue>();

		private ActionQueue defaultQueue;
		
		public IEnumerable<Enemy> ActiveEnemies => activeEnemies;
		protected override Mode InstanceMode => Mode.Transient;
		public int MaxActiveEnemyRank { get; private set; }
		public int MinActiveEnemyRank { get; private set; }

		protected override void OnAwake()
		{
			activeEnemies = new List<Enemy>();
			var queueHolder = new GameObject("Queues");
			queueHolder.transform.parent = transform;
			foreach (var id in config.actionQueues.Keys)
			{
				var queue = new GameObject("Queue - " + id).AddComponent<ActionQueue>();
				queue.transform.parent = queueHolder.transform;
				queue.setup = config.actionQueues[id];
				queue.lastActionTimeGlobalVariable = config.lastActionTimeGlobalVariable;
				queue.globalActionsCountVariable = config.actionsCountGlobalVariable;
				queue.Initialize();
				actionQueues[id] = queue;
			}
			
			// defaultQueueId must be one of the configured keys, otherwise this dictionary lookup
			// throws in OnAwake.
			defaultQueue = actionQueues[config.defaultQueueId];
		}

		/// <summary>
		/// A null or empty id gives the default queue, and an unknown id throws from the dictionary
		/// lookup.
		/// </summary>
		public ActionQueue GetQueue(string id)
		{
			if (string.IsNullOrEmpty(id))
				return defaultQueue;
			
			return actionQueues[id];
		}
		
		public void AddToCombat(Enemy enemy)
		{
			activeEnemies.Add(enemy);
			RefreshInfoCache();
		}

		public void RemoveFromCombat(Enemy enemy)
		{
			activeEnemies.Remove(enemy);
			RefreshInfoCache();
		}

		/// <summary>
		/// Ranks are read from each enemy's current stance only at add or remove time. For example,
		/// ranks 2, 5 and 3 give max 5 and min 2, and an empty list gives 0 for both.
		/// </summary>
		private void RefreshInfoCache()
		{
			if (activeEnemies.Any())
				MaxActiveEnemyRank = activeEnemies.Max(e => e.Impl.CurrentStance.PriorityRank);
			else
				MaxActiveEnemyRank = 0;

			if (activeEnemies.Any())
				MinActiveEnemyRank = activeEnemies.Min(e => e.Impl.CurrentStance.PriorityRank);
			else
				MinActiveEnemyRank = 0;
		}
	}
}
