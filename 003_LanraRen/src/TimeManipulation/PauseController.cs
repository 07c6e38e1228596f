/*
 * Counts pause requests and pause disables, and pauses the game when the request counter is up and
 * the disable counter is not. Pausing freezes time through TimeManipulationController.AddFreeze,
 * and unpausing releases it through RemoveFreeze. Callers such as scene pausers and
 * PauseGameWhileEnabled must pair every AddPause with RemovePause, and every AddPauseDisable with
 * RemovePauseDisable. Listeners learn of each change through PauseStateChanged.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace LanraRen.TimeManipulation
{
    public class PauseController : MonoSingleton<PauseController>
    {
        public event Action<bool> PauseStateChanged;
        
        public bool IsPaused { get; private set; }
        /// <summary>
        /// Stays true while a disable keeps the game running, because disabling never touches the
        /// request counter.
        /// </summary>
        public bool HasPauseRequest => pauseRequest.IsUp;
        public bool IsPauseEnabled => !pauseDisable.IsUp;
        
        private Count pauseRequest;
        private Count pauseDisable;

        
        public void AddPause()
        {
            Debug.Log("Added Pause");
            // Pausing needs CountUp to report true; while disabled the request is still counted,
            // so RemovePauseDisable can pause later.
            if (pauseRequest.CountUp())
            {
                if (IsPauseEnabled)
                {
                    Pause();
                }
            }
        }

        public void RemovePause()
        {
            Debug.Log("Removed Pause");
            if (pauseRequest.CountDown())
            {
                if (IsPaused)
                {
                    UnPause();
                }
            }
        }

        public void AddPauseDisable()
        {
            Debug.Log("Added Pause Disable");
            // A disable keeps all pause requests; it only releases the freeze, and
            // RemovePauseDisable restores it if requests remain.
            if (pauseDisable.CountUp())
            {
                if (IsPaused)
                {
                    UnPause();
                }
            }
        }

        public void RemovePauseDisable()
        {
            Debug.Log("Removed Pause Disable");
            if (pauseDisable.CountDown())
            {
                if (pauseRequest.IsUp)
                {
                    Pause();
                }
            }
        }

        private void Pause()
        {
            // IsPaused is set before freezing and raising the event, so listeners that read it see
            // the new state.
            IsPaused = true;
            TimeManipulationController.Instance.AddFreeze();
            PauseStateChanged?.Invoke(true);
        }

        private void UnPause()
        {
            IsPaused = false;
            TimeManipulationController.Instance.RemoveFreeze();
            PauseStateChanged?.Invoke(false);
        }

        protected override Mode InstanceMode => Mode.PersistAcrossScenes;
    }
}
