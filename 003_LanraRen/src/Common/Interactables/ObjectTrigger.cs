/*
 * Calls OnTriggered when a collider carrying T, directly or through an IProxyFor<T> on the same
 * object, enters this 2D trigger, and calls OnExit when one leaves. Unless allowMultipleTriggers
 * is set, only the first entry fires until Reset clears the flag.
 */
using UnityEngine;

namespace LanraRen.Common.Interactables
{
	[RequireComponent(typeof(Collider2D))]
	public abstract class ObjectTrigger<T> : MonoBehaviour
	{
		[SerializeField] public bool allowMultipleTriggers = false;

		protected abstract void OnTriggered(T obj);

		private bool triggered;

		private void Awake()
		{
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (!allowMultipleTriggers && triggered) return;
			T component = other.GetComponent<T>();
			if (component == null)
			{
				var proxy = other.GetComponent<IProxyFor<T>>();
				if (proxy != null)
				{
					component = proxy.Owner;
				}
			}

			if (component != null)
			{
				triggered = true;
				OnTriggered(component);
			}
		}

		/// <summary>
		/// An exit is reported even after the single trigger has been used.
		/// </summary>
		private void OnTriggerExit2D(Collider2D other)
		{
			T component = other.GetComponent<T>();
			if (component == null)
			{	
				var proxy = other.GetComponent<IProxyFor<T>>();
				if (proxy != null)
				{
					component = proxy.Owner;
				}
			}

			if (component != null)
			{
				OnExit(component);
			}
		}

		protected virtual void OnExit(T target)
		{
		}

		public void Reset()
		{
			triggered = false;
		}
	}
}
