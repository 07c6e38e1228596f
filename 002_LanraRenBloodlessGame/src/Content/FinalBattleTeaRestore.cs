/*
 * On Start, either records or restores the tea wardrobe's slot states through
 * BloodlessGameStateManager, depending on mode. RegisterTea and RestoreTea are public, so they can
 * also be called directly, for example from a UnityEvent, regardless of mode.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class FinalBattleTeaRestore : MonoBehaviour
    {
        public Mode mode;

        private void Start()
        {
            switch (mode)
            {
                case Mode.Register:
                    RegisterTea();
                    break;
                case Mode.Restore:
                    RestoreTea();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void RegisterTea()
        {
            BloodlessGameStateManager.Instance.TeaWardrobe.RegisterSlotStates();
        }

        public void RestoreTea()
        {
            BloodlessGameStateManager.Instance.TeaWardrobe.RestoreSlotStates();
        }

        public enum Mode
        {
            Register,
            Restore,
        }
    }
}
