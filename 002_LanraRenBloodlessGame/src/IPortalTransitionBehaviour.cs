using System;

namespace LanraRen.BloodlessGame
{
	/// <summary>
	/// Replaces the scene change a portal makes once its fade to black is done.
	/// </summary>
	public interface IPortalTransitionBehaviour
	{
		void PerformTransition(ScenePortal portal, PlayerCharacter player, Action callback);
	}
}
