/*
 * A MonoTrigger subclass that overrides OnTriggered and adds no fields or other members.
 */
using System;
using Cinemachine;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class FillTeaTrigger : MonoTrigger
    {
        protected override void OnTriggered()
        {
            throw new NotImplementedException();
        }
    }
}
