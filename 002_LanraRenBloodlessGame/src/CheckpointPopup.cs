/*
 * Checkpoint popup that waits for the end of the current frame before running the base Popup's
 * delayed show.
 */
using LanraRen.Basics;
using LanraRen.Common.UI;

using System.Collections;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class CheckpointPopup : Popup
	{
        public TabPanel tabPanel;
        protected override IEnumerator DelayedShowPopup()
		{
			yield return new WaitForEndOfFrame();

			yield return base.DelayedShowPopup();
		}
	}
}
