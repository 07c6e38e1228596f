/*
 * Tracks one held charge attack at a time. Initialize must run before the first Update, because it
 * builds the command-to-preset lookup and the stopwatch. Each frame, Update watches the active
 * command. Once its input is no longer held, the timer pauses and a release is retried every frame
 * until the player controller accepts it; ChargeReleased and then ChargeReset fire after that.
 * While nothing is charging, every preset whose requirement flag is absent or up is checked, and a
 * held one starts a new charge and raises ChargeStarted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.Timers;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class ChargeAttackRunner : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            [Serializable]
            public class ChargeCommand
            {
                public InputCommand command;
                public FlagVariable requirement;
                public float chargeTime = 1f;
            }

            public ChargeCommand[] commandPresets;
        }
        
        private Settings settings;

        private BufferedInputRunner inputRunner;
        private PlayerController player;

        private Dictionary<InputCommand, Settings.ChargeCommand> commands;
        
        public event Action<InputCommand> ChargeStarted;
        public event Action<InputCommand> ChargeReleased;
        public event Action ChargeReset;

        public InputCommand? ActiveCharge { get; private set; }
        private Stopwatch chargeTimer;

        public float ChargeTime => chargeTimer.ElapsedSeconds;

        public float Charge
        {
            get
            {
                if (!ActiveCharge.HasValue)
                    return 0f;
                
                // Normalized progress is elapsed time over the preset's chargeTime. With
                // chargeTime 1.5 and 0.75 s held it is 0.5, and it keeps growing past 1 while the
                // input stays held.
                return chargeTimer.ElapsedSeconds / commands[ActiveCharge.Value].chargeTime;
            }
        }

        public bool IsFullyCharged => Charge >= 1f;

        
        public bool isCharging => ActiveCharge.HasValue;

        public void Initialize(Settings settings, BufferedInputRunner inputRunner, PlayerController player)
        {
            this.settings = settings;
            this.inputRunner = inputRunner;
            this.player = player;
            
            // ToDictionary throws if two presets share the same command.
            commands = settings.commandPresets.ToDictionary(c => c.command, c => c);
            chargeTimer = Stopwatch.CreateStopped();
        }

        private void Start()
        {
        }

        void OnDisable()
        {
        }

        void OnEnable()
        {
        }

        private bool released;
        public void Update()
        {
            if (ActiveCharge.HasValue)
            {
                if (!inputRunner.IsHeld(ActiveCharge.Value))
                {
                    if (chargeTimer.IsRunning)
                        chargeTimer.Pause();
                    
                    // Stays true until a release succeeds, so a refused release is retried on
                    // later frames with the timer frozen at its paused value.
                    released = true;
                }

                if (released)
                {
                    TryRelease();
                }
            }
            
            if (!ActiveCharge.HasValue)
            {
                // The loop does not stop after a match. When several eligible commands are held at
                // once, each one raises ChargeStarted and the last one enumerated stays active.
                foreach (var c in commands)
                {
                    if ((c.Value.requirement == null || c.Value.requirement.IsUp))
                    {
                        var cmd = c.Key;
                        
                        if (inputRunner.IsHeld(cmd))
                            OnHoldStart(cmd);
                    }
                }
            }
        }

        public void Reset()
        {
            ActiveCharge = null;
            chargeTimer = Stopwatch.CreateStopped();
            ChargeReset?.Invoke();
        }

        private void OnHoldStart(InputCommand command)
        {
            ActiveCharge = command;
            chargeTimer.Restart();
            
            ChargeStarted?.Invoke(ActiveCharge.Value);
        }

        private void TryRelease()
        {
            if (player.TryChargeRelease(ActiveCharge.Value, Charge))
            {
                ChargeReleased?.Invoke(ActiveCharge.Value);
                released = false;
                Reset();
            }
        }
    }
}
