/*
 * Saves the assigned Checkpoint whenever this trigger fires, asserting on awake that one is
 * assigned.
 */
using JammerTools.Common;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
  public class CheckpointSaveTrigger : MonoTrigger
  {
    public Checkpoint checkpoint;

    protected override void OnAwake()
    {
      TalsaVikDebugging.Assert(checkpoint != null, "Checkpoint Save Trigger is missing a Checkpoint!", gameObject);
    }

    protected override void OnTriggered()
    {
      checkpoint.Save();
    }
  }
}
