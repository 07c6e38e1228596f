/*
 * Tracks which objects of type T touch a 2D trigger collider, merges them with targets added from
 * code, and filters out objects that are temporarily ignored. Trigger enter and exit keep a count
 * of colliders per object, so an object with several colliders is added once and removed only when
 * its last collider leaves. Child ReverseCheckArea components feed a reference-counted ignore
 * list. Membership changes are reported through OnAdded and OnRemoved, which subscribe to or
 * unsubscribe from IPinger events and then call the subclass hooks OnTriggered or OnExit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Interactables
{
	[RequireComponent(typeof(Collider2D))]
	public abstract class ObjectCheck<T> : MonoBehaviour
	{
		/// <summary>
		/// The effective set is the colliders in touch plus the global targets, minus anything with
		/// an ignore count. Reading it first drops entries from inTouch that are not live, enabled
		/// MonoBehaviours, firing OnRemoved for each, and drops destroyed Unity objects from
		/// globalTargets.
		/// </summary>
		public IEnumerable<T> InTouch
		{
			get
			{
				CleanupDestroyedObjects();
				globalTargets.RemoveWhere(e => e is UnityEngine.Object u && u == null);
				return inTouch.Union(globalTargets)
							  .Except(globalIgnores.Keys)
							  .AsEnumerable();
			}
		}

		/// <summary>
		/// Same union with no cleanup or ignore filtering; OnDestroy uses it so that unsubscription
		/// reaches every tracked object.
		/// </summary>
		private IEnumerable<T> RawInTouch => inTouch.Union(globalTargets)
													   .AsEnumerable();

		public T Closest
		{
			get
			{
				// Unity's overloaded equality makes a destroyed checker return default instead of
				// reading its transform.
				if (this == null) return default;
				// Distance is measured from this transform to each item cast to Component; null
				// items are scored as infinitely far.
				return InTouch
						.GetItemWithMinOrDefault(u => u != null
							? Vector3.Distance((u as Component).transform.position, transform.position)
							: float.PositiveInfinity);
			}
		}

		/// <summary>
		/// Filters the effective set first, then picks an item by the same distance rule as
		/// Closest.
		/// </summary>
		public T GetClosestWhere(Func<T, bool> check)
		{
			return InTouch.Where(t => check(t))
						.GetItemWithMinOrDefault(u => u != null
							? Vector3.Distance((u as Component).transform.position, transform.position)
							: float.PositiveInfinity);
		}

		/// <summary>
		/// OnAdded fires only when the target is not already present through a collider and is not
		/// ignored.
		/// </summary>
		public void AddGlobalTarget(T target)
		{
			globalTargets.Add(target);
			if (!inTouch.Contains(target) && !globalIgnores.ContainsKey(target))
			{
				OnAdded(target);
			}
		}

		/// <summary>
		/// OnRemoved fires only when no collider still holds the target and the target is not
		/// ignored.
		/// </summary>
		public void RemoveGlobalTarget(T target)
		{
			globalTargets.Remove(target);
			if (!inTouch.Contains(target) && !globalIgnores.ContainsKey(target))
			{
				OnRemoved(target);
			}
		}

		/// <summary>
		/// Ignores are reference-counted, and only the first ignore hides a visible target through
		/// OnRemoved. For example, two overlapping reverse areas give a count of 2, and the target
		/// stays hidden until it has left both.
		/// </summary>
		public void AddGlobalIgnore(T target)
		{
			if (globalIgnores.ContainsKey(target))
			{
				globalIgnores[target] += 1;
			}
			else
			{
				globalIgnores.Add(target, 1);
				if (inTouch.Contains(target) || globalTargets.Contains(target))
				{
					OnRemoved(target);
				}
			}
		}

		/// <summary>
		/// Expects a matching earlier AddGlobalIgnore, because a target with no entry makes the
		/// dictionary indexer throw. When the count drops from 1, the entry is removed and a target
		/// that is still present is reported again through OnAdded.
		/// </summary>
		public void RemoveGlobalIgnore(T target)
		{
			if (globalIgnores[target] > 1)
			{
				globalIgnores[target] -= 1;
			}
			else
			{
				globalIgnores.Remove(target);
				if (inTouch.Contains(target) || globalTargets.Contains(target))
				{
					OnAdded(target);
				}
			}
		}

		/// <summary>
		/// inTouch holds objects with at least one collider inside, globalTargets holds objects
		/// added from code, colliderCounts counts overlapping colliders per object, and
		/// globalIgnores counts active ignores per object.
		/// </summary>
		private HashSet<T> inTouch = new HashSet<T>();
		private HashSet<T> globalTargets = new HashSet<T>();
		private Dictionary<T, int> colliderCounts = new Dictionary<T, int>();
		private Dictionary<T, int> globalIgnores = new Dictionary<T, int>();

		public abstract void OnAwake();
		protected abstract void OnTriggered(T obj);

		private ReverseCheckArea[] reverseChecks;

		private void Awake()
		{
			// GetComponentsInChildren also returns a ReverseCheckArea on this GameObject itself,
			// and the filter excludes that one.
			reverseChecks = GetComponentsInChildren<ReverseCheckArea>().Where(c => c.gameObject != gameObject).ToArray();
			InitializeReverseChecks();
			OnAwake();
		}

		private void InitializeReverseChecks()
		{
			foreach (var reverseCheck in reverseChecks)
			{
				reverseCheck.entered += EnteredReverseCheck;
				reverseCheck.left += LeftReverseCheck;
			}
		}

		private void OnDestroy()
		{
			// Unsubscribes from every pinger still tracked, so their events stop calling into this
			// component after it is destroyed.
			RemoveAllPingers();
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			// IsValid drops colliders that resolve to no T, or to a destroyed one.
			T component = other.GetComponentOrOwner<T>();
			if (IsValid(component))
			{
				// TryGetValue leaves count at 0 for a first collider, so the first entry stores 1.
				// OnAdded then fires only when the object newly enters inTouch and is neither a
				// global target, which was already reported, nor ignored.
				colliderCounts.TryGetValue(component, out int count);
				colliderCounts[component] = count + 1;
				if (inTouch.Add(component) && !globalTargets.Contains(component) && !globalIgnores.ContainsKey(component))
				{
					OnAdded(component);
				}
			}
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			T component = other.GetComponentOrOwner<T>();
			if (IsValid(component))
			{
				colliderCounts.TryGetValue(component, out int count);
				// With a count of 2, an exit just stores 1; only the exit that would reach 0
				// removes the object.
				if (count > 1)
				{
					colliderCounts[component] = count - 1;
					return;
				}
				colliderCounts.Remove(component);
				inTouch.Remove(component);
				if (!globalTargets.Contains(component) && !globalIgnores.ContainsKey(component))
				{
					OnRemoved(component);
				}
			}
		}

		private void LeftReverseCheck(Collider2D other)
		{
			T component = other.GetComponentOrOwner<T>();
			if (IsValid(component))
			{
				// Leaving a child reverse area releases one ignore count.
				RemoveGlobalIgnore(component);
			}
		}

		private void EnteredReverseCheck(Collider2D other)
		{
			T component = other.GetComponentOrOwner<T>();
			if (IsValid(component))
			{
				// Entering a child reverse area adds one ignore count, hiding the object while it
				// stays in the area.
				AddGlobalIgnore(component);
			}
		}

		/// <summary>
		/// ToArray forces the lazy Where query to finish before RemoveWhere changes inTouch;
		/// OnRemoved then runs for each collected entry.
		/// </summary>
		private void CleanupDestroyedObjects()
		{
			var garbageIterator = inTouch.Where(e =>
			{
				if (object.Equals(e, null)) return true;
				// The cast to MonoBehaviour uses Unity's null check, so destroyed objects,
				// disabled components and any T that is not a MonoBehaviour all count as garbage.
				return (e as MonoBehaviour) == null || !((MonoBehaviour) (object) e).enabled;
			});
			var garbage = garbageIterator.ToArray();
			inTouch.RemoveWhere(e =>
			{
				if (object.Equals(e, null)) return true;
				return (e as MonoBehaviour) == null || !((MonoBehaviour) (object) e).enabled;
			});
			foreach (var obj in garbage)
			{
				OnRemoved(obj);
			}
		}

		private void OnAdded(T target)
		{
			// Subscribes to the target's pinged event when the target is an IPinger, then calls
			// the subclass hook.
			CheckForPingerAdd(target);
			OnTriggered(target);
		}

		private void OnRemoved(T target)
		{
			CheckForPingerRemove(target);
			OnExit(target);
		}

		private void OnPingFrom(IPinger ping)
		{
			// Turns an IPinger event into a call to the typed overload; only T targets are ever
			// subscribed, so the cast holds.
			OnPingFrom((T) (object) ping);
		}

		private void CheckForPingerAdd(T target)
		{
			IPinger pinger = target as IPinger;
			if (IsValid(pinger))
			{
				pinger.pinged += OnPingFrom;
			}
		}

		private void CheckForPingerRemove(T target)
		{
			IPinger pinger = target as IPinger;
			if (IsValid(pinger))
			{
				pinger.pinged -= OnPingFrom;
			}
		}

		private void RemoveAllPingers()
		{
			var objs = RawInTouch.ToArray();
			foreach (var obj in objs)
			{
				CheckForPingerRemove(obj);
			}
		}

		protected virtual void OnPingFrom(T target)
		{
		}

		protected virtual void OnExit(T target)
		{
		}

		/// <summary>
		/// Checks only collider contact, without global targets or ignores.
		/// </summary>
		public bool IsInTouchWith(T obj)
		{
			return inTouch.Contains(obj);
		}

		protected bool IsValid(object obj)
		{
			// Equals catches a true null; the cast to a Unity Object then rejects destroyed
			// objects and anything that is not a Unity Object at all.
			if (Equals(obj, null)) return false;
			return (obj as UnityEngine.Object) != null;
		}
	}
}
