/*
 * Keeps its GameObject active only while PauseController is paused, and fires OnPause or OnUnpause
 * on each change.
 */
using UnityEngine;
using LanraRen;
using UnityEngine.Events;

namespace LanraRen.TimeManipulation
{
    public class ShowWhilePaused : MonoBehaviour
    {
        private PauseController controller;
        public UnityEvent OnPause;
        public UnityEvent OnUnpause;

        public void Start()
        {
            controller = PauseController.Instance;
            controller.PauseStateChanged += PauseToggle;
            // Applies the current state at once; the subscription stays in place while the object
            // is inactive, which lets the event switch it back on.
            PauseToggle(controller.IsPaused);

        }

        private void OnDestroy()
        {
            controller.PauseStateChanged -= PauseToggle;
        }

        public void PauseToggle(bool value)
        {
            gameObject.SetActive(value);
            if (value) OnPause?.Invoke();
            else OnUnpause?.Invoke();
        }
    }
}
