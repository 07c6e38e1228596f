/*
 * Holds one PauseController pause request for as long as this component is enabled.
 */
using UnityEngine;

namespace LanraRen.TimeManipulation
{
    public class PauseGameWhileEnabled : MonoBehaviour
    {
        private void OnEnable()
        {
            PauseController.Instance.AddPause();
        }

        private void OnDisable()
        {
            PauseController.Instance.RemovePause();
        }
    }
}
