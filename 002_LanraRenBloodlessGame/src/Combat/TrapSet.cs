/*
 * Groups child traps and buttons under one armed flag, which starts true. Fire disarms the set,
 * runs every trap's command in parallel, waits rearmTime and then rearms. ArmedChanged forwards
 * each change to the buttons and other listeners.
 */
using System.Linq;
using UnityEngine;
using LanraRen.Common;
using LanraRen.Basics.Utils;
using JammerTools.Commands;

namespace LanraRen.BloodlessGame.Combat
{
	public class TrapSet : MonoBehaviour
	{
		public float rearmTime = 2f;

		public event System.Action<bool> ArmedChanged;


		TrapBase[] traps;
		private TrackedVariable<bool> isArmedVar;
		TrapButton[] trapButtons;

		public bool IsArmed => isArmedVar.Value;


		void Awake()
		{
            isArmedVar = new TrackedVariable<bool>(true, OnArmedChanged);
            traps = GetComponentsInChildren<TrapBase>();
			trapButtons = GetComponentsInChildren<TrapButton>();

			foreach (var button in trapButtons)
				button.Init(this);
		}

		void OnArmedChanged(bool old, bool newValue)
		{
            ArmedChanged?.Invoke(newValue);
		}

		public void Fire()
		{
			var trapAnimCommands = traps.Select(t => t.GenerateCommand()).ToArray();

			var fireAnimCommand = Command.Parallel(trapAnimCommands);

			// Disarming before Run turns off button colliders at once; Rearm runs when the whole
			// sequence completes.
			isArmedVar.Value = false;
			Command.Sequence(
				fireAnimCommand,
				Command.WaitFor(rearmTime)
			).Run(Rearm);
		}

		void Rearm()
		{
            isArmedVar.Value = true;
        }
	}
}
