/*
 * Continuity action that switches every listed Breakable to its broken state when the node fires.
 */
using LanraRen.BloodlessGame.Effects;
using LanraRen.Common.Dialogue;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
	public class ObjectToBrokenNode : ContinuityActionNode
	{
		public Breakable[] breakableObjects;
		
		protected override void Fire()
		{
			foreach (Breakable obj in breakableObjects)
			{
				obj.SetToBroken();
			}
		}
	}
}
