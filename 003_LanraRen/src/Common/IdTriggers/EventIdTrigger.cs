/*
 * Invokes whatever handlers are wired to a UnityEvent when its id trigger fires.
 */
using UnityEngine.Events;

namespace LanraRen.Common.IdTriggers
{
	public class EventIdTrigger : IdTriggerBase
	{
		public UnityEvent EventTrigger;

		public override void OnFired()
		{
			EventTrigger.Invoke();
		}
	}
}
