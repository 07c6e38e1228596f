/*
 * Local singleton holding a session flag that StartSession raises; nothing here lowers it again.
 */
using LanraRen.Basics;

namespace LanraRen.Common.Session
{
	public class SessionManager : MonoSingleton<SessionManager>
	{
		protected override Mode InstanceMode => Mode.local;

		public bool HasActiveSession { get; private set; }

		public void StartSession()
		{
			HasActiveSession = true;
		}
	}
}
