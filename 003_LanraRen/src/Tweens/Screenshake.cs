/*
 * Shakes the position of Cinemachine's active virtual camera, found through the CinemachineBrain
 * on the main camera in Start. Fire must only be called after Start has run.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using Cinemachine;
using JammerTools;

namespace LanraRen.Tweens
{
    public class Screenshake : MonoBehaviour
    {
        public float duration = 0.5f;
        public Vector3 strength = new Vector3(1, 1, 0);
        public float strengthScale = 1f;
        public int vibrato = 10;
        private CinemachineBrain brain;
        public bool ignoreTimescale;

        public void Fire()
        {
            // Strength is scaled by strengthScale, and ignoreTimescale lets the shake run while
            // Time.timeScale is 0.
            brain.ActiveVirtualCamera.VirtualCameraGameObject.transform.DOShakePosition(duration, strength * strengthScale, vibrato,90,false,true, ShakeRandomnessMode.Full)
                .SetUpdate(ignoreTimescale);
        }

        private void Start()
        {
            brain = Camera.main.GetComponent<CinemachineBrain>();
        }
    }
}
