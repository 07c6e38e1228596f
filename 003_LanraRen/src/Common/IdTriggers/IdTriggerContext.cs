using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.IdTriggers
{
	/// <summary>
	/// Fires named triggers: the callbacks registered for an id, and the IdTriggerBase components
	/// registered under it. Animation events can call FireTrigger by name with the id.
	/// </summary>
	public class IdTriggerContext : MonoBehaviour
	{
		private readonly Dictionary<string, Action> callbacks = new Dictionary<string, Action>();
		private readonly Dictionary<string, Action<string>> idCallbacks = new Dictionary<string, Action<string>>();
		private readonly Dictionary<string, List<IdTriggerBase>> triggers = new Dictionary<string, List<IdTriggerBase>>();

		/// <summary>
		/// Callbacks run first, in registration order, then the trigger components. Ids nobody
		/// registered are ignored.
		/// </summary>
		public void FireTrigger(string id)
		{
			if (string.IsNullOrEmpty(id))
				return;

			if (callbacks.TryGetValue(id, out Action callback))
				callback?.Invoke();

			if (idCallbacks.TryGetValue(id, out Action<string> idCallback))
				idCallback?.Invoke(id);

			if (triggers.TryGetValue(id, out List<IdTriggerBase> list))
			{
				// Copied, so a trigger that registers or removes others while firing is safe;
				// destroyed triggers are dropped.
				list.RemoveAll(t => t == null);
				foreach (var trigger in list.ToArray())
				{
					trigger.Fire();
				}
			}
		}

		public void Register(string id, Action callback)
		{
			if (id == null)
				return;

			callbacks.TryGetValue(id, out Action current);
			callbacks[id] = current + callback;
		}

		public void Remove(string id, Action callback)
		{
			if (id == null || !callbacks.TryGetValue(id, out Action current))
				return;

			current -= callback;
			if (current == null)
				callbacks.Remove(id);
			else
				callbacks[id] = current;
		}

		/// <summary>
		/// The callback gets the fired id, so one method can listen to several ids.
		/// </summary>
		public void Register(string id, Action<string> callback)
		{
			if (id == null)
				return;

			idCallbacks.TryGetValue(id, out Action<string> current);
			idCallbacks[id] = current + callback;
		}

		public void Remove(string id, Action<string> callback)
		{
			if (id == null || !idCallbacks.TryGetValue(id, out Action<string> current))
				return;

			current -= callback;
			if (current == null)
				idCallbacks.Remove(id);
			else
				idCallbacks[id] = current;
		}

		/// <summary>
		/// A trigger without an id can never fire, so it is not kept.
		/// </summary>
		public void Register(string id, IdTriggerBase trigger)
		{
			if (string.IsNullOrEmpty(id))
				return;

			if (!triggers.TryGetValue(id, out List<IdTriggerBase> list))
			{
				list = new List<IdTriggerBase>();
				triggers.Add(id, list);
			}

			if (!list.Contains(trigger))
				list.Add(trigger);
		}
	}
}
