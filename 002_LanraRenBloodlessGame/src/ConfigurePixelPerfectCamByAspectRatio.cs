using System.Threading;
using UnityEngine;
using Cinemachine;
using LanraRen.BloodlessGame.Input;
using LanraRen.Common.Utils;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common;
using UnityEngine.Experimental.Rendering.Universal;

namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// This script configures the Pixel Perfect settings when the appropriate screen aspect ratio is present.
    /// This feature exists to solve the problem of the black trim seen in gameplay when playing on steam deck.
    /// </summary>
    public class ConfigurePixelPerfectCamByAspectRatio : MonoBehaviour
    {
        // Private Fields
        private Camera myCamera;
        private CancellationToken cancellationToken;
        private bool hasCamera;

        // Constants
        private const float AspectRatioOf16By10 = 1.6f;

        /// <summary>
        /// Method called once at the beginning of the scene change.
        /// Will check if the current monitor being used has the right aspect ratio.
        /// </summary>
        private void Start()
        {
            // Assumes an object tagged MainCamera with both Camera and PixelPerfectCamera exists
            // when Start runs; otherwise this chain throws.
            PixelPerfectCamera bloodlessPixelCamera = 
                GameObject.FindWithTag("MainCamera")
                    .GetComponent<Camera>()
                    .GetComponent<PixelPerfectCamera>();
            // Width over height as floats, e.g. 1280x800 gives 1.6 and matches; 1920x1080 gives
            // about 1.78 and keeps the default crop. Approximately only tolerates float rounding,
            // so a near-16:10 size such as 1366x854 does not match.
            if (Mathf.Approximately((float)Screen.width / Screen.height, AspectRatioOf16By10))
            {
                // aspect ratio is 16:10, which is the main screen size of the steam deck
                bloodlessPixelCamera.cropFrame = PixelPerfectCamera.CropFrame.StretchFill;
            }
        }
    }
}
