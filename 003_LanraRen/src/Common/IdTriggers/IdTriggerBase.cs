/*
 * Base for components that register under a string id with an IdTriggerContext during Awake, so
 * that context can later call Fire on them; firing is skipped while the component is inactive or
 * disabled.
 */
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.Common.IdTriggers
{
	public abstract class IdTriggerBase : MonoBehaviour
	{
		public string id;
		public IdTriggerContext contextOverride;
		private IdTriggerContext owner;

		public abstract void OnFired();

		protected virtual void Awake()
		{
			if (contextOverride != null)
			{
				owner = contextOverride;
			}
			else
			{
				// The owner is taken from the explicit override first, then from a parent proxy's
				// owner, then from a parent context.
				var proxy = GetComponentInParent<IProxyFor<IdTriggerContext>>();
				if (proxy != null)
				{
					owner = proxy.Owner;
				}
				else
				{
					owner = GetComponentInParent<IdTriggerContext>();
				}
			}
			owner.Register(id, this);
		}

		public void Fire()
		{
			if (isActiveAndEnabled)
				OnFired();
		}
	}
}
