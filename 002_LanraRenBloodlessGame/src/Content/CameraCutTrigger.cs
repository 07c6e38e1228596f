/*
 * When triggered, switches the view to the target virtual camera as a hard cut instead of a blend.
 * It installs a global Cinemachine blend override that always returns the Cut style, enables the
 * target and raises its priority so the brain picks it, then a coroutine clears the override so
 * later camera changes blend normally.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class CameraCutTrigger : MonoTrigger
    {
        public CinemachineVirtualCamera target;
        public int priorityBump = 1;

        private CinemachineBrain brain;

        protected override void OnTriggered()
        {
            CinemachineCore.GetBlendOverride = GetBlendOverrideCut;

            brain = Camera.main.GetComponent<CinemachineBrain>();

            target.gameObject.SetActive(true);
            // Priority is added to, not set, so each trigger raises it by another priorityBump.
            target.Priority += priorityBump;

            StartCoroutine(CutToNextCam());
        }

        private IEnumerator CutToNextCam()
        {
            // Three end-of-frame waits keep the cut override in place while the brain reacts to
            // the priority change.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            CinemachineCore.GetBlendOverride = null;

        }

        private CinemachineBlendDefinition GetBlendOverrideCut(ICinemachineCamera fromvcam, ICinemachineCamera tovcam, CinemachineBlendDefinition defaultblend, MonoBehaviour owner)
        {
            return new CinemachineBlendDefinition() { m_Style = CinemachineBlendDefinition.Style.Cut };
        }
    }
}
