/*
 * Continuity action that sets every listed door to the configured open or closed state when fired.
 */
using LanraRen.Common.Dialogue;
using UnityEngine;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
	public class DoorToggleAction : ContinuityActionNode
	{
		public DoorToggle[] doors;
		public DoorToggle.State mode;
		
		protected override void Fire()
		{
			foreach (DoorToggle door in doors)
			{
				door.SetState(mode);
			}
		}
	}
}
