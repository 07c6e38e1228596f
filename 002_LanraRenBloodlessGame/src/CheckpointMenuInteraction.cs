/*
 * Inspecting this object opens a CheckpointPopup and pauses the game; when the popup closes, the
 * pause is removed and the inspection's finished callback runs.
 */
using DG.Tweening;
using JammerTools.Common;
using LanraRen.Common;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.UI;
using LanraRen.TimeManipulation;
using System;
using UnityEngine;
using LanraRen.Basics;

namespace LanraRen.BloodlessGame
{
  public class CheckpointMenuInteraction : MonoInspectableBase
  {
    protected override void OnInspect(Action finished)
    {
      var popup = SpawnPopup();
      OnInteractionStart();
      // The finished callback runs only after the pause is removed, which keeps AddPause and
      // RemovePause paired for each inspection.
      popup.Closed += () =>
      {
        OnInteractionFinished();
        finished.Invoke();
      };
    }

    private void OnInteractionStart()
    {
      MonoSingleton<PauseController>.Instance.AddPause();
    }

    private void OnInteractionFinished()
    {
      MonoSingleton<PauseController>.Instance.RemovePause();
    }

    private Popup SpawnPopup()
    {
      return Popup.Spawn<CheckpointPopup>();
    }
  }
}
