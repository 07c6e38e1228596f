/*
 * Steps through a fixed list of screen resolutions by the serialized delta, applies the chosen
 * entry in fullscreen-window mode and logs the resolution after a one-second wait.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraRen.Common.UI;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Screen = UnityEngine.Screen;

namespace LanraRen.BloodlessGame.Debugging
{
    public class ChangeResolutionNode : ActionButtonActionNodeBase
    {
        #region Inspector interface

        [SerializeField]
        private int delta = 1;

        #endregion

        /// <summary>
        /// Static, so every instance of this node shares the position in the list.
        /// </summary>
        private static int currentResolutionIndex;

        private static readonly List<(int Width, int Height)> Resolutions = new()
        {
            (1280, 720),
            (1920, 1080),
        };

        public override void Fire() => ChangeResolution(delta);

        private static async Task ChangeResolution(int amount)
        {
            currentResolutionIndex += amount;
            // Wraps one step past either end. At index 1 a delta of 1 gives 2, which equals Count
            // and becomes 0. At index 0 a delta of -1 gives -1, which becomes Count - 1, that is
            // 1.
            if (currentResolutionIndex == -1)
                currentResolutionIndex = Resolutions.Count - 1;
            else if (currentResolutionIndex == Resolutions.Count)
                currentResolutionIndex = 0;

            (int w, int h) = Resolutions[currentResolutionIndex];
            Screen.SetResolution(w, h, FullScreenMode.FullScreenWindow);

            await Task.Delay(1000);
            Debug.Log("Resolution set to " + Screen.currentResolution + ".");
        }
    }
}
