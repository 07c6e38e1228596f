/*
 * On Start, sets the virtual camera's Follow to the scene's PlayerCharacter. If requireConfiner is
 * set and there is no enabled confiner with a 2D bounding shape, the camera is left untouched.
 */
using Cinemachine;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    [RequireComponent(typeof(CinemachineVirtualCamera))]
    public class PlayerFollowCam : MonoBehaviour
    {
        // PARAMETERS
        public bool requireConfiner = true;

        // VARIABLES
        private CinemachineVirtualCamera cam;

        // ACCESSORS
        public bool hasConfiner
        {
            get
            {
                // The confiner is fetched fresh on each read.
                var confiner = GetComponent<CinemachineConfiner>();
                return confiner != null && confiner.enabled && confiner.m_BoundingShape2D != null;
            }
        }

        // EVENT METHODS
        private void Start()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();

            if (requireConfiner && !hasConfiner) return;

            cam = GetComponent<CinemachineVirtualCamera>();
            cam.Follow = player.transform;
        }
    }
}
